/*
 * Checks three star lessons. Reaching the Academy level runs the first lesson until the star
 * reaches level 10. The second starts when the second star is hired and ends after nine charisma
 * upgrades. Hiring the third star shows a third-slot lesson once. Each case ends with a restart to
 * show that the saved tutorial key stops the lesson from repeating.
 */
using Belvovia;
using Example;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// The view is looked up on every access, so it finds the one in the current scene after a
        /// restart.
        /// </summary>
        UpgradeTalentTutorialView View { get { return FindView(); } }

        static UpgradeTalentTutorialView FindView()
        {
            return UnityEngine.Object.FindObjectOfType<UpgradeTalentTutorialView>();
        }

        static void Times(int count, string button)
        {
            for (int i = 0; i < count; i++) Click(button);
        }

        [Fact]
        public void TheAcademyLevelStartsTheFirstStarLessonUntilLevelTen()
        {
            Saved("player/directorLevel", "3");
            Start();
            // 225 exp is level 3's threshold, so this reaches level 4, where the Academy opens.
            Player.AddExp(225);
            GameScene.Wait(0.6);
            Click("view/skipTextBtn");
            Assert.Equal("The Academy is open! Your stars can train there.", View.convoText.text);
            Assert.True(View.handClaim.activeSelf);

            Click("view/Okay");
            Assert.True(View.building.unlocked);
            GameScene.Wait(0.5);
            Click("view/skipTextBtn");
            GameScene.Wait(0.3);
            Assert.True(View.pageTutorial.activeSelf);
            Click("view/pageSelectionBtn");
            Assert.Equal(2, FSM.Instance.buildingNumber.Value);
            Assert.Equal(GameStatus.TUTORIAL, Player.gameStatus);
            Times(3, "view/smallConvoButton");
            Click("view/skipTextBtn");
            Assert.Equal("Train your star up to level 10!", View.convoText.text);
            // During the lesson the balance is 100 coins, and the charisma button refuses the
            // click.
            Assert.Equal(100, Player.coin.Value);
            Assert.False(GameScene.Click("itemViews0/upgradeCharismaBtn"));

            // Nine physical upgrades take the star to level 10 and end the lesson: the status
            // returns to NORMAL, the start key is saved and the evolve lesson opens.
            Times(9, "itemViews0/upgradePhysicalBtn");
            Assert.Equal(10, TalentTablePresenter.Instance.talents[0].level.Value);
            Assert.Equal(GameStatus.NORMAL, Player.gameStatus);
            Assert.True(Persistence.Exists("tutorial/upgradetalentstartkey"));
            Assert.True(UnityEngine.Object.FindObjectOfType<EvolveTutorialPresenter>().panel.activeSelf);

            // With the key saved, a restart shows no conversation.
            Start();
            GameScene.Wait(0.6);
            Assert.False(View.convo.activeSelf);
        }

        [Fact]
        public void CoinsForTheSecondStarStartItsLessonUntilLevelTen()
        {
            Saved("tutorial/upgradetalentstartkey", "True");
            Saved("player/directorLevel", "1");
            Start();
            Player.AddCoin(300, ItemTypes.STORE, "test");
            Player.AddExp(100);
            Click("view/Okay");
            GameScene.Wait(1.5);
            Click("view/pageSelectionBtn");
            Assert.True(TalentTablePresenter.Instance.talents[1].GetItemView.handHire.activeSelf);
            Click("itemViews1/hireBtn_empty");
            Assert.Equal(TalentStatus.HIRED, TalentTablePresenter.Instance.talents[1].status.Value);
            GameScene.Wait(1.5);
            Assert.Equal(GameStatus.TUTORIALSECONDEVOLVE, Player.gameStatus);
            // The balance is 300 coins plus the level 2 reward of 500, less 300 for hiring the
            // second star.
            Assert.Equal(300 + 500 - 300, Player.coin.Value);

            // Nine charisma upgrades bring charisma to 9, save the second key and close the
            // lesson.
            Times(9, "itemViews1/upgradeCharismaBtn");
            Assert.Equal(9, TalentTablePresenter.Instance.talents[1].charisma.Value);
            Assert.True(Persistence.Exists("tutorial/upgradesecondtalentstartkey"));
            Assert.False(View.convo.activeSelf);

            Start();
            // After the restart, the next level-up must not reopen the lesson.
            Player.AddExp(150);
            Click("view/Okay");
            GameScene.Wait(1.5);
            Assert.False(View.convo.activeSelf);
        }

        [Fact]
        public void HiringTheThirdStarShowsTheThirdSlotLessonOnce()
        {
            Saved("tutorial/upgradetalentstartkey", "True");
            Saved("tutorial/upgradesecondtalentstartkey", "True");
            Saved("player/coin", "1000");
            Start();
            // With both earlier keys saved and 1000 coins, hiring the third star opens the
            // third-slot lesson at once.
            Click("itemViews2/hireBtn_empty");
            Click("view/skipTextBtn");
            Assert.Equal("A third star! Your studio now has a third slot.", View.convoText.text);
            Click("view/smallConvoButton");
            Assert.False(View.convo.activeSelf);
            Assert.True(SelectStudioPresenter.Instance.studios[1].handThirdSlot.activeSelf);

            // After the restart the lesson stays closed and the hire is kept.
            Start();
            Assert.False(View.convo.activeSelf);
            Assert.Equal(TalentStatus.HIRED, TalentTablePresenter.Instance.talents[2].status.Value);
        }
    }
}

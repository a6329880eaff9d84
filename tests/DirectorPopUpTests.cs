/*
 * Checks the director level-up pop-up. Reaching a level opens it with its reward staged under temp
 * keys, and Okay pays that reward and records the unlock. Each reward kind, at indexes 1, 3, 4 and
 * 5, lands in its own counter. OpenAndClaim starts a fresh game, opens the pop-up at the given
 * index and presses Okay.
 */
using System.Linq;
using Belvovia;
using Belvovia.PopUp;
using Xunit;

namespace Game.Tests
{
    public class DirectorPopUpTests : GameTest
    {
        /// <summary>
        /// This is evaluated on every access rather than cached, so it always reads the presenter's
        /// current view.
        /// </summary>
        DirectorPopUpView View { get { return DirectorPopUpPresenter.Instance.view; } }

        void OpenAndClaim(int index)
        {
            Start();
            DirectorPopUpPresenter.Instance.Open(index);
            Click("view/Okay");
        }

        [Fact]
        public void ReachingALevelOpensItsPopUpAndOkayPaysItOnce()
        {
            Saved("player/directorLevel", "1");
            Start();
            // From level 1, 100 exp meets the first threshold exactly, so the game reaches level 2
            // and opens its pop-up.
            Player.AddExp(100);

            Assert.True(View.gameObject.activeSelf);
            Assert.Equal("2", View.Level.text);
            Assert.Equal("Bush decoration unlocked, 500 coins", View.Title.text);
            Assert.Equal("+1", View.discoveryReward.text);
            Assert.Equal(new[] { "1", "1", "2", "3", "4" }, View.levelAnim.Select(t => t.text));
            Assert.Equal("Icon/Director/DIRECTOR_3", View.Icon[3].sprite.name);
            // Before Okay is pressed, the 500 coins sit only in temp/coin and not in the balance.
            Assert.Equal(500, Persistence.LoadFromString<double>("temp/coin"));
            Assert.True(Persistence.Exists("tutorial/decoration"));

            Click("view/skipBtn");
            Assert.False(View.skipBtn.gameObject.activeSelf);
            // Okay moves the staged coins into Player.coin, adds one star point, removes both temp
            // keys and records the level 2 unlock.
            Click("view/Okay");
            Assert.False(View.gameObject.activeSelf);
            Assert.Equal(500, Player.coin.Value);
            Assert.Equal(1, Player.starPoint.Value);
            Assert.False(Persistence.Exists("temp/coin"));
            Assert.False(Persistence.Exists("temp/unlock"));
            Assert.True(Persistence.Exists("director/unlockDIRECTOR_2"));
            Assert.True(PropsPresenter.Instance.decorations[0].activeSelf);

            // Opening index 0 after the claim must leave the view hidden.
            DirectorPopUpPresenter.Instance.Open(0);
            Assert.False(View.gameObject.activeSelf);
        }

        [Fact]
        public void AGemLevelPaysGemsAndOpensItsGenre()
        {
            OpenAndClaim(1);
            Assert.Equal(10, Player.gem.Value);
            Assert.Equal(4, GenrePersistence.SavedOpenedGenre.Count);
        }

        [Fact]
        public void ATicketLevelPaysGoldenTickets()
        {
            OpenAndClaim(3);
            Assert.Equal(5, Player.goldenTicket.Value);
            Assert.Equal("TICKET", Belvovia.Bonus.BonusPresenter.Instance.currencyAnim.state);
            Assert.Equal(2, Player.starPoint.Value);
        }

        [Fact]
        public void ATapLevelRaisesTapsAndShowsItsDecorationOnTheSpeakerBuilding()
        {
            OpenAndClaim(4);
            Assert.Equal(2, Player.tapEffect.Value);
            Assert.True(PropsPresenter.Instance.decorations[1].activeSelf);
            // The speaker callback stays set until building 3 is visited, and GotoBuilding(3)
            // clears it.
            Assert.NotNull(SelectStudioPresenter.Instance.SpeakerTapCallback);
            BuildingScrollSnap.Instance.GotoBuilding(3);
            Assert.Null(SelectStudioPresenter.Instance.SpeakerTapCallback);
        }

        [Fact]
        public void AProminenceLevelRaisesPrestigeTicketsAndShowsItsDecorationOnBuildingZero()
        {
            OpenAndClaim(5);
            Assert.Equal(2, TrophyTablePresenter.Instance.incomeGoldenTicket);
            Assert.True(PropsPresenter.Instance.decorations[2].activeSelf);
        }
    }
}

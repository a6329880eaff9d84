/*
 * Checks the Player currency and level rules: balances and lifetime totals after spending and a
 * restart, multi-level exp gains with their unlocks and perks, leftover exp, pending temp rewards,
 * offline income paid at a pause, and one-time compensation for a wiped save. Each case seeds
 * values with Saved, calls Start and acts, and it often restarts to prove what was persisted.
 */
using Belvovia;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests : GameTest
    {
        [Fact]
        public void CurrenciesAreAddedSpentAndKept()
        {
            Start();
            Player.AddCoin(100, ItemTypes.STORE, "test");
            // Coins from "Tutorial" count in the balance but not in TotalRevenue, so 120 is held
            // while revenue stays 100.
            Player.AddCoin(20, ItemTypes.STORE, "Tutorial");
            // 150 exceeds the 120 held, so that spend fails without spending anything, and the
            // spend of 40 then leaves 80.
            Assert.False(Player.UseCost(CostType.COIN, 150, ItemTypes.STORE, "test"));
            Assert.True(Player.UseCost(CostType.COIN, 40, ItemTypes.STORE, "test"));
            Player.AddGem(10, ItemTypes.STORE, "test");
            Assert.True(Player.UseCost(CostType.GEM, 4, ItemTypes.STORE, "test"));
            Player.AddGoldenTicket(3, ItemTypes.STORE, "test");
            Assert.True(Player.UseCost(CostType.GOLDEN_TICKET, 3, ItemTypes.STORE, "test"));
            Player.AddStarpoint(5, ItemTypes.STORE, "test");
            Assert.False(Player.UseCost(CostType.STARPOINT, 6, ItemTypes.STORE, "test"));
            // While the status is TUTORIAL, the four gains that follow are expected to leave no
            // trace after the restart.
            Player.gameStatus = GameStatus.TUTORIAL;
            Player.AddCoin(50, ItemTypes.STORE, "test");
            Player.AddGem(50, ItemTypes.STORE, "test");
            Player.AddStarpoint(50, ItemTypes.STORE, "test");
            Player.AddExp(50);

            Start();
            Assert.Equal(80, Player.coin.Value);
            Assert.Equal(100, Player.TotalRevenue.Value);
            Assert.Equal(40, Player.lifetimeSpendingCoin.Value);
            Assert.Equal(6, Player.gem.Value);
            Assert.Equal(0, Player.goldenTicket.Value);
            // Spending the three tickets empties the balance, while TotalGolden keeps 3.
            Assert.Equal(3, Player.TotalGolden.Value);
            Assert.Equal(5, Player.starPoint.Value);
            Assert.Equal(0, Player.exp.Value);
        }

        [Fact]
        public void OneGainLevelsThroughSeveralLevelsWithTheirUnlocksAndRewards()
        {
            Saved("player/directorLevel", "1");
            Start();
            // Thresholds grow by a factor of 1.5 from 100: 100, 150, 225 and so on. Levels 1 to 7
            // sum to 100 × (1.5^7 − 1) / 0.5 = 3217.1875, so 3300 reaches level 8 with 82.8125
            // left and a next threshold of 100 × 1.5^7 = 1708.59375.
            Player.AddExp(3300);
            Assert.Equal(8, Player.directorLevel.Value);
            Assert.Equal(3300 - 3217.1875, Player.exp.Value, 6);
            Assert.Equal(100 * System.Math.Pow(1.5, 7), Player.currentTotalExp.Value, 6);
            Assert.Equal(3300, Player.TotalExp.Value);
            Assert.Equal(8, Persistence.LoadFromString<double>("achievement/LEVEL"));
            // The unlocks for levels 2 to 7 are recorded at once, while level 8's waits for its
            // pop-up.
            for (int level = 2; level <= 7; level++)
                Assert.True(Persistence.Exists("director/unlockDIRECTOR_" + level));
            Assert.False(Persistence.Exists("director/unlockDIRECTOR_8"));
            Assert.True(PropsPresenter.Instance.decorations[0].activeSelf);
            Assert.True(UnlockPersistence.Instance.buildings[0].unlocked);
            Assert.Equal(4, GenrePersistence.SavedOpenedGenre.Count);
            Assert.Equal(new[] { PerkType.TAP_EFF, PerkType.GOLDEN_TICKET }, PerkPersistence.SavedLevelUpPerk.ConvertAll(p => p.type));
            Assert.Equal("8", Belvovia.PopUp.DirectorPopUpPresenter.Instance.view.Level.text);

            // Okay on the level 8 pop-up shows decoration 2. Decoration 1 stays hidden until
            // building 3 is visited.
            Click("view/Okay");
            Assert.True(PropsPresenter.Instance.decorations[2].activeSelf);
            Assert.False(PropsPresenter.Instance.decorations[1].activeSelf);
            BuildingScrollSnap.Instance.GotoBuilding(3);
            Assert.True(PropsPresenter.Instance.decorations[1].activeSelf);

            // After the restart, the level, the leftover exp and the two level-up perks are kept
            // and not doubled.
            Start();
            Assert.Equal(8, Player.directorLevel.Value);
            Assert.Equal(2, PerkPersistence.SavedLevelUpPerk.Count);
            Assert.Equal(3300 - 3217.1875, Player.exp.Value, 6);
        }

        /// <summary>
        /// 99 stays below the 100 threshold. 100 meets it exactly and leaves 0. 300 passes 100 and
        /// 150 and leaves 50 at level 3.
        /// </summary>
        [Theory]
        [InlineData(99, 1, 99)]
        [InlineData(100, 2, 0)]
        [InlineData(300, 3, 50)]
        public void LeftoverExpCarriesIntoTheNextThreshold(double gain, int level, double exp)
        {
            Saved("player/directorLevel", "1");
            Start();
            Player.AddExp(gain);
            Assert.Equal(level, Player.directorLevel.Value);
            Assert.Equal(exp, Player.exp.Value, 6);
        }

        [Fact]
        public void ANewSavesFirstGainIsMeasuredAgainstLevelOnesThreshold()
        {
            Start();
            // A new save is at level 1, whose threshold is 100, so 1 exp stays as exp.
            Player.AddExp(1);
            Assert.Equal(1, Player.directorLevel.Value);
            Assert.Equal(1, Player.exp.Value);
            Assert.Equal(100, Player.currentTotalExp.Value);
        }

        [Fact]
        public void PendingRewardsJoinOnlyASavedBalance()
        {
            // temp/coin and temp/exp are merged because their player keys exist, giving 10 + 5 =
            // 15 and 0 + 50 = 50. temp/gem stays pending because player/gem was never saved.
            Saved("player/coin", "10");
            Saved("temp/coin", "5");
            Saved("temp/gem", "3");
            Saved("player/directorLevel", "1");
            Saved("player/exp", "0");
            Saved("temp/exp", "50");
            Start();
            Assert.Equal(15, Player.coin.Value);
            Assert.False(Persistence.Exists("temp/coin"));
            Assert.Equal(0, Player.gem.Value);
            Assert.True(Persistence.Exists("temp/gem"));
            Assert.Equal(50, Player.exp.Value);
            Assert.False(Persistence.Exists("temp/exp"));
        }

        [Fact]
        public void OfflineIncomeIsPaidAtTheNextPause()
        {
            Start();
            // The game goes out of focus, back in, out again, waits one second and comes back in.
            // The time away yields offline income, which is shown in the circle view, and the wide
            // range allows for timing.
            Host.Focus(false);
            Host.Focus(true);
            Host.Focus(false);
            GameScene.Wait(1);
            Host.Focus(true);
            double income = Player.offlineIncome.Value;
            Assert.InRange(income, 7 * 0.9, 7 * 3);
            Assert.True(CircleOfflinePresenter.Instance.view.gameObject.activeSelf);

            // The next pause pays the income into coin and TotalExp, resets it to 0, hides the
            // view and leaves timeScale at 0.
            Host.Focus(false);
            Assert.Equal(income, Player.coin.Value);
            Assert.Equal(income, Player.TotalExp.Value);
            Assert.Equal(0, Player.offlineIncome.Value);
            Assert.False(CircleOfflinePresenter.Instance.view.gameObject.activeSelf);
            Assert.Equal(0, Time.timeScale);
        }

        [Fact]
        public void AWipedSaveIsNoticedAndCompensatedOnceAtItsLevel()
        {
            // A total of 40 gems and a mentor count, saved this way, are expected to be noticed as
            // a wipe at start and to show the compensation circle.
            Saved("player/totalgem", 40.0, "");
            Saved("mentor/MENTOR_1", "3", "");
            Start();
            Assert.True(CompensationCircleView.Instance.circle.gameObject.activeSelf);
            Click("CompensationCircleView/circle");
            Assert.False(CompensationCircleView.Instance.circle.gameObject.activeSelf);

            // 250 exp reaches level 3, where the 40 gems come back and the compensation pop-up
            // shows. The next level leaves the gems at 40, so the compensation is paid once.
            Player.AddExp(100 + 150);
            Assert.Equal(40, Player.gem.Value);
            Assert.Equal(40, Player.TotalGem.Value);
            Assert.Equal("3", Persistence.LoadObject("mentor/MENTOR_1"));
            Assert.True(FSM.Instance.statePopupCompensation.defaultThings.gameObject.activeSelf);
            Player.AddExp(225);
            Assert.Equal(4, Player.directorLevel.Value);
            Assert.Equal(40, Player.gem.Value);
        }
    }
}

/*
 * Checks that perks are rebuilt from saved counts on start. Boosters, trophies, special taps and
 * director levels each add entries to PerkPersistence.SavedPerk. Their amounts reach the income,
 * tap, show, talent and golden-ticket values that read them, and pending trophies are folded into
 * their counts.
 */
using System.Linq;
using Belvovia;
using Xunit;

namespace Game.Tests
{
    public class PerkTests : GameTest
    {
        static string Describe(PerkModel perk)
        {
            // The amount is formatted with at most two decimals, so 2.0 prints as 2. An empty
            // first target leaves two colons in a row, as in "TAP_EFF::3".
            return perk.type + ":" + perk.targetID[0] + ":" + perk.amount.ToString("0.##");
        }

        [Fact]
        public void SavedBoostersTrophiesTapsAndLevelsRebuildThePerkList()
        {
            Saved("research/BOOSTER_1", "2");
            Saved("research/BOOSTER_2", "1");
            Saved("trophy/TROPHY_1", "4");
            Saved("store/specialTap", "6");
            Saved("player/directorLevel", "7");
            Saved("player/totaldirector", "7");
            Start();
            // The income modifier is the product of the three ALL_INCOME amounts listed below: 1.7
            // × 1.2 × 2 = 4.08.
            Assert.Equal(1.7 * 1.2 * 2, Player.movieProfitModifier, 6);
            Assert.True(TrophyPresenter.Instance.trophies[0].activeSelf);
            Assert.False(TrophyPresenter.Instance.trophies[1].activeSelf);
            Assert.True(SelectStudioPresenter.Instance.fingerOfGold.activeSelf);

            // Two prestiges run before the list is read, and the list is then expected to hold
            // these eight entries in this order.
            Prestige.OnPrestige();
            Prestige.OnPrestige();
            Assert.Equal(new[] { "ALL_INCOME::1.7", "TAP_EFF::3", "ALL_INCOME:TALENT_1:1.2", "ALL_INCOME:SHOW_1:2", "GOLDEN_TICKET::2",
                "FINGER_OF_GOLD::2", "FINGER_OF_GOLD::3", "TAP_EFF::3.7" }, PerkPersistence.SavedPerk.Select(Describe));
            Assert.Equal(0.1f, PerkPersistence.SavedPerk[6].chance);
            // The tap effect multiplies the two TAP_EFF amounts: 3 × 3.7 = 11.1.
            Assert.Equal(3 * 3.7, Player.tapEffect.Value, 4);
            Assert.Equal(2, TVShowTablePresenter.Instance.shows[0].multiplier);
            Assert.Equal(1.2, TalentTablePresenter.Instance.talents[0].perkMultiplier, 6);
            // This is expected to equal 7 × 2 = 14.
            Assert.Equal(7 * 2, TrophyTablePresenter.Instance.incomeGoldenTicket);
            Assert.Equal(3.7, Prize.Instance.perkAmounts["TAP_EFF/"], 6);
        }

        [Theory]
        [InlineData("1", 1.2)]
        [InlineData("3", 1.6)]
        public void EachExtraBoosterAddsItsBonusLessOne(string count, double amount)
        {
            // One booster gives 1.2, and each extra booster adds 0.2, its 1.2 less one. Three
            // boosters therefore give 1.2 + 2 × 0.2 = 1.6.
            Saved("research/BOOSTER_1", count);
            Start();
            Assert.Equal(amount, PerkPersistence.Instance.savedBooster[0].boostersAmount[0], 6);
        }

        [Theory]
        [InlineData("1", 1.5)]
        [InlineData("7", 7.7)]
        public void TrophyCopiesGrowAtEachMilestone(string count, double amount)
        {
            Saved("trophy/TROPHY_1", count);
            Start();
            Assert.Equal(amount, PerkPersistence.SavedTrophy[0].perkAmount, 6);
        }

        [Fact]
        public void APendingTrophyJoinsItsCountAtTheNextStart()
        {
            Saved("trophy/TROPHY_2", "2");
            // A trophy named in temp/trophy is pending. The first start removes the key, and the
            // second start expects the saved 2 plus this one, giving 3.
            Saved("temp/trophy", "TROPHY_2");
            Start();
            Assert.False(Persistence.Exists("temp/trophy"));
            Start();
            Assert.Equal(3, PerkPersistence.SavedTrophy[0].count);
        }
    }
}

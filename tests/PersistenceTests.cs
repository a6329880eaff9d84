/*
 * Checks that Persistence round trips text, numbers, booleans, dates, JSON objects and typed
 * values across a restart, and that deletes stick. It also checks that the
 * PersistenceManager.userData mirror holds every key on disk, including keys the game writes
 * itself. The remaining cases cover the ObjectConversion rules and the abbreviations that step by
 * thousands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belvovia;
using Xunit;

namespace Game.Tests
{
    public class PersistenceTests : GameTest
    {
        /// <summary>
        /// A plain serializable class used for the SaveToJson round trip.
        /// </summary>
        [Serializable]
        public class Sample
        {
            public string name;
            public int count;
        }

        [Fact]
        public void SavedValuesComeBackAfterARestartAndEveryKeyOnDiskIsMirrored()
        {
            var when = new DateTime(2026, 5, 4, 3, 2, 1);
            Start();
            Persistence.SaveToString("Ada", "test/name");
            Persistence.SaveToString(12.5, "test/number");
            Persistence.SaveToString(true, "test/flag");
            // A key with two slashes must still round trip.
            Persistence.SaveToString(when, "test/deep/when");
            Persistence.SaveToJson(new Sample { name = "box", count = 3 }, "test/json");
            Persistence.Save(7, "test/typed");
            Persistence.SaveToString(1, "test/gone");
            // The deleted key must be gone after the restart, both from Exists and from userData.
            Persistence.Delete("test/gone");

            Start();
            Assert.Equal("Ada", Persistence.LoadFromString<string>("test/name"));
            Assert.Equal(12.5, Persistence.LoadFromString<double>("test/number"));
            Assert.True(Persistence.LoadFromString<bool>("test/flag"));
            Assert.Equal(when, Persistence.LoadFromString<DateTime>("test/deep/when"));
            Assert.Equal(3, Persistence.LoadFromJson<Sample>("test/json").count);
            // Save keeps the value's type, so LoadObject gives back the int 7 rather than its
            // text.
            Assert.Equal(7, Persistence.LoadObject("test/typed"));
            Assert.False(Persistence.Exists("test/gone"));
            var userData = MonoBehaviourSingleton<PersistenceManager>.Instance.userData;
            Assert.Equal("Ada", userData["test/name"]);
            Assert.True(userData.ContainsKey("test/deep/when"));
            // The game's own start writes player/coin, and that key still appears in the mirror.
            Assert.True(userData.ContainsKey("player/coin"));
            Assert.False(userData.ContainsKey("test/gone"));
        }

        [Fact]
        public void ConversionsReadValuesBackFromTheirText()
        {
            Assert.Equal(3, "3".ObjectConversion<int>());
            // A long converts to int. Further down, null converts to the type's default of 0, and
            // text that is not a number throws FormatException rather than giving 0.
            Assert.Equal(3, 3L.ObjectConversion<int>());
            Assert.Equal(2.5, "2.5".ObjectConversion<double>());
            Assert.True("True".ObjectConversion<bool>());
            var when = new DateTime(2026, 1, 2, 3, 4, 5);
            // The date's ToString text in the current culture parses back to the same date.
            Assert.Equal(when, when.ToString().ObjectConversion<DateTime>());
            var list = new List<int>();
            // A value already of the target type comes back as the very same instance.
            Assert.Same(list, ((object)list).ObjectConversion<List<int>>());
            Assert.Equal(0, ((object)null).ObjectConversion<int>());
            Assert.Throws<FormatException>(() => "many".ObjectConversion<double>());
        }

        /// <summary>
        /// Each step divides by 1000. 1500 shows as 1.5K with decimals and 1K without, so the
        /// decimal is dropped, not rounded. 7e15 / 1e12 = 7000 shows that T stays the suffix past
        /// 999.
        /// </summary>
        [Theory]
        [InlineData(999, true, "999")]
        [InlineData(1500, true, "1.5K")]
        [InlineData(1500, false, "1K")]
        [InlineData(7e15, true, "7000T")]
        public void AbbreviationsStepByThousands(double value, bool decimals, string text)
        {
            Assert.Equal(text, value.ToAbbreviation(decimals));
        }
    }
}

using System;
using UnityEngine;

namespace Belvovia
{
    public static class Utility
    {
        static readonly string[] abbreviations = { "", "K", "M", "B", "T" };

        /// <summary>
        /// The value itself when it is already a T, else the value read back from its text.
        /// </summary>
        public static T ObjectConversion<T>(this object value)
        {
            if (value == null) return default(T);
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value.ToString(), typeof(T));
        }

        /// <summary>
        /// 1500 gives "1.5K", 2000000 gives "2M"; without decimals 1500 gives "1K".
        /// </summary>
        public static string ToAbbreviation(this double value, bool decimals = true)
        {
            int unit = 0;
            while (Math.Abs(value) >= 1000 && unit < abbreviations.Length - 1)
            {
                value /= 1000;
                unit++;
            }
            value = decimals ? Math.Floor(value * 10) / 10 : Math.Floor(value);
            return value.ToString("0.#") + abbreviations[unit];
        }

        /// <summary>
        /// The product of every saved perk that targets the given id; 1 when none does.
        /// </summary>
        public static double PerkMultiplier(string targetID)
        {
            double multiplier = 1;
            foreach (PerkModel perk in PerkPersistence.SavedPerk)
            {
                if (perk.targetID[0] == targetID)
                    multiplier *= perk.amount;
            }
            return multiplier;
        }

        public static Sprite GetIcon(string path)
        {
            return Resources.Load<Sprite>(path);
        }
    }
}

/*
 * Gives static access to the game's data tables. The first read of any property parses the
 * Database TextAsset with JsonUtility into one private Tables object, and every later read returns
 * lists from that same object. The model classes below are the row shapes. JsonUtility fills their
 * public fields by matching JSON keys to field names and reads enums by their numeric values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// The game's data, read once from Resources/Database.json.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// Marked Serializable so JsonUtility can fill it. Each field name must equal the JSON key
        /// of its table; for example, trophy rows are read from the key Trophies and secret items
        /// from the key SecretItems.
        /// </summary>
        [Serializable]
        class Tables
        {
            public List<GenreModel> Genre;
            public List<BoosterModel> Booster;
            public List<TrophyModel> Trophies;
            public List<StoreModel> Store;
            public List<DirectorLevelModel> DirectorLevel;
            public List<TVShowModel> TVShow;
            public List<SecretMovieModel> SecretItems;
            public List<TalentModel> Talent;
            public List<MentorModel> Mentor;
            public WorldModel World;
        }

        /// <summary>
        /// Cache of the parsed tables; it stays null until the first read.
        /// </summary>
        static Tables tables;

        static Tables Data
        {
            get
            {
                // The data is parsed only once, because later calls find tables already set. If
                // Resources.Load finds no TextAsset it returns null, reading .text then throws,
                // and the first property access fails.
                if (tables == null)
                    tables = JsonUtility.FromJson<Tables>(Resources.Load<TextAsset>("Database").text);
                return tables;
            }
        }

        /// <summary>
        /// Each property returns the cached list itself, not a copy, so a change made through one
        /// caller is seen by every other caller.
        /// </summary>
        public static List<GenreModel> Genre { get { return Data.Genre; } }
        public static List<BoosterModel> Booster { get { return Data.Booster; } }
        public static List<TrophyModel> Trophies { get { return Data.Trophies; } }
        public static List<StoreModel> Store { get { return Data.Store; } }
        public static List<DirectorLevelModel> DirectorLevel { get { return Data.DirectorLevel; } }
        public static List<TVShowModel> TVShow { get { return Data.TVShow; } }
        public static List<SecretMovieModel> SecretItems { get { return Data.SecretItems; } }
        public static List<TalentModel> Talent { get { return Data.Talent; } }
        public static List<MentorModel> Mentor { get { return Data.Mentor; } }
        public static WorldModel World { get { return Data.World; } }
    }

    [Serializable]
    public class GenreModel
    {
        public string G2U_ID;
        public string name;
    }

    [Serializable]
    public class BoosterModel
    {
        public string G2U_ID;
        public string rarity;
        public PerkType[] Boosters;
        public double[] boostersAmount;
        public string[] boosterTarget;
        public string talent;
        public string boosterTeam;
        public int count;

        /// <summary>
        /// Declaring the full constructor removes the implicit parameterless one, so this empty
        /// constructor keeps a parameterless one available.
        /// </summary>
        public BoosterModel() { }

        /// <summary>
        /// Sets six fields; boostersAmount stays null and count stays 0.
        /// </summary>
        public BoosterModel(string G2U_ID, string rarity, PerkType[] Boosters, string[] boosterTarget, string talent, string boosterTeam)
        {
            this.G2U_ID = G2U_ID;
            this.rarity = rarity;
            this.Boosters = Boosters;
            this.boosterTarget = boosterTarget;
            this.talent = talent;
            this.boosterTeam = boosterTeam;
        }
    }

    [Serializable]
    public class TrophyModel
    {
        public string G2U_ID;
        public PerkType perkType;
        public double perkAmount;
        public double perkAddition;
        public int countMilestone;
        public string teamID;
        public bool unlocked;
        public int count;

        public TrophyModel() { }

        /// <summary>
        /// perkAddition, countMilestone and count keep their default of 0.
        /// </summary>
        public TrophyModel(PerkType perkType, double perkAmount, string G2U_ID, string teamID, bool unlocked)
        {
            this.perkType = perkType;
            this.perkAmount = perkAmount;
            this.G2U_ID = G2U_ID;
            this.teamID = teamID;
            this.unlocked = unlocked;
        }
    }

    [Serializable]
    public class StoreModel
    {
        public StoreTypes storeType;
        public double itemNumber;
        public float chance;
    }

    [Serializable]
    public class DirectorLevelModel
    {
        public int level;
        public string G2U_ID;
        public string unlocks;
        /// <summary>
        /// Both enum fields are read from the JSON as numbers, so their meaning depends on the
        /// member order of UnlockTypes and RewardTypes.
        /// </summary>
        public UnlockTypes UnlockType;
        public RewardTypes RewardType;
        public double amount;
        public double exp;
        public double expMultiplier;
        public double starReward;
    }

    [Serializable]
    public class TVShowModel
    {
        public string G2U_ID;
        public double baseYieldPerSec;
    }

    [Serializable]
    public class SecretMovieModel
    {
        public string G2U_ID;
        public double starReward;
        public string[] talents;
        public string[] genre;
    }

    [Serializable]
    public class TalentModel
    {
        public string G2U_ID;
        public double hirePrice;
        public double upgradePrice;
    }

    [Serializable]
    public class MentorModel
    {
        public string G2U_ID;
    }

    [Serializable]
    public class WorldModel
    {
        public int compensationReward;
        public int rateUsMultiplier;
        public double tutorialBonus;
        public double tutorialEvolveBonus;
    }
}

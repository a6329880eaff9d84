/*
 * Rebuilds the player's active perk list from saved progress. InitAwake reads booster
 * ("research/") counts, trophy counts and the number of bought special taps from Persistence, and
 * turns them into savedBooster, savedTrophy and savedStore, scaling amounts by count. Initialize
 * flattens those lists, plus savedLevelUpPerks, into savedPerk. It merges boosters and level-up
 * perks of the same kind, then pushes the result to Prize, the trophy presenters, shows, talents
 * and the tap and golden-ticket calculations. InitAwake therefore has to run before Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belvovia
{
    public class PerkPersistence : MonoBehaviour, InitializerAwake, InitializerStart
    {
        static PerkPersistence instance = null;
        public List<TrophyModel> savedTrophy = new List<TrophyModel>();
        public List<BoosterModel> savedBooster = new List<BoosterModel>();
        public List<StoreModel> savedStore = new List<StoreModel>();
        public List<PerkModel> savedPerk = new List<PerkModel>();
        public List<PerkModel> savedLevelUpPerks = new List<PerkModel>();

        private string SecretItemKeys = "SecretItem/";

        /// <summary>
        /// Replaces all three saved lists on each call, so entries come only from keys that
        /// currently exist in storage; a database entry with no saved key is skipped.
        /// </summary>
        public void InitAwake(Action callback)
        {
            savedBooster = new List<BoosterModel>();
            for (int i = 0; i < Database.Booster.Count; i++)
            {
                if (Persistence.Exists("research/" + Database.Booster[i].G2U_ID))
                {
                    savedBooster.Add(new BoosterModel(Database.Booster[i].G2U_ID, Database.Booster[i].rarity, Database.Booster[i].Boosters, Database.Booster[i].boosterTarget, Database.Booster[i].talent, Database.Booster[i].boosterTeam));
                    // The amounts go into a fresh array because the loop below adds to them in
                    // place, which leaves the database's own array unchanged.
                    savedBooster.Last().boostersAmount = new double[Database.Booster[i].boostersAmount.Length];
                    for (int k = 0; k < Database.Booster[i].boostersAmount.Length; k++)
                    {
                        savedBooster.Last().boostersAmount[k] = Database.Booster[i].boostersAmount[k];
                    }

                    savedBooster.Last().count = Persistence.LoadObject("research/" + Database.Booster[i].G2U_ID).ObjectConversion<int>();


                    // Each amount grows by its base minus one for every count after the first:
                    // base 1.5 with count 3 gives 1.5 + 0.5 + 0.5 = 2.5, and a count of 0 or 1
                    // keeps the base.
                    for (int p = 0; p < savedBooster.Last().boostersAmount.Length; p++)
                    {

                        var incrementVar = Database.Booster[i].boostersAmount[p] - 1;
                        for (int j = 1; j < savedBooster.Last().count; j++)
                        {
                            savedBooster.Last().boostersAmount[p] += incrementVar;
                        }


                    }

                }
            }

            savedTrophy = new List<TrophyModel>();
            for (int i = 0; i < Database.Trophies.Count; i++)
            {
                if (Persistence.Exists("trophy/" + Database.Trophies[i].G2U_ID))
                {
                    savedTrophy.Add(new TrophyModel(
                        Database.Trophies[i].perkType,
                        Database.Trophies[i].perkAmount,
                        Database.Trophies[i].G2U_ID,
                        Database.Trophies[i].teamID,
                        false
                        ));
                    savedTrophy.Last().count = Persistence.LoadObject("trophy/" + Database.Trophies[i].G2U_ID).ObjectConversion<int>();

                    //Based after cumulative milestone
                    var additions = Database.Trophies[i].perkAddition;
                    // perkArray holds one value per owned copy, starting from the base perkAmount;
                    // perkAmount is then reset and rebuilt as the sum of that array.
                    var perkArray = new List<double>();
                    perkArray.Add(Database.Trophies[i].perkAmount);
                    savedTrophy.Last().perkAmount = 0;
                    // Each later copy adds the current addition to the previous value, but the
                    // second copy first subtracts one. With perkAmount 2, perkAddition 0.5 and
                    // count 3 the array is [2, 1.5, 2], for a total of 5.5.
                    for (int j = 1; j < savedTrophy.Last().count; j++)
                    {
                        // At each multiple of countMilestone the addition steps up: with
                        // perkAddition 0.5 and milestone 5, j = 5 makes it 0.5 × 2 = 1 and j = 10
                        // makes it 1.5.
                        if (j % Database.Trophies[i].countMilestone == 0)
                            additions = Database.Trophies[i].perkAddition * (j / Database.Trophies[i].countMilestone + 1);

                        double tempPerk = 0;
                        if (j == 1)
                            tempPerk = perkArray.Last() - 1 + additions;
                        else
                            tempPerk = perkArray.Last() + additions;

                        perkArray.Add(tempPerk);
                    }

                    for (int j = 0; j < perkArray.Count; j++)
                    {
                        savedTrophy.Last().perkAmount += perkArray[j];
                    }


                }
            }
            TrophyTablePresenter.Instance.trophy.TrophyTempLoad();
            savedStore = new List<StoreModel>();
            int boughtSpecialtap = 0;
            if (Persistence.Exists("store/specialTap"))
                boughtSpecialtap = Persistence.LoadObject("store/specialTap").ObjectConversion<int>();
            if (boughtSpecialtap > 0)
            {
                // Entries are taken from index 4 up to one below the bought count, so a count of 6
                // adds Database.Store[4] and [5], and a count of 4 or less adds nothing.
                for (int i = 4; i < boughtSpecialtap; i++)
                {
                    savedStore.Add(Database.Store[i]);
                }
            }

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Passes the perks already in savedPerk to Prize.CheckPerk; it does not rebuild the list.
        /// </summary>
        public void InitStart(Action callback)
        {
            foreach (PerkModel perk in savedPerk)
            {
                Prize.Instance.CheckPerk(perk);
            }
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Clears savedPerk and rebuilds it from scratch, so repeated calls, as on prestige, do not
        /// pile up entries; the booster, level-up, store and trophy lists are only read.
        /// </summary>
        public void Initialize(Action callback = null)
        {
            savedPerk.Clear();
            savedPerk = new List<PerkModel>();
            if (savedBooster.Count > 0)
            {
                for (int i = 0; i < savedBooster.Count; i++)
                {
                    for (int j = 0; j < savedBooster[i].Boosters.Length; j++)
                    {
                        PerkModel perkTemp = new PerkModel(
                                savedBooster[i].Boosters[j],
                                savedBooster[i].boostersAmount[j],
                                new string[] { savedBooster[i].boosterTarget[j] });

                        if (savedPerk.Count > 0)
                        {
                            // Boosters with the same type and first target merge by adding the
                            // part above 1, so 1.5 and 1.2 give 1.7. Prize.CheckPerk below still
                            // gets the single unmerged perk.
                            int indexS = Array.FindIndex(savedPerk.ToArray(), w => w.type == perkTemp.type && w.targetID[0] == perkTemp.targetID[0]);
                            if (indexS != -1)
                            {
                                savedPerk[indexS].amount += perkTemp.amount - 1;
                            }
                            else
                            {
                                savedPerk.Add(perkTemp);
                            }
                        }
                        else
                        {
                            savedPerk.Add(perkTemp);
                        }
                        Prize.Instance.CheckPerk(perkTemp);
                    }
                }
            }

            if (savedLevelUpPerks.Count > 0) {
                for (var i = 0; i < savedLevelUpPerks.Count; i++) {
                    // Level-up perks match on type alone and merge by the same minus-one rule.
                    // Unmatched ones are added as new PerkModel objects, so later merges leave
                    // savedLevelUpPerks unchanged. They are not passed to Prize.CheckPerk here.
                    int index = Array.FindIndex(savedPerk.ToArray(), w => w.type == savedLevelUpPerks[i].type);
                    if (index != -1) {
                        savedPerk[index].amount += savedLevelUpPerks[i].amount - 1;
                    } else {
                        PerkModel perk = new PerkModel(savedLevelUpPerks[i].type, savedLevelUpPerks[i].amount, savedLevelUpPerks[i].targetID);
                        savedPerk.Add(perk);
                    }
                }
            }

            if (savedStore.Count > 0)
            {
                for (int k = 0; k < savedStore.Count; k++)
                {
                    // Only the three special-tap types yield a perk: FINGER_OF_GOLD, with the item
                    // number as amount and the store entry's chance. Each is appended unmerged.
                    if (savedStore[k].storeType == StoreTypes.SPECIAL_TAP_1 || savedStore[k].storeType == StoreTypes.SPECIAL_TAP_2 || savedStore[k].storeType == StoreTypes.SPECIAL_TAP_3)
                    {
                        PerkModel perkTemp = new PerkModel(
                                        PerkType.FINGER_OF_GOLD,
                                        savedStore[k].itemNumber,
                                        new string[] { string.Empty });
                        savedPerk.Add(perkTemp);
                        savedPerk.Last().chance = savedStore[k].chance;
                    }
                }
            }

            SelectStudioPresenter.Instance.CheckFingerofGold();

            TrophyPresenter.Instance.InitializeDisplayTrophy();
            if (savedTrophy.Count > 0)
            {
                for (int k = 0; k < savedTrophy.Count; k++)
                {
                    PerkModel perk = new PerkModel(savedTrophy[k].perkType, savedTrophy[k].perkAmount, new string[] { string.Empty });
                    savedPerk.Add(perk);
                    // The trophy's index in Database.Trophies is found by G2U_ID to unlock the
                    // matching display entry.
                    int index = Array.FindIndex(Database.Trophies.ToArray(), w => w.G2U_ID == savedTrophy[k].G2U_ID);
                    TrophyPresenter.Instance.UnlockTrophy(index);

                    Prize.Instance.CheckPerk(perk);
                }
            }
            // Shows and talents load their perks only after every saved perk is in place, and the
            // tap effect and golden-ticket income are recomputed last.
            for (int i = 0; i < TVShowTablePresenter.Instance.shows.Count; i++)
            {
                TVShowTablePresenter.Instance.shows[i].LoadPerk();
            }
            for (int i = 0; i < TalentTablePresenter.Instance.talents.Count; i++)
            {
                TalentTablePresenter.Instance.talents[i].loadPerk();
            }

            PlayerPersistence.Instance.CalculateTapEffect();
            TrophyTablePresenter.Instance.CalculateIncomeGoldenTicket();
            if (callback != null)
                callback();
        }

        #region static accessor

        public static List<TrophyModel> SavedTrophy
        {
            get { return PerkPersistence.Instance.savedTrophy; }
        }

        public static List<StoreModel> SavedStore
        {
            get { return Instance.savedStore; }
        }
        public static List<PerkModel> SavedPerk
        {
            get { return Instance.savedPerk; }
        }

        public static List<PerkModel> SavedLevelUpPerk {
            get { return Instance.savedLevelUpPerks; }
        }
        
        /// <summary>
        /// Finds the component in the scene on first use and again whenever the cached reference is
        /// missing or destroyed, since Unity's bool conversion treats a destroyed object as false.
        /// </summary>
        public static PerkPersistence Instance
        {
            get
            {
                if (!instance)
                    instance = FindObjectOfType<PerkPersistence>();

                return instance;
            }
        }
		#endregion
	}
}

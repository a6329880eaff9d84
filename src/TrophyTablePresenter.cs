using System;

namespace Belvovia
{
    public class TrophyTablePresenter : MonoBehaviourSingleton<TrophyTablePresenter>
    {
        public Trophy trophy = new Trophy();
        public double incomeGoldenTicket;

        /// <summary>
        /// Golden tickets per prestige: the director level times every GOLDEN_TICKET perk.
        /// </summary>
        public void CalculateIncomeGoldenTicket()
        {
            incomeGoldenTicket = PlayerPersistence.Instance.directorLevel.Value;
            foreach (PerkModel perk in PerkPersistence.SavedPerk)
            {
                if (perk.type == PerkType.GOLDEN_TICKET)
                    incomeGoldenTicket *= perk.amount;
            }
        }
    }

    [Serializable]
    public class Trophy
    {
        private const string tempTrophyKey = "temp/trophy";

        /// <summary>
        /// A pending trophy (its id under temp/trophy) adds one to that trophy's saved count.
        /// </summary>
        public void TrophyTempLoad()
        {
            if (!Persistence.Exists(tempTrophyKey))
                return;
            string key = "trophy/" + Persistence.LoadFromString<string>(tempTrophyKey);
            int count = Persistence.Exists(key) ? Persistence.LoadFromString<int>(key) : 0;
            Persistence.SaveToString(count + 1, key);
            Persistence.Delete(tempTrophyKey);
        }
    }
}

using System.Collections.Generic;

namespace Belvovia
{
    /// <summary>
    /// The current amount of every perk, by type and first target.
    /// </summary>
    public class Prize : MonoBehaviourSingleton<Prize>
    {
        public Dictionary<string, double> perkAmounts = new Dictionary<string, double>();

        /// <summary>
        /// Sets, never adds: the perk list is checked again on every rebuild.
        /// </summary>
        public void CheckPerk(PerkModel perk)
        {
            perkAmounts[perk.type + "/" + perk.targetID[0]] = perk.amount;
        }
    }
}

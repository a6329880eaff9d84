/*
 * On prestige, rebuilds the combined perk list by calling Initialize on the scene's
 * PerkPersistence, looked up afresh each time.
 */
using UnityEngine;

namespace Belvovia
{
    public class PerkPersistencePrestige : PrestigeSystem
    {

        PerkPersistence perkPersistence {
            get {
                return FindObjectOfType<PerkPersistence>();
            }
        }

        protected override void Prestige_onPrestige()
        {
            
            perkPersistence.Initialize();
        }
    }
}

/*
 * Applies a director unlock. The unlock flag is always saved; then a genre is saved and
 * GenrePersistence reinitialized, or the Building whose GameObject name matches is flagged.
 */
using System;
using UnityEngine;

namespace Belvovia
{
    public class UnlockPersistence : MonoBehaviourSingleton<UnlockPersistence>
    {
        public Building[] buildings;

        /// <summary>
        /// Saves the level's unlock; a genre is opened, a building marked unlocked.
        /// </summary>
        public void Unlock(string unlocks, string id, UnlockTypes type)
        {
            // No separator: id "7" saves under "director/unlock7".
            Persistence.SaveToString(true, "director/unlock" + id);
            if (type == UnlockTypes.GENRE)
            {
                Persistence.SaveToString(unlocks, "genre/" + unlocks);
                GenrePersistence.Instance.Initialize();
            }
            else if (type == UnlockTypes.BUILDING)
            {
                Building building = Array.Find(buildings, b => b.name == unlocks);
                // With no match, no building changes: Array.Find gives null, which Unity's bool
                // test treats as false.
                if (building) building.unlocked = true;
            }
        }
    }

    public class Building : MonoBehaviour
    {
        public bool unlocked;
    }
}

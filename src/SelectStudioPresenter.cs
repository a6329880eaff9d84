/*
 * Owns the studio array and the finger-of-gold object. Start listens to
 * FSM.Instance.buildingNumber until this object is disabled. Each time the value becomes 3 while a
 * SpeakerTapCallback is pending, that callback runs once.
 */
using System;
using UniRx;
using UnityEngine;

namespace Belvovia
{
    public class SelectStudioPresenter : MonoBehaviourSingleton<SelectStudioPresenter>
    {
        public Studio[] studios;
        public GameObject fingerOfGold;
        public Action SpeakerTapCallback;

        void Start()
        {
            FSM.Instance.buildingNumber
                .TakeUntilDisable(gameObject)
                .Where(building => building == 3 && SpeakerTapCallback != null)
                .Subscribe(_ =>
                {
                    // The callback is cleared before it runs. A callback that sets a new one
                    // therefore keeps it for the next change to 3, and none fires twice for a
                    // single change.
                    var callback = SpeakerTapCallback;
                    SpeakerTapCallback = null;
                    callback();
                });
        }

        /// <summary>
        /// The finger of gold is on while any FINGER_OF_GOLD perk is saved.
        /// </summary>
        public void CheckFingerofGold()
        {
            fingerOfGold.SetActive(PerkPersistence.SavedPerk.Exists(perk => perk.type == PerkType.FINGER_OF_GOLD));
        }
    }
}

/*
 * Shows unlocked trophies by activating their GameObjects, and runs a pending
 * prominenceFameCallback once the current building number is 0.
 */
using System;
using UniRx;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// The trophy shelf in building 0.
    /// </summary>
    public class TrophyPresenter : MonoBehaviourSingleton<TrophyPresenter>
    {
        public GameObject[] trophies;
        public Action prominenceFameCallback;

        void Start()
        {
            FSM.Instance.buildingNumber
                .TakeUntilDisable(gameObject)
                .Where(building => building == 0 && prominenceFameCallback != null)
                .Subscribe(_ =>
                {
                    // Cleared before running, so each assigned callback runs at most once, even if
                    // building 0 is reported again while it runs.
                    var callback = prominenceFameCallback;
                    prominenceFameCallback = null;
                    callback();
                });
        }

        public void InitializeDisplayTrophy()
        {
            foreach (GameObject trophy in trophies)
                trophy.SetActive(false);
        }

        public void UnlockTrophy(int index)
        {
            // Out-of-range indexes are ignored.
            if (index >= 0 && index < trophies.Length)
                trophies[index].SetActive(true);
        }
    }
}

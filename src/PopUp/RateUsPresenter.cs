/*
 * Summoning shows the view object and writes a log line; nothing here hides the view again.
 */
using UnityEngine;

namespace Belvovia.PopUp
{
    public class RateUsPresenter : MonoBehaviourSingleton<RateUsPresenter>
    {
        public GameObject view;

        public void SummonRateUs()
        {
            view.SetActive(true);
            Debug.Log("Rate us");
        }
    }
}

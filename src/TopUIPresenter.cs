/*
 * Writes the player's exp and the current level threshold, both abbreviated, into the secondary
 * top bar's exp text whenever RefreshExpAmount is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    public class TopUIPresenter : MonoBehaviourSingleton<TopUIPresenter>
    {
        public TopUIView secondaryView;

        /// <summary>
        /// Shows the exp gathered out of the current level's threshold.
        /// </summary>
        public void RefreshExpAmount()
        {
            var player = PlayerPersistence.Instance;
            // ToAbbreviation floors to one decimal, so 1560 over 20000 reads "1.5K / 20K".
            secondaryView.ExpAmount.text = player.exp.Value.ToAbbreviation() + " / " + player.currentTotalExp.Value.ToAbbreviation();
        }
    }

    public class TopUIView : MonoBehaviour
    {
        public Text TotalExp;
        public Text ExpAmount;
    }
}

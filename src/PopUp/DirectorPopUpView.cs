/*
 * A director level pop-up. Initialize hides it. Open shows it with the skip button visible, plays
 * FirstLevel for the first level and LevelUp otherwise, and logs the level, title and discovery
 * texts already on the view, so those must be set before Open. skip moves the animator to Shown,
 * and Close hides the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia.PopUp
{
    public class DirectorPopUpView : MonoBehaviour
    {
        public Button skipBtn;
        public Button Okay;
        public Image[] Icon;
        public Text[] levelAnim;
        public Text Level;
        public Text Title;
        public Text discoveryReward;
        public Animator anim;

        public void Initialize()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the pop-up; with tutor set, the decoration lesson opens with it.
        /// </summary>
        public void Open(DecorationTutorialPresenter decor = null, bool tutor = false, bool first = false)
        {
            gameObject.SetActive(true);
            skipBtn.gameObject.SetActive(true);
            anim.Play(first ? "FirstLevel" : "LevelUp");
            Debug.LogFormat("Director level {0}: {1} (discovery {2})", Level.text, Title.text, discoveryReward.text);
            // The lesson needs both the flag and a live presenter. When decor is null or
            // destroyed, Unity's bool conversion gives false and no lesson opens.
            if (tutor && decor)
                decor.Open();
        }

        public void skip()
        {
            anim.Play("Shown");
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

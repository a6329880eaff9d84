/*
 * A launch result panel. Initialize hides it. Open shows it with the skip button visible, writes a
 * plus sign followed by the studio's abbreviated income for the secret flag, and plays the
 * Launching animation. Skip jumps the animator to Launched, and Close hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    public class LaunchingView : MonoBehaviour
    {
        public Button claimBtn;
        public Button shareBtn;
        public Button skipBtn;
        public Text income;
        public Animator anim;

        public void Initialize()
        {
            gameObject.SetActive(false);
        }

        public void Open(Studio studio, bool secret, SecretMovieModel model)
        {
            gameObject.SetActive(true);
            skipBtn.gameObject.SetActive(true);
            income.text = "+" + studio.GetIncomeByDirector(secret).ToAbbreviation();
            anim.Play("Launching");
        }

        public void Skip()
        {
            anim.Play("Launched");
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

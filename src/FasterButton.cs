/*
 * Slides this panel to local Y 180 when the FSM's isMenuSection stream emits true and to local Y
 * -1050 when it emits false. Three buttons set the static speed multiplier to 1, 10 or 100 and
 * mark the chosen one in red, and a fourth deletes ES2's default folder. Every subscription ends
 * when the game object is disabled.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace Belvovia {
    public class FasterButton : MonoBehaviour {
        public Button x1Btn;
        public Button x10Btn;
        public Button x100Btn;
        public Button DeletePref;
        /// <summary>
        /// Static, so other code can read the multiplier without a reference to this component; it
        /// stays 1 until a button is pressed.
        /// </summary>
        public static double cheat = 1;
        public Image x1Img;
        public Image x10Img;
        public Image x100Img;
        /// <summary>
        /// Reads the singleton on each access rather than caching it.
        /// </summary>
        FSM FSM {
            get { return Belvovia.FSM.Instance; }
        }
        void Start() {
            FSM.isMenuSection
                .TakeUntilDisable(this.gameObject)
                .Where(x => {
                    return x;
                })
                .Subscribe(_ => {

                    Open();
                });

            FSM.isMenuSection
                .TakeUntilDisable(this.gameObject)
                .Where(x => {
                    return !x;
                })
                .Subscribe(_ => {

                    Close();
                });

            x1Btn
                .OnClickAsObservable()
                .TakeUntilDisable(this.gameObject)
                .Subscribe(_ => {
                    // The chosen image turns red and the other two reset to white, so after any
                    // click exactly one is highlighted.
                    cheat = 1;
                    x1Img.color = Color.red;
                    x10Img.color = Color.white;
                    x100Img.color = Color.white;
                });

            x10Btn
                .OnClickAsObservable()
                .TakeUntilDisable(this.gameObject)
                .Subscribe(_ => {
                    cheat = 10;
                    x1Img.color = Color.white;
                    x10Img.color = Color.red;
                    x100Img.color = Color.white;
                });

            x100Btn
                .OnClickAsObservable()
                .TakeUntilDisable(this.gameObject)
                .Subscribe(_ => {
                    cheat = 100;
                    x1Img.color = Color.white;
                    x10Img.color = Color.white;
                    x100Img.color = Color.red;
                });

            DeletePref
                .OnClickAsObservable()
                .TakeUntilDisable(this.gameObject)
                .Subscribe(_ => {

                    ES2.DeleteDefaultFolder();
                });
        }
        void Open()
        {
            // Stopping the running tween first keeps an open and a close issued close together
            // from both driving the Y position.
            transform.DOKill();
            transform.DOLocalMoveY(180f, 0.5f);

        }

        void Close()
        {

            transform.DOKill();
            // Closing takes 0.3 seconds, shorter than the 0.5-second open.
            transform.DOLocalMoveY(-1050f, 0.30f);
        }

        
    }
}

/*
 * A base for large pop-up states. OnEnter and OnExit are virtual, so a subclass can add its own
 * work; it keeps the frame toggling only if it calls the base. disposables gives subclasses a
 * CompositeDisposable for their UniRx subscriptions. PopUpLargeView.OpenLaunching sets the title
 * to the studio's current genre name.
 */
using Bedivere.FSM;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    /// <summary>
    /// A large pop-up state: its frame shows on enter and hides on exit.
    /// </summary>
    public class PopUpLargePresenter : MonoBehaviour, IBFSMState
    {
        public PopUpLargeView defaultThings;
        protected CompositeDisposable disposables = new CompositeDisposable();

        public virtual void OnEnter(IBFSMState previous, object customData, TransitionCause cause, TransitionType type)
        {
            defaultThings.gameObject.SetActive(true);
        }

        public virtual void OnExit(TransitionCause cause, TransitionType type)
        {
            defaultThings.gameObject.SetActive(false);
        }
    }

    public class PopUpLargeView : MonoBehaviour
    {
        public Text title;

        public void OpenLaunching(Studio studio)
        {
            // Reads genre.Value.name, so the studio's genre must already hold a model or this line
            // throws.
            title.text = studio.genre.Value.name;
        }
    }
}

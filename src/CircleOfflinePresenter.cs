using UnityEngine;

namespace Belvovia
{
    public class CircleOfflinePresenter : MonoBehaviourSingleton<CircleOfflinePresenter>
    {
        public CircleOfflineView view;
    }

    /// <summary>
    /// The circle that shows while offline income waits to be paid.
    /// </summary>
    public class CircleOfflineView : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}

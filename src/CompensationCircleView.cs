using UniRx;
using UnityEngine.UI;

namespace Belvovia
{
    /// <summary>
    /// The notice that a wiped save will be compensated; a click marks it seen.
    /// </summary>
    public class CompensationCircleView : MonoBehaviourSingleton<CompensationCircleView>
    {
        public Button circle;

        void Start()
        {
            circle.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
            {
                PlayerPersistence.Instance.SetDataWipeNotification();
                circle.gameObject.SetActive(false);
            });
        }

        public void CheckAvailbility()
        {
            circle.gameObject.SetActive(PlayerPersistence.Instance.IsDataWipeNotificationAvailable());
        }
    }
}

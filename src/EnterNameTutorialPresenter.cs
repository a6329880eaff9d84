using UnityEngine;

namespace Belvovia
{
    public class EnterNameTutorialPresenter : MonoBehaviour
    {
        public GameObject nameEntry;

        /// <summary>
        /// Opens the name entry while the player has no name.
        /// </summary>
        public void CheckTutorial()
        {
            if (string.IsNullOrEmpty(PlayerPersistence.Instance.name.Value))
                nameEntry.SetActive(true);
        }
    }

    public class StoreAdsCircleView : MonoBehaviour
    {
    }
}

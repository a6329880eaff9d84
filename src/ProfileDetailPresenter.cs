/*
 * Shows an unlock notice with the given name. A null or empty name still becomes the text, but the
 * notice object is hidden.
 */
using UnityEngine.UI;

namespace Belvovia
{
    public class ProfileDetailPresenter : MonoBehaviourSingleton<ProfileDetailPresenter>
    {
        public Text unlockNotif;

        public void UnlockNotif(string name)
        {
            unlockNotif.text = name;
            unlockNotif.gameObject.SetActive(!string.IsNullOrEmpty(name));
        }
    }
}

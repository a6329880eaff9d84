/*
 * Opening shows the panel and then saves the value true under the key tutorial/decoration.
 */
using UnityEngine;

namespace Belvovia
{
    public class DecorationTutorialPresenter : MonoBehaviour
    {
        public GameObject panel;

        public void Open()
        {
            panel.SetActive(true);
            Persistence.SaveToString(true, "tutorial/decoration");
        }
    }
}

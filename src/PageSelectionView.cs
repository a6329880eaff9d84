/*
 * Holds dot images and indicator objects for a page selector, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    public class PageSelectionView : MonoBehaviour
    {
        public Image[] dots;
        public GameObject[] indicator;
    }
}

/*
 * Scene references for one talent row: hire button and hand, both upgrade buttons and the level
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia
{
    public class TalentItemView : MonoBehaviour
    {
        public GameObject handHire;
        public Button hireBtn_empty;
        public Button upgradePhysicalBtn;
        public Button upgradeCharismaBtn;
        public Text level;
    }
}

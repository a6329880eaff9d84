/*
 * Moving to a building only writes its number into FSM.Instance.buildingNumber; the ScrollRect
 * field is not used here.
 */
using UnityEngine.UI;

namespace Belvovia
{
    public class BuildingScrollSnap : MonoBehaviourSingleton<BuildingScrollSnap>
    {
        public ScrollRect rect;

        public void GotoBuilding(int building)
        {
            FSM.Instance.buildingNumber.Value = building;
        }
    }
}

using UnityEngine;

namespace Belvovia
{
    public class EvolveTutorialPresenter : MonoBehaviour
    {
        public GameObject panel;
        public int talentIndex;

        /// <summary>
        /// Opens the evolve lesson for talent index.
        /// </summary>
        public void startEvoTutorial(int index, bool second)
        {
            talentIndex = index;
            panel.SetActive(true);
            Debug.Log("Evolve lesson for talent " + index);
        }
    }
}

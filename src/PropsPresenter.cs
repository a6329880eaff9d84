using System;
using UnityEngine;

namespace Belvovia
{
    public class PropsPresenter : MonoBehaviourSingleton<PropsPresenter>
    {
        public GameObject[] decorations;

        /// <summary>
        /// Shows the decoration of that name; a name with no decoration shows nothing.
        /// </summary>
        public void DecorPopUp(string name, bool again)
        {
            GameObject decoration = Array.Find(decorations, d => d.name == name);
            if (decoration)
                decoration.SetActive(true);
        }
    }
}

// Stand-in for the Parse backend agent: only makes sure one agent object exists.
using UnityEngine;

namespace Belvovia
{
    public class ParseAgent : MonoBehaviour
    {
        static ParseAgent instance;

        // Creates the agent on a new GameObject "ParseAgent" unless a live one exists.
        public static void createInstanceIfNeed()
        {
            if (!instance) instance = FindObjectOfType<ParseAgent>();
            if (!instance) instance = new GameObject("ParseAgent").AddComponent<ParseAgent>();
        }
    }
}

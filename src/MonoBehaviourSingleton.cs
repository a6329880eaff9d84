using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// Instance is the one in the scene, else a new GameObject holding T.
    /// </summary>
    public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                    instance = FindObjectOfType<T>();
                if (!instance)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }
}

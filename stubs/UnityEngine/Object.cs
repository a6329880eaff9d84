// Stand-in for the Unity engine's base object (UnityEngine.Object): names, the destroyed check and scene lookup.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Host.components)
                if (c is T found && !c.destroyed && c.gameObject.activeInHierarchy) return found;
            return null;
        }

        // The stand-in runs one scene per start, so there is nothing to keep across loads.
        public static void DontDestroyOnLoad(Object target) { }
    }
}

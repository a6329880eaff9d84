// Stand-in for the Unity engine's scene object (UnityEngine.GameObject): components, activation and lookup by path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its components in a list that starts with its Transform, and registers itself and each
    /// added component with Host so that frames and lookups reach them. A change in
    /// activeInHierarchy calls Activate or Deactivate on this object's behaviours and on those of
    /// its children that are active themselves. Find matches a path by walking up the parents from
    /// the path's last name.
    /// </summary>
    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
            Host.components.Add(transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Host.components.Add(c);
            FillSerializedFields(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found) return found;
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(value);
        }

        internal void Propagate(bool on)
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour b)
                {
                    if (on) b.Activate();
                    else b.Deactivate();
                }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Propagate(on);
        }

        public static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var go in Host.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                var t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!rooted || t == null)) return go;
            }
            return null;
        }

        // Like Unity's serializer: null public fields of plain [Serializable] classes get a new instance.
        static void FillSerializedFields(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var t = f.FieldType;
                if (f.IsInitOnly || !t.IsClass || t.IsAbstract || t.IsArray || t == typeof(string)) continue;
#pragma warning disable SYSLIB0050
                if (!t.IsSerializable) continue;
#pragma warning restore SYSLIB0050
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) continue;
                if (t.GetConstructor(Type.EmptyTypes) == null || f.GetValue(c) != null) continue;
                f.SetValue(c, Activator.CreateInstance(t));
            }
        }
    }
}

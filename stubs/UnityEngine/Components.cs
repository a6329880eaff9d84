// Stand-in for the Unity engine's components (UnityEngine): Component, Behaviour, MonoBehaviour and Transform, with the script lifecycle calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject?.name;
            set { if (gameObject != null) gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject != null && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool IsLive => !destroyed && isEnabled && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (IsLive) Send("OnEnable");
        }

        internal void Deactivate()
        {
            if (awoken && isEnabled) Send("OnDisable");
        }

        // Calls a lifecycle method of any visibility, declared on the script's class or a base class.
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                var types = Array.ConvertAll(args, a => a.GetType());
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, flags, null, types, null);
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                // Rethrows to the caller; Unity instead logs an exception from a lifecycle method
                // and goes on.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform() { }

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity's Transform; world position
            // is just the sum of local positions.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position, and runs OnEnable/OnDisable when the move changes activeInHierarchy.
        public void SetParent(Transform newParent)
        {
            if (newParent == parentTransform) return;
            bool was = gameObject.activeInHierarchy;
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
        }
    }
}

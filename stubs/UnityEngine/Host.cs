// Stand-in for the Unity engine's player loop (UnityEngine): the host program's calls to start a scene, run frames and change focus.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();

        public static void NewScene()
        {
            foreach (var b in Behaviours())
                if (b.IsLive) b.Send("OnDisable");
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
        }

        // Start for every live script not yet started, then Update for every live one; scripts added meanwhile wait for the next frame.
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            var behaviours = Behaviours();
            foreach (var b in behaviours)
                if (b.IsLive && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (var b in behaviours)
                if (b.IsLive && b.started) b.Send("Update");
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var b in Behaviours())
                if (b.IsLive) b.Send("OnApplicationFocus", hasFocus);
        }

        static List<Behaviour> Behaviours()
        {
            var list = new List<Behaviour>();
            foreach (var c in components)
                if (c is Behaviour b) list.Add(b);
            return list;
        }
    }
}

// Stand-in for More Effective Coroutines (MEC): IEnumerator<float> coroutines stepped by Timing's own clock.
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Timing : MonoBehaviour
    {
        class Routine
        {
            public IEnumerator<float> coroutine;
            public string tag;
            public float wakeAt;
            public bool done;
        }

        static Timing instance;
        float localTime;
        readonly List<Routine> routines = new List<Routine>();

        // Made on first need; a destroyed one (new scene) is replaced, with a fresh clock and no coroutines.
        static Timing Instance => instance ? instance : (instance = new GameObject("Timing Controller").AddComponent<Timing>());

        // Timing's clock: the sum of Time.deltaTime over its frames.
        public static float LocalTime => Instance.localTime;

        public static float WaitForSeconds(float seconds) => LocalTime + seconds;

        public static void RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, null);

        // Runs the first step at once, each later one when the clock reaches the yielded value.
        public static void RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            var r = new Routine { coroutine = coroutine, tag = tag };
            Instance.routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            r.done = true; // so a step that throws is not run again
            if (r.coroutine.MoveNext())
            {
                r.done = false;
                r.wakeAt = r.coroutine.Current;
            }
        }

        void Update()
        {
            localTime += Time.deltaTime;
            // Over a copy: coroutines started meanwhile wait for the next frame.
            foreach (var r in routines.ToArray())
                if (!r.done && localTime >= r.wakeAt) Step(r);
            routines.RemoveAll(r => r.done);
        }
    }
}

// Stand-in for the Unity engine's services and assets (UnityEngine): logging, time, paths, JSON, resources, audio, animation, attributes and events.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.Out.WriteLine(format, args);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => Console.Out.WriteLine("Error: " + string.Format(format, args));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Settable and taken from BELVOVIA_DATA here; Unity's persistentDataPath is read-only and
        /// set per platform.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("BELVOVIA_DATA");
                    dataPath = string.IsNullOrEmpty(env)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".belvovia", "save")
                        : env;
                }
                return dataPath;
            }
            set => dataPath = value;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also serializes public properties; Unity's JsonUtility takes only public or
        /// [SerializeField] fields, so the output can differ.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Resources
    {
        // Text comes from Resources/<path>.* beside the game's assembly; missing art is a blank placeholder sprite.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite)) return new Sprite { name = path } as T;
            // Any type other than Sprite or TextAsset gives null here, even where Unity would load
            // it.
            if (typeof(T) != typeof(TextAsset)) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var matches = Directory.GetFiles(dir, file + ".*");
            Array.Sort(matches, StringComparer.Ordinal);
            foreach (var m in matches)
                if (Path.GetFileNameWithoutExtension(m) == file)
                    return new TextAsset(File.ReadAllText(m)) { name = path } as T;
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Only flags and logs; no sound plays, and isPlaying never returns to false, unlike
            // Unity's when the clip ends.
            isPlaying = true;
            Debug.Log("AudioSource " + gameObject?.name + ": play " + clip?.name);
        }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
            Debug.Log("Animator " + gameObject?.name + ": play " + stateName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

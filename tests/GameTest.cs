using System;
using System.IO;
using Belvovia;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test plays in a new scene, built as the example builds it, on a save folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "belvovia-tests", Guid.NewGuid().ToString("N"));
        protected GameScene scene;

        protected string SaveFolder { get { return Path.Combine(folder, "save"); } }
        protected string CloudFile { get { return Path.Combine(folder, "cloud", "SaveData"); } }
        protected PlayerPersistence Player { get { return PlayerPersistence.Instance; } }

        /// <summary>
        /// Builds the scene and runs its first frame, which runs the whole start.
        /// </summary>
        protected void Start()
        {
            scene = GameScene.Build(SaveFolder);
            Host.Frame(GameScene.FrameSeconds);
        }

        /// <summary>
        /// Writes a key of the current save (or, with folder "", of the save from before the
        /// version folders) before the game starts.
        /// </summary>
        protected void Saved(string key, object value, string folder = "Ver_0/")
        {
            Application.persistentDataPath = SaveFolder;
            ES2.Save(value, folder + key);
        }

        protected static void Click(string name)
        {
            Assert.True(GameScene.Click(name), "no active button " + name);
        }

        public void Dispose()
        {
            Host.NewScene();
            FasterButton.cheat = 1;
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}

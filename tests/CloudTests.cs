/*
 * Checks cloud sync against a JSON file at CloudFile. Nothing is uploaded until the download has
 * run, and a failed download keeps uploads shut. A cloud copy ahead of the device replaces it, and
 * ConflictResolver picks a side key by key. The Cloud helper writes the JSON the game reads as the
 * server copy, so it has to run before Start to take effect.
 */
using System.Collections.Generic;
using System.IO;
using Belvovia;
using Example;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CloudTests : GameTest
    {
        /// <summary>
        /// The directory is created first because File.WriteAllText does not create missing
        /// folders.
        /// </summary>
        void Cloud(Dictionary<string, object> data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CloudFile));
            File.WriteAllText(CloudFile, JsonConvert.SerializeObject(data));
        }

        [Fact]
        public void NothingIsUploadedBeforeTheDownloadThenGemsAndPausesUpload()
        {
            scene = GameScene.Build(SaveFolder);
            // The gem event is raised right after building, before any frame, and must not write
            // the cloud file yet.
            GlobalGameEvent.OnSendCloudGemStatusChanged();
            Assert.False(File.Exists(CloudFile));

            Host.Frame(0.05f);
            Assert.False(File.Exists(CloudFile));
            Player.AddGem(5, ItemTypes.STORE, "test");
            Assert.Contains("\"player/gem\":\"5\"", File.ReadAllText(CloudFile));

            Player.AddGem(2, ItemTypes.STORE, null);
            // The file is deleted after the second gain so that only the pause can write it again,
            // this time with the total 5 + 2 = 7.
            File.Delete(CloudFile);
            Host.Focus(false);
            Assert.Contains("\"player/gem\":\"7\"", File.ReadAllText(CloudFile));
        }

        [Fact]
        public void AFailedDownloadKeepsUploadsShut()
        {
            // A directory at CloudFile's path cannot be read as a file, so the download fails.
            // Even after a gem gain and a pause, the flag must stay false and nothing may be
            // written inside the directory.
            Directory.CreateDirectory(CloudFile);
            Start();
            Player.AddGem(5, ItemTypes.STORE, "test");
            Host.Focus(false);
            Assert.False(MonoBehaviourSingleton<PersistenceManager>.Instance.isCloudDataDownloaded);
            Assert.Empty(Directory.GetFileSystemEntries(CloudFile));
        }

        [Fact]
        public void ACloudSaveAheadOfTheDeviceReplacesItAndOneBehindDoesNot()
        {
            Saved("player/coin", "10");
            Saved("player/revenue", "10");
            Saved("player/totalexp", "10");
            // The device holds 10 for coin, revenue and totalexp, and the cloud copy holds 900 for
            // coin and revenue, which is expected to win. The second cloud copy, at 5, must leave
            // the 900 in place.
            Cloud(new Dictionary<string, object> { { "Ver_", 0 }, { "player/coin", "900" }, { "player/revenue", "900" }, { "player/totalgem", "9" } });
            Start();
            Assert.Equal(900, Player.coin.Value);

            Cloud(new Dictionary<string, object> { { "Ver_", 0 }, { "player/coin", "5" }, { "player/revenue", "5" } });
            Start();
            Assert.Equal(900, Player.coin.Value);
        }

        [Theory]
        [InlineData(new double[] { 1, 2, 3 }, new double[] { 2, 2, 4 }, SaveLocation.Server)]
        [InlineData(new double[] { 5, 0 }, new double[] { 0, 5 }, SaveLocation.Device)]
        [InlineData(new double[] { 5, 7, 6 }, new double[] { 6, 1, 5 }, SaveLocation.Device)]
        [InlineData(new double[] { 0 }, new double[] { 0 }, SaveLocation.Device)]
        public void TheSideWithMoreGreaterValuesWinsAndATieStaysOnTheDevice(double[] device, double[] server, SaveLocation winner)
        {
            // Each key is won by whichever side holds the larger value. Device {1,2,3} against
            // server {2,2,4} gives the server two keys and the device none, so Server wins. Device
            // {5,7,6} against server {6,1,5} gives the device two keys to one, so Device wins.
            // Equal counts, as in {5,0} against {0,5} or all values equal, stay with Device.
            var models = new List<ConflictComparerModel>();
            for (int i = 0; i < device.Length; i++)
                models.Add(new ConflictComparerModel(server[i], device[i], "key" + i));
            // Resolve returns an int, so the expected enum is cast before comparing.
            Assert.Equal((int)winner, ConflictResolver.Resolve(models));
        }
    }
}

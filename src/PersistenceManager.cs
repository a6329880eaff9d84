/*
 * Stores player data through ES2 under keys prefixed by a version folder, and keeps userData as an
 * in-memory copy of every entry saved, loaded or found on the device at Start. That dictionary is
 * serialized with Newtonsoft.Json and uploaded to GameServiceManager as SaveData when a subscribed
 * game event fires, on pause and on a timer. This happens only while a cloud download has
 * succeeded. SaveDataWinner compares six player totals between the downloaded copy and the device
 * through ConflictResolver. ResolveSaveData overwrites device entries with the downloaded ones
 * when the server wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

namespace Belvovia
{
    public class PersistenceManager : MonoBehaviourSingleton<PersistenceManager>
    {
        /// <summary>
        /// Keyed by identifier without the version folder; this dictionary is what gets uploaded.
        /// </summary>
        public Dictionary<string, object> userData = new Dictionary<string, object>();

        float timerCount = 0;
        /// <summary>
        /// Seconds between automatic uploads. Update counts Time.deltaTime, which is scaled, so the
        /// timer stalls while the time scale is zero.
        /// </summary>
        float timerLimit = 300;

        void OnEnable() {
            GlobalGameEvent.onSendCloudBuyStoreE += OnSendCloudData;
            GlobalGameEvent.onSendCloudUnlockBoosterE += OnSendCloudData;
            GlobalGameEvent.onSendCloudExchangeTrophyE += OnSendCloudData;
            GlobalGameEvent.onSendCloudProminenceE += OnSendCloudData;
            GlobalGameEvent.onSendCloudLevelUpE += OnSendCloudData;
            GlobalGameEvent.onSendCloudMakeMovieE += OnSendCloudData;
            GlobalGameEvent.onSendCloudNextSeasonTvShowE += OnSendCloudData;
            GlobalGameEvent.onSendCloudTutorialEndE += OnSendCloudData;
            GlobalGameEvent.onSendCloudGemsStatusChangedE += OnSendCloudData;
            GlobalGameEvent.onSendCloudStarStatusChangedE += OnSendCloudData;
            GlobalGameEvent.onSendCloudEvolveStartE += OnSendCloudData;
            TimeManager.PauseEvent += OnSendCloudDataOnPause;
        }

        void OnDisable() {
            GlobalGameEvent.onSendCloudBuyStoreE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudUnlockBoosterE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudExchangeTrophyE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudProminenceE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudLevelUpE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudMakeMovieE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudNextSeasonTvShowE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudTutorialEndE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudGemsStatusChangedE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudStarStatusChangedE -= OnSendCloudData;
            GlobalGameEvent.onSendCloudEvolveStartE -= OnSendCloudData;
            TimeManager.PauseEvent -= OnSendCloudDataOnPause;
        }
        void Update() {
            timerCount += Time.deltaTime;
            if (timerCount >= timerLimit) {
                timerCount = 0;
                OnSendCloudData();
                Debug.Log("<color=blue>SEND CLOUD DATA AFTER SEVERAL MINUTE</color>");
            }
        }

        void OnSendCloudDataOnPause() {
            OnSendCloudData();
            Debug.Log("<color=blue>SEND CLOUD DATA WHEN PAUSE</color>");
        }

        void OnSendCloudData() {
            Debug.Log("Trying to send cloud data...");
            // Every trigger (event, pause or timer) is dropped while isCloudDataDownloaded is
            // false, that is, before a successful DownloadUserData or after a failed one.
            if (IsAllowedToUpload) {
                UploadUserData(null);
                Debug.Log("<color=blue>UPLOAD SAVE DATA </color>");
            }
        }

        bool IsAllowedToUpload {
            get { return isCloudDataDownloaded; }
        }

        void Awake() {
            // Keeps the manager and its userData copy alive across scene loads.
            DontDestroyOnLoad(this);
        }

        void Start() {
            // userData is reset and refilled from every entry already on the device, so it holds
            // the full save before any upload.
            userData = new Dictionary<string, object>();
            listKeys = new List<string>();
            InitializeUserData();
        }

        void InitializeUserData() {
            var persistencePath = Path.Combine(Application.persistentDataPath, VersionString + "/");
            GetFolderAndFiles(persistencePath, string.Empty);
        }

        /// <summary>
        /// Walks the folder tree under the version root with a relative path, so a file revenue in
        /// folder player becomes the key player/revenue. Keys already in userData are not loaded
        /// again.
        /// </summary>
        void GetFolderAndFiles(string persistencePath, string path) {
            string[] files = ES2.GetFiles(persistencePath + path);
            foreach (string file in files) {
                string subEntryFile = path + file;
                if (!userData.ContainsKey(subEntryFile)) {
                    LoadPlayerDataAsObject(subEntryFile);
                }
            }

            var folders = ES2.GetFolders(persistencePath + path);
            foreach (var folder in folders) {
                var subEntryFolder = path + folder + "/";
                GetFolderAndFiles(persistencePath, subEntryFolder);
            }
        }

        private const string VER_APPEND = "Ver_";

        string VersionString {
            // Always Ver_0, the folder that all current saves use.
            get { return VER_APPEND + 0.ToString(); }
        }

        /// <summary>
        /// Path.Combine joins with the platform separator, so Ver_0 and player/revenue give
        /// Ver_0/player/revenue where that separator is '/'. An empty version leaves the identifier
        /// as is.
        /// </summary>
        string GetKey(string identifier, string version) {
            if (!string.IsNullOrEmpty(version)) {
                return Path.Combine(version, identifier);
            } else {
                return identifier;
            }
        }

        public bool isCloudDataDownloaded = false;
        public string downloadedDataJson;
        Dictionary<string, object> downloadedData;
        List<string> listKeys;

        bool allowedUpload = false;

        public void AllowedUploadCheck() {
            if (SaveDataWinner == SaveLocation.Device) { allowedUpload = true; }
            else { allowedUpload = false; }
        }

        #region public launcher function

        public void SavePlayerData<T>(T param, string identifier) {
            Save(param, identifier, VersionString);
        }

        public T LoadPlayerData<T>(string identifier) {
            return Load<T>(identifier, VersionString);
        }

        public object LoadPlayerDataAsObject(string identifier) {
            return LoadObject(identifier, VersionString);
        }

        public void DeletePlayerData(string identifier) {
            Delete(identifier, VersionString);
        }

        public bool PlayerDataExists(string identifier) {
            return Exists(identifier, VersionString);
        }
        #endregion

        #region local Function

        /// <summary>
        /// Writes under the versioned key but records the value in userData under the bare
        /// identifier.
        /// </summary>
        void Save<T>(T param, string identifier, string version) {
            string key = GetKey(identifier, version);
            ES2.Save(param, key);
            AddUserData(param, identifier);
        }

        T Load<T>(string identifier, string version) {
            string key = GetKey(identifier, version);
            T result = ES2.Load<T>(key);
            AddUserData(result, identifier);
            return result;
        }

        object LoadObject(string identifier, string version) {
            string key = GetKey(identifier, version);
            object result = ES2.LoadObject(key);
            AddUserData(result, identifier);
            return result;
        }

        void Delete(string identifier, string version) {
            string key = GetKey(identifier, version);
            ES2.Delete(key);
            DeleteUserData(identifier);
        }

        bool Exists(string identifier, string version) {
            string key = GetKey(identifier, version);
            return ES2.Exists(key);
        }

        /// <summary>
        /// Inserts or overwrites, so repeated saves of one identifier keep a single entry.
        /// </summary>
        void AddUserData<T>(T param, string identifier) {
            if (userData.ContainsKey(identifier)) {
                userData[identifier] = param;
            } else {
                userData.Add(identifier, param);
            }
        }

        void DeleteUserData(string identifier) {
            if (userData.ContainsKey(identifier)) {
                userData.Remove(identifier);
            }
        }

        #endregion

        public void UploadUserData(Action callback) {
            // Adds a Ver_ entry of 0 so the uploaded data carries its version;
            // PersistDownloadedData reads it back to pick the folder.
            AddUserData(0, VER_APPEND);
            string data = JsonConvert.SerializeObject(userData);
            Debug.LogFormat("<color=cyan>Uploading userData, data :</color>\n{0}", data);
            // The callback runs whether or not the upload succeeded.
            GameServiceManager.Instance.UploadUserData(data, "SaveData", (isSuccess) => {
                Debug.LogFormat("<color=cyan>Uploading userData, complete. success : {0}</color>", isSuccess);
                if (callback != null) { callback(); }
            });
        }

        public void DownloadUserData(Action<string, Exception> callback) {
            GameServiceManager.Instance.DownloadUserData("SaveData", (userDataJson, error) => {
                // A successful download sets isCloudDataDownloaded even when the JSON is empty,
                // which enables uploads, while downloadedData is parsed only from non-empty text.
                // A failure clears the flag. The callback gets the JSON and error either way.
                if (error == null) {
                    Debug.LogFormat("<color=cyan>Download userData success, data : </color>\n{0}", userDataJson);
                    downloadedDataJson = userDataJson;
                    if (!string.IsNullOrEmpty(downloadedDataJson)) {
                        downloadedData = JsonConvert.DeserializeObject<Dictionary<string, object>>(downloadedDataJson);
                    }
                    isCloudDataDownloaded = true;
                } else {
                    Debug.LogErrorFormat("Download data fail : {0}", error.Message);
                    isCloudDataDownloaded = false;
                }
                if (callback != null) { callback(userDataJson, error); }
            });
        }

        public void PrintDownloadedData() {
            Debug.Log("DownloadedDataJson : \n" + downloadedDataJson);
            StringBuilder sb = new StringBuilder("DownloadedDataDict : \n");
            foreach (var item in downloadedData) {
                sb.Append(string.Format("<color=magenta>{0}\t</color> | {1}\n", item.Key, item.Value));
            }
            Debug.Log(sb.ToString());
        }

        public SaveLocation SaveDataWinner {
            get {
                // With no downloaded JSON the result stays -1 and is cast to SaveLocation as is.
                int conflictResult = -1;
                if (string.IsNullOrEmpty(downloadedDataJson)) {
                    Debug.Log("Downloaded data json is empty. Device should win.");
                } else {
                    // A key missing on either side counts as 0, and device values are read as
                    // strings and converted to double. So server revenue 500 with no device
                    // revenue logs sr:500|dv:0.
                    List<string> conflictComposition = new List<string>(){
                "player/revenue",
                "player/totalexp",
                "player/totalgem",
                "player/totalgolden",
                "player/trophycount",
                "player/playTime"};

                    List<ConflictComparerModel> models = new List<ConflictComparerModel>();
                    for (int i = 0; i < conflictComposition.Count; i++) {
                        string key = conflictComposition[i];
                        double serValue = downloadedData.ContainsKey(key) ? downloadedData[key].ObjectConversion<double>() : 0;
                        double devValue = PlayerDataExists(key) ? LoadPlayerData<string>(key).ObjectConversion<double>() : 0;
                        Debug.LogFormat("{0}|sr:{1}|dv:{2}", key, serValue, devValue);
                        models.Add(new ConflictComparerModel(serValue, devValue, key));
                    }
                    conflictResult = ConflictResolver.Resolve(models);
                }
                Debug.LogFormat("Conflict result : {0} (winner: {1})", conflictResult, (SaveLocation)conflictResult);
                return (SaveLocation)conflictResult;
            }
        }

        public void ResolveSaveData() {
            // Device data is replaced only when the server copy wins.
            if (SaveDataWinner == SaveLocation.Server) {
                PersistDownloadedData();
            }
        }

        public void PersistDownloadedData() {
            if (string.IsNullOrEmpty(downloadedDataJson)) {
                Debug.LogWarning("Downloaded data is null / empty.");
                return;
            }

            Debug.Log("<color=cyan>WARNING: DELETING EXISTING DEVICE DATA</color>");
            // Keys are copied first because Delete removes them from userData, and changing a
            // dictionary while enumerating it throws. Only keys in userData are deleted.
            var entryKeyList = new List<string>(userData.Keys);
            for (int i = 0; i < entryKeyList.Count; i++) {
                var key = entryKeyList[i];
                if (Exists(key, VersionString)) {
                    Delete(key, VersionString);
                }
            }

            // The folder comes from the downloaded Ver_ entry, so 0 gives Ver_0. Every downloaded
            // entry, that one included, is saved there and added back to userData.
            var version = VER_APPEND + downloadedData[VER_APPEND].ToString();
            Debug.Log("<color=cyan>WARNING : WRITING DOWNLOADED DATA TO DEVICE. ver : " + version + "</color>");
            foreach (var entry in downloadedData) {
                Save(entry.Value, entry.Key, version);
            }
        }
    }
}

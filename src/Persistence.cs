/*
 * Static front for player data: every method forwards to the PersistenceManager singleton, fetched
 * on each call, so callers need no reference to it. The string and JSON variants convert values
 * around the manager's untyped storage.
 */
using System;
using UnityEngine;

namespace Belvovia
{
	public class Persistence : MonoBehaviourSingleton<Persistence>
	{
        static PersistenceManager mgr {
            get {
                return MonoBehaviourSingleton<PersistenceManager>.Instance;
            }
        }

        public static void Save<T>(T param, string identifier) {
            mgr.SavePlayerData<T>(param, identifier);
        }

        /// <summary>
        /// Stores only the value's ToString text, so reading it back needs LoadFromString or a
        /// conversion.
        /// </summary>
        public static void SaveToString<T>(T param, string identifier) {
            mgr.SavePlayerData<string>(param.ToString(), identifier);
        }

        public static void SaveToJson<T>(T param, string identifier) {
            mgr.SavePlayerData<string>(JsonUtility.ToJson(param), identifier);
        }

        public static T Load<T>(string identifier) {
            return mgr.LoadPlayerData<T>(identifier);
        }

        /// <summary>
        /// Reads the stored value as a string first, then parses it with JsonUtility, matching what
        /// SaveToJson writes.
        /// </summary>
        public static T LoadFromJson<T>(string identifier) {
            return JsonUtility.FromJson<T>(LoadFromString<string>(identifier));
        }

        public static T LoadFromString<T>(string identifier) {
            return mgr.LoadPlayerDataAsObject(identifier).ObjectConversion<T>();
        }

        public static object LoadObject(string identifier) {
            return mgr.LoadPlayerDataAsObject(identifier);
        }

        public static void Delete(string identifier) {
            mgr.DeletePlayerData(identifier);
        }

        public static bool Exists(string identifier) {
            return mgr.PlayerDataExists(identifier);
        }

        public static void DownloadCloudSave(Action<string, Exception> callback) {
            mgr.DownloadUserData(callback);
        }

        public static void CheckAllowedUpload() {
            mgr.AllowedUploadCheck();
        }
    }
}

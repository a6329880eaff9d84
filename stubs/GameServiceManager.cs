// Stand-in for the platform cloud-save service: the "cloud" is a local folder, CloudFolder.
using System;
using System.IO;

namespace Belvovia
{
    public class GameServiceManager
    {
        public static readonly GameServiceManager Instance = new GameServiceManager();

        static string cloudFolder;

        // When not set: environment variable BELVOVIA_CLOUD, else "cloud" beside Application.persistentDataPath.
        public static string CloudFolder
        {
            get
            {
                if (cloudFolder != null) return cloudFolder;
                var env = Environment.GetEnvironmentVariable("BELVOVIA_CLOUD");
                if (!string.IsNullOrEmpty(env)) return env;
                var save = UnityEngine.Application.persistentDataPath.TrimEnd('/', '\\');
                return Path.Combine(Path.GetDirectoryName(save) ?? save, "cloud");
            }
            set => cloudFolder = value;
        }

        // Writes data to CloudFolder/name; calls back false if that fails.
        public void UploadUserData(string data, string name, Action<bool> callback)
        {
            bool ok = true;
            try
            {
                Directory.CreateDirectory(CloudFolder);
                File.WriteAllText(Path.Combine(CloudFolder, name), data);
            }
            catch (Exception) { ok = false; }
            callback?.Invoke(ok);
        }

        // Calls back ("", null) when there is no file, (text, null) when read, (null, error) when reading fails.
        public void DownloadUserData(string name, Action<string, Exception> callback)
        {
            string text = null;
            Exception error = null;
            try
            {
                var path = Path.Combine(CloudFolder, name);
                text = Path.Exists(path) ? File.ReadAllText(path) : "";
            }
            catch (Exception e) { error = e; }
            callback?.Invoke(text, error);
        }
    }
}

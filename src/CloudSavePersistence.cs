using System;

namespace Belvovia
{
    /// <summary>
    /// First in the InitAwake chain: downloads the cloud save, keeps the winning side and opens
    /// the upload gate before the rest of the game loads.
    /// </summary>
    public class CloudSavePersistence : MonoBehaviourSingleton<CloudSavePersistence>, InitializerAwake
    {
        public void InitAwake(Action callback)
        {
            Persistence.DownloadCloudSave((json, error) =>
            {
                MonoBehaviourSingleton<PersistenceManager>.Instance.ResolveSaveData();
                Persistence.CheckAllowedUpload();
                if (callback != null) callback();
            });
        }
    }
}

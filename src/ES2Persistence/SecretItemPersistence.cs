/*
 * Works out which secret items are saved. For each row of Database.SecretItems it checks whether
 * Persistence holds the key SecretItem/ followed by that row's G2U_ID. The list is rebuilt on
 * every read, in database order, and nothing here writes those keys.
 */
using System.Collections.Generic;

namespace Belvovia.ES2Persistence
{
    public class SecretItemPersistence : MonoBehaviourSingleton<SecretItemPersistence>
    {
        private const string secretItemKey = "SecretItem/";

        /// <summary>
        /// The ids of the secret items saved so far.
        /// </summary>
        public List<string> SecretItemSave
        {
            get
            {
                var saved = new List<string>();
                foreach (SecretMovieModel item in Database.SecretItems)
                {
                    if (Persistence.Exists(secretItemKey + item.G2U_ID))
                        saved.Add(item.G2U_ID);
                }
                return saved;
            }
        }
    }
}

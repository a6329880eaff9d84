/*
 * Unity component that tracks which genres are opened. Initialize stores the first three genre IDs
 * under "genre/" keys, then rebuilds the opened list from every database genre whose key exists,
 * and runs the optional callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Belvovia
{
	public class GenrePersistence : MonoBehaviour, InitializerAwake{
		private static GenrePersistence instance;

		private PlayerPersistence playerPersistence{ get { return PlayerPersistence.Instance;}}
		public List<GenreModel> savedOpenedGenre;
		private string genreKey = "genre"+"/";

        public static List<GenreModel> SavedOpenedGenre { get { return Instance.savedOpenedGenre; } }

        public void InitAwake(Action callback){
            this.Initialize (callback);
		}
		public void Initialize(Action callback = null)
		{
            this.savedOpenedGenre = new List<GenreModel>();
            // Needs at least three genres in Database.Genre, or indexing throws.
            for (int i = 0; i < 3; i++)
            {
                Persistence.SaveToString<string>(Database.Genre[i].G2U_ID, genreKey + Database.Genre[i].G2U_ID);
            }

            for (int i = 0; i< Database.Genre.Count; i++){
				if (Persistence.Exists(genreKey + Database.Genre[i].G2U_ID))
					savedOpenedGenre.Add(Database.Genre[i]);
			}

            if(callback != null) callback();
        }
		public static GenrePersistence Instance{
			get{
				// Looked up lazily in the scene; stays null if none exists.
				if(!instance)
					instance = FindObjectOfType<GenrePersistence>();
				return instance;
			}
		}
	}
}

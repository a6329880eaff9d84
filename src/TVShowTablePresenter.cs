/*
 * Builds one TVShow per Database.TVShow model during awake-phase initialization and then calls the
 * callback. Each TVShow credits offline income as its base yield per second times its perk
 * multiplier times the seconds since the saved last login. The multiplier is 1 until LoadPerk sets
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belvovia
{
    public class TVShowTablePresenter : MonoBehaviourSingleton<TVShowTablePresenter>, InitializerAwake
    {
        public List<TVShow> shows = new List<TVShow>();

        public void InitAwake(Action callback)
        {
            // Replaced, not cleared, so a repeated call rebuilds the list from scratch.
            shows = new List<TVShow>();
            foreach (TVShowModel model in Database.TVShow)
                shows.Add(new TVShow(model));
            if (callback != null) callback();
        }
    }

    public class TVShow
    {
        private const string lastLoginKey = "player/lastlogin";
        public TVShowModel model;
        public double multiplier = 1;

        public TVShow(TVShowModel model)
        {
            this.model = model;
        }

        public void LoadPerk()
        {
            multiplier = Utility.PerkMultiplier(model.G2U_ID);
        }

        /// <summary>
        /// Adds what the show yielded since the last login; nothing when no login is saved.
        /// </summary>
        public void CalculateOfflineCoin(DateTime now)
        {
            if (!Persistence.Exists(lastLoginKey))
                return;
            double seconds = (now - PlayerPersistence.Instance.LoadLastLogin()).TotalSeconds;
            // Example: a yield of 2 per second, a multiplier of 1.5 and 3600 s add 10800.
            PlayerPersistence.Instance.offlineIncome.Value += model.baseYieldPerSec * multiplier * seconds;
            Debug.LogFormat("{0}: offline income for {1:0.#} s", model.G2U_ID, seconds);
        }
    }
}

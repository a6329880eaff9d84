/*
 * Keeps Time.timeScale in step with pausing: Pause raises PauseEvent and zeroes the scale, while
 * unPause and every unpaused frame apply FasterButton.cheat. Unpaused real seconds pile up until
 * SavePlayTime adds them to the saved total. A server time fetched at Awake anchors
 * CurrentTimePlusInGame, whose serverTime.Value throws until a fetch has succeeded.
 */
using System;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// Game time: paused or running at the FasterButton speed, the seconds played, and the
    /// server clock.
    /// </summary>
    public class TimeManager : MonoBehaviourSingleton<TimeManager>
    {
        public delegate void OnPauseHandler();
        public static event OnPauseHandler PauseEvent;

        private const string playTimeKey = "player/playTime";

        bool paused;
        double unsavedPlayTime;
        DateTime? serverTime;
        float serverTimeAt;

        public static void Pause()
        {
            if (PauseEvent != null) PauseEvent();
            Instance.paused = true;
            Time.timeScale = 0;
        }

        public static void unPause()
        {
            Instance.paused = false;
            Time.timeScale = (float)FasterButton.cheat;
        }

        void Awake()
        {
            getServerTime((success, time) => { });
        }

        void Update()
        {
            if (!paused)
            {
                Time.timeScale = (float)FasterButton.cheat;
                // Unscaled, so play time counts real seconds whatever the game speed.
                unsavedPlayTime += Time.unscaledDeltaTime;
            }
        }

        public void SavePlayTime()
        {
            double playTime = Persistence.Exists(playTimeKey) ? Persistence.LoadFromString<double>(playTimeKey) : 0;
            // Example: 100 saved and 20.5 unsaved store 120.5; the reset keeps a second call from
            // counting the 20.5 again.
            Persistence.SaveToString(playTime + unsavedPlayTime, playTimeKey);
            unsavedPlayTime = 0;
        }

        public void getServerTime(Action<bool, DateTime?> callback)
        {
            TimeServer.GetServerTime((success, time) =>
            {
                if (success)
                {
                    serverTime = time;
                    serverTimeAt = Time.time;
                }
                callback(success, time);
            });
        }

        /// <summary>
        /// The last server time plus the game seconds since it answered.
        /// </summary>
        public DateTime CurrentTimePlusInGame()
        {
            // Time.time is scaled, so this clock runs faster at higher speed and stops while
            // paused. Example: an answer at Time.time 50, read at 80, adds 30 s.
            return serverTime.Value.AddSeconds(Time.time - serverTimeAt);
        }
    }
}

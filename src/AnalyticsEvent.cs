using DG.Tweening;
using UnityEngine;
using Parse;

namespace Belvovia
{
    /// <summary>
    /// Game code calls the On... methods and analytics listeners subscribe to the matching events.
    /// The events are static, so a listener stays subscribed, and reachable, until it removes
    /// itself.
    /// </summary>
    public class AnalyticsEvent
    {
        public delegate void OnSendDesignTutorialHandler(TutorialEvent id, bool finish);
        public delegate void OnSendDesignButtonhandler(ButtonEvent id);
        public delegate void OnStartGameDesignHandler(long timeSecond);
        public delegate void OnFinishLoadingHandler(long timeSecond);
        public delegate void OnWatchRewardedVideoHandler(AdsType source, bool finish);
        /// <summary>
        /// The spend flag carries the direction of the change. The value is passed on as given, so
        /// its sign is not adjusted here.
        /// </summary>
        public delegate void OnCurrencyChangeHandler(CostType type, bool spend, double value);
        public delegate void OnUiButtonOrderChangedHandler(UITrack uitrack);
        public delegate void OnUpdateDirectorLevelHandler(int level);
        public delegate void OnSendUserProgressionHandler();
        public delegate void OnSendPotatoProgressHandler(string potato, string movieType);
        public delegate void OnUnlockTVShowHandler(string name, bool unlock, int level);
        public delegate void OnGetBoosterHandler(string rarity, string chara);
        public delegate void OnProminenceHandler(int currentLevel);

        public static event OnSendDesignTutorialHandler onSendDesignTutorialE;
        public static void OnSendDesignTutorial(TutorialEvent id, bool finish)
        {
            // The null check makes raising with no listeners a no-op instead of a
            // NullReferenceException. Every raiser below follows the same pattern.
            if (onSendDesignTutorialE != null) onSendDesignTutorialE(id,finish);
        }

        public static event OnSendDesignButtonhandler onSendDesignButtonE;
        public static void OnSendDesignButton(ButtonEvent id)
        {
            if (onSendDesignButtonE != null) onSendDesignButtonE(id);
        }

        public static event OnStartGameDesignHandler onStartGameDesignE;
        public static void OnStartGameDesign(long time)
        {
            if (onStartGameDesignE != null) onStartGameDesignE(time);
        }

        public static event OnFinishLoadingHandler onFinishLoadingE;
        public static void OnFinishLoading(long time)
        {
            if (onFinishLoadingE != null) onFinishLoadingE(time);
        }

        public static event OnWatchRewardedVideoHandler onWatchRewardedVideoE;
        public static void OnWatchRewardedVideo(AdsType source, bool finish) 
        {
            if (onWatchRewardedVideoE != null) onWatchRewardedVideoE(source, finish);
        }

        public static event OnCurrencyChangeHandler onCurrencyChangeE;
        public static void OnCurrencyChange(CostType type, bool spend, double value) 
        {
            if (onCurrencyChangeE != null) onCurrencyChangeE(type, spend, value);
        }

        public static event OnUiButtonOrderChangedHandler onUIButtonOrderChangedE;
        public static void OnUIButtonOrderChanged(UITrack uiTrack)
        {
            if (onUIButtonOrderChangedE != null) onUIButtonOrderChangedE(uiTrack);
        }

        public static event OnUpdateDirectorLevelHandler onUpdateDirectorLevelE;
        public static void OnUpdateDirectoreLevel(int level)
        {
            if (onUpdateDirectorLevelE != null) onUpdateDirectorLevelE(level);
        }

        public static event OnSendUserProgressionHandler onSendUserProgressionE;
        public static void OnSendUserProgression()
        {
            // Carries no data, so listeners must read the progression state themselves.
            if (onSendUserProgressionE != null) onSendUserProgressionE();

        }

        public static event OnSendPotatoProgressHandler onSendPotatoProgressE;
        public static void OnSendPotatoProgress(string potato, string movieType)
        {
            if (onSendPotatoProgressE != null) onSendPotatoProgressE(potato, movieType);
        }

        public static event OnUnlockTVShowHandler onUnlockTVShowE;
        public static void OnUnlockTVShow(string name, bool unlock, int level)
        {
            if (onUnlockTVShowE != null) onUnlockTVShowE(name, unlock, level);
        }

        public static event OnGetBoosterHandler onGetBoosterE;
        public static void OnGetBooster(string rarity, string chara)
        {

            // Both strings go through unchecked, so null or empty values reach listeners
            // unchanged.
            if (onGetBoosterE != null) onGetBoosterE(rarity, chara);


        }

        ///<summary>
        /// On get new level Prominence
        ///</summary>
        public static event OnProminenceHandler onProminenceE;
        public static void OnProminence(int currentLevel)
        {
            if (onProminenceE != null) onProminenceE(currentLevel);
        }
    }
}

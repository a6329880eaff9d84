/*
 * Collects every analytics hook in one static place. Each handler type pairs with a static event
 * and usually with a raiser that forwards its arguments unchanged. Raising calls the listeners one
 * after another on the caller's thread. If one listener throws, the exception reaches whoever
 * called the raiser and the listeners after it are skipped. Nothing here stores, filters or
 * converts the data, so each listener decides what the values mean.
 */
using DG.Tweening;
using UnityEngine;

namespace Belvovia
{
    /// <summary>
    /// Game code calls the On... methods and analytics listeners subscribe to the matching events.
    /// The events are static, so a listener stays subscribed, and reachable, until it removes
    /// itself.
    /// </summary>
    public class GlobalGameEvent
    {
        /// <summary>
        /// Carries a ProgressionEvent id together with a finish flag. OnProgressionTrigger uses the
        /// same id type without the flag.
        /// </summary>
        public delegate void OnSendDesignTutorialHandler(ProgressionEvent id, bool finish);
        public delegate void OnSendDesignButtonhandler(ButtonEvent id);
        /// <summary>
        /// The parameter names say seconds, but nothing here converts or checks the value; it
        /// arrives exactly as the caller passed it.
        /// </summary>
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
        /// <summary>
        /// Name, unlock flag and level reach listeners in that order.
        /// </summary>
        public delegate void OnUnlockTVShowHandler(string name, bool unlock, int level);
        public delegate void OnGetBoosterHandler(string rarity, string chara);
        public delegate void OnProminenceHandler(int currentLevel);
        public delegate void OnSendCloudDataHandler();
        public delegate void OnCompensationHandler(CompensationEvent type, string id, double value);
        public delegate void OnProgressionTriggerHandler(ProgressionEvent id);

        public static event OnSendDesignTutorialHandler onSendDesignTutorialE;
        public static void OnSendDesignTutorial(ProgressionEvent id, bool finish)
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
        /// <summary>
        /// The source and finish flag are passed on without any check.
        /// </summary>
        public static void OnWatchRewardedVideo(AdsType source, bool finish) 
        {
            if (onWatchRewardedVideoE != null) onWatchRewardedVideoE(source, finish);
        }

        public static event OnCurrencyChangeHandler onCurrencyChangeE;
        public static void OnCurrencyChange(CostType type, bool spend, double value) 
        {
            if (onCurrencyChangeE != null) onCurrencyChangeE(type, spend, value);
        }

        /// <summary>
        /// The event is spelled onUIButtonOrderChangedE, while its handler type is
        /// OnUiButtonOrderChangedHandler; subscribers must use the event name exactly as written.
        /// </summary>
        public static event OnUiButtonOrderChangedHandler onUIButtonOrderChangedE;
        public static void OnUIButtonOrderChanged(UITrack uiTrack)
        {
            if (onUIButtonOrderChangedE != null) onUIButtonOrderChangedE(uiTrack);
        }

        public static event OnUpdateDirectorLevelHandler onUpdateDirectorLevelE;
        /// <summary>
        /// The raiser is spelled OnUpdateDirectoreLevel, yet it raises onUpdateDirectorLevelE.
        /// </summary>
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
            // Both strings pass through untouched.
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

        /// <summary>
        /// Cloud save triggers: each one asks PersistenceManager to upload the save.
        /// </summary>
        public static event OnSendCloudDataHandler onSendCloudBuyStoreE;
        /// <summary>
        /// Outside code can subscribe to these eight events, but C# lets only the declaring class
        /// invoke a field-like event, so raising them takes code inside GlobalGameEvent.
        /// </summary>
        public static event OnSendCloudDataHandler onSendCloudUnlockBoosterE;
        public static event OnSendCloudDataHandler onSendCloudExchangeTrophyE;
        public static event OnSendCloudDataHandler onSendCloudProminenceE;
        public static event OnSendCloudDataHandler onSendCloudMakeMovieE;
        public static event OnSendCloudDataHandler onSendCloudNextSeasonTvShowE;
        public static event OnSendCloudDataHandler onSendCloudTutorialEndE;
        public static event OnSendCloudDataHandler onSendCloudEvolveStartE;

        /// <summary>
        /// The event name says Gems while its raiser says Gem.
        /// </summary>
        public static event OnSendCloudDataHandler onSendCloudGemsStatusChangedE;
        public static void OnSendCloudGemStatusChanged()
        {
            if (onSendCloudGemsStatusChangedE != null) onSendCloudGemsStatusChangedE();
        }

        public static event OnSendCloudDataHandler onSendCloudStarStatusChangedE;
        public static void OnSendCloudStarStatusChanged()
        {
            if (onSendCloudStarStatusChangedE != null) onSendCloudStarStatusChangedE();
        }

        public static event OnSendCloudDataHandler onSendCloudLevelUpE;
        public static void OnSendCloudLevelUp()
        {
            if (onSendCloudLevelUpE != null) onSendCloudLevelUpE();
        }

        public static event OnCompensationHandler onCompensationE;
        /// <summary>
        /// Type, id and value are forwarded as given.
        /// </summary>
        public static void OnCompensation(CompensationEvent type, string id, double value)
        {
            if (onCompensationE != null) onCompensationE(type, id, value);
        }

        public static event OnProgressionTriggerHandler onProgressionTriggerE;
        /// <summary>
        /// Uses the same ProgressionEvent type as the tutorial event, without a finish flag.
        /// </summary>
        public static void OnProgressionTrigger(ProgressionEvent id)
        {
            if (onProgressionTriggerE != null) onProgressionTriggerE(id);
        }
    }
}

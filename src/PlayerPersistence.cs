/*
 * Holds the player's currencies, experience, director level and lifetime totals as reactive
 * properties, stores each one under its own key, and applies the rules for spending, earning and
 * levelling up. InitAwake creates the currency properties and wires up offline-income and pause
 * handling. InitStart then runs SaveLoadInitialize, which loads the stored values before
 * subscribing a saver to each property, so every later change is written straight back. Earning
 * methods do nothing while gameStatus is TUTORIAL. AddExp drives LevelUp, which replays unlocks,
 * raises the next threshold and loops back through CheckExp for any overflow. Losing focus flushes
 * pending offline income, and regaining it asks for server time so offline income can be
 * recomputed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using MovementEffects;
using Spine.Unity;
using UniRx;
using UnityEngine;

namespace Belvovia
{
public class PlayerPersistence : MonoBehaviour, InitializerAwake, InitializerStart
{
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance.
    /// </summary>
    private static PlayerPersistence instance;

    public static PlayerPersistence Instance
    {
        get
        {
            // Unity's overloaded bool check also treats a destroyed component as missing, so a
            // stale reference triggers a fresh scene search.
            if (!instance)
            {
                instance = FindObjectOfType<PlayerPersistence>();
            }

            return instance;
        }
    }

    private TopUIPresenter topUI
    {
        get { return TopUIPresenter.Instance; }
    }

    /// <summary>
    /// Lifetime totals use public keys, so other code can read them by the same strings.
    /// </summary>
    public const string totalGemKey = "player/totalgem";
    public const string totalExpKey = "player/totalexp";
    public const string totalGoldenTicketKey = "player/totalgolden";
    public const string highestDirectorLevelKey = "player/totaldirector";

    #region PLAYER_DATA

    public DoubleReactiveProperty goldenTicket;
    public DoubleReactiveProperty coin;
    public DoubleReactiveProperty gem;
    public IntReactiveProperty directorLevel;
    public DoubleReactiveProperty starPoint;
    public StringReactiveProperty name;
    public double ShowCoin;

    public DoubleReactiveProperty lifetimeSpendingCoin;

    private const string goldenTicketKey = "player/goldentTicket";
    private const string nameKey = "player/name";
    private const string coinKey = "player/coin";
    private const string gemKey = "player/gem";
    private const string directorLevelKey = "player/directorLevel";
    public const string expKey = "player/exp";
    private const string lifetimeSpendingCoinKey = "player/lifetimeCoin";
    private const string lastLoginKey = "player/lastlogin";
    public const string totalRevenueKey = "player/revenue";
    private const string movieCountKey = "player/moviecount";
    private const string starPointKey = "player/starpoint";
    public const string trophycountkey = "player/trophycount";
    private const string currentBarCountKey = "player/currentbarslot";
    private const string globalAdsSkipKey = "player/globaladsskip";

    /// <summary>
    /// Compensation keys. compensateTempGem holds the gem amount still owed, warningCompensate
    /// records that the data-wipe notice was shown, and compensateKey marks the payout as done.
    /// </summary>
    private const string compensateTempGem = "compensate/tempGem";
    private const string warningCompensate = "compensate/warning";
    private const string comensateTempMentor = "compensate/tempMentor";
    private const string compensateKey = "compensate/finish";

    [HideInInspector]
    public string offlineTime;

    public DoubleReactiveProperty exp = new DoubleReactiveProperty(0);

    public DoubleReactiveProperty offlineIncome = new DoubleReactiveProperty(0);

    public BoolReactiveProperty isPause = new BoolReactiveProperty(false);

    public GameStatus gameStatus;

    public DoubleReactiveProperty TotalRevenue = new DoubleReactiveProperty(0);

    public DoubleReactiveProperty TotalExp = new DoubleReactiveProperty(0);

    public DoubleReactiveProperty TotalGolden = new DoubleReactiveProperty(0);

    public DoubleReactiveProperty TotalDirector = new DoubleReactiveProperty(0);

    public DoubleReactiveProperty TotalGem = new DoubleReactiveProperty(0);

    public IntReactiveProperty movieCount = new IntReactiveProperty(0);

    /// <summary>
    /// Experience needed to leave the current level, computed as base exp × multiplier^(level − 1).
    /// AddExp compares exp against it.
    /// </summary>
    public DoubleReactiveProperty currentTotalExp = new DoubleReactiveProperty(0);

    public string TalentEvoNick;

    /// <summary>
    /// Coins earned per second from the director level. CalculateIncomeDirector rebuilds it and
    /// GetIncomeByDirector scales it by elapsed time.
    /// </summary>
    public double incomeByDirector = 0;

    public IntReactiveProperty currentBarSlot = new IntReactiveProperty(0);

    public FloatReactiveProperty tapEffect;
    private string CurrentTimeKey = "player/currentTime";
    public int maxTalent = 5;
    private string maxTalentKey = "player/maxTalent";
    public SkeletonAnimation LevelUpEffect;
    public Animator TopUILevelEffect, levelupEffectAnim;
    public Animator opening;
    /// <summary>
    /// Product of all ALL_INCOME perk amounts, starting from 1. It feeds CalculateIncomeDirector.
    /// </summary>
    public double movieProfitModifier;
    #endregion
    
    private int totalBar;
    private double ExpBase, ExpMultiplier;
    public int currentBar;
    public StoreAdsCircleView adsCircle;
    public System.DateTime CurrentTime;
    CloudSavePersistence cloudSave;
    public EnterNameTutorialPresenter firstTutor;
    /// <summary>
    /// Set at the end of InitStart. Until then CalculateOfflineCoin does nothing, so a focus change
    /// during startup cannot start an offline calculation before data is loaded.
    /// </summary>
    private bool init;
    
    #region Audio
    [Header("Audio Sound")]
    public AudioClip DirectorLevelUp;

    public AudioClip UsingCoin;
    public AudioClip UsingDiamond;
    public AudioClip UsingTicket;
    public AudioClip UsingStar;
    /// <summary>
    /// Cleared while the level-up clip plays and restored by delaySound, so several level-ups in
    /// one AddExp call play the sound only once.
    /// </summary>
    bool playLevelUpSound = true;
    #endregion


    #region AWAKE
    /// <summary>
    /// Turns off multi-touch, starts the opening sequence and sets the story flag the first time.
    /// Background music starts here only once the startstudio tutorial key exists.
    /// </summary>
    public void OpenGame()
    {
        Input.multiTouchEnabled = false;

        OpenCloud();

        if (!Persistence.Exists("player/story"))
        {
            Persistence.SaveToString(true, "player/story");
        }

        if (Persistence.Exists("tutorial/startstudio"))
        {
            SettingPanelPresenter.Instance.bgmSource.Play();
        }
    }

    /// <summary>
    /// Must run before InitStart. It creates the currency properties that SaveLoadInitialize later
    /// loads into and subscribes to.
    /// </summary>
    public void InitAwake(Action callback)
    {
        ParseAgent.createInstanceIfNeed();
        
        // All pause and resume work goes through isPause, which OnApplicationFocus sets. A
        // ReactiveProperty only re-emits when the value changes, so repeated focus events with the
        // same value are ignored.
        isPause.TakeUntilDisable(gameObject).Subscribe(isPause => { PauseUnpause(isPause); });

        cloudSave = CloudSavePersistence.Instance;

        goldenTicket = new DoubleReactiveProperty(0);
        coin = new DoubleReactiveProperty(0);
        gem = new DoubleReactiveProperty(0);
        name = new StringReactiveProperty(string.Empty);
        directorLevel = new IntReactiveProperty(1);
        lifetimeSpendingCoin = new DoubleReactiveProperty(0);

        // The count is loaded before the saver is subscribed below. The subscription then writes
        // back the current value and every later change.
        if (Persistence.Exists(movieCountKey))
        {
            movieCount.Value = Utility.ObjectConversion<int>(Persistence.LoadObject(movieCountKey));
        }

        movieCount.TakeUntilDisable(gameObject).Subscribe(_ => SaveMovieCount());

        // Offline income above 1 shows the offline-earnings circle and adds one to the studio
        // progress count. PauseUnpause removes that count again when it pays the income out.
        offlineIncome
            .TakeUntilDisable(gameObject)
            .Where(w => w > 1)
            .Subscribe(_ =>
            {
                CircleOfflinePresenter.Instance.view.Open();
                StudioPresenter.Instance.ProgressCount.Value += 1;
            });

        // Income below 1, such as the 0 written after payout or before a new calculation, hides
        // the circle. A value of exactly 1 matches neither filter and changes nothing.
        offlineIncome
            .TakeUntilDisable(gameObject)
            .Where(w => w < 1)
            .Subscribe(_ => { CircleOfflinePresenter.Instance.view.Close(); });

        // Computed here from saved perks so that movieProfitModifier is ready before InitStart's
        // directorLevel subscription calls CalculateIncomeDirector.
        CalculateMovieProfitModifier();

        if (callback != null) callback();
    }

    public void OpenCloud()
    {
        Timing.RunCoroutine(delayOpening());
    }

    /// <summary>
    /// Runs the tutorial check and shows the opening object. It waits 0.2 s before playing its
    /// Action state, then 0.5 s more before initialising sound effects.
    /// </summary>
    IEnumerator<float> delayOpening()
    {

        firstTutor.CheckTutorial();
        opening.gameObject.SetActive(true);
        yield return Timing.WaitForSeconds(0.2f);
        opening.Play("Action");
        yield return Timing.WaitForSeconds(0.5f);
        SoundEffect.Instance.Init();
    }
    #endregion

    #region START
    /// <summary>
    /// Sets NORMAL status first because AddExp, called while loading pending temp/exp, ignores
    /// input during TUTORIAL.
    /// </summary>
    public void InitStart(Action callback)
    {
        gameStatus = GameStatus.NORMAL;

        // Subscribed before SaveLoadInitialize, so it runs once for the default level 1 and again
        // when LoadDirectorLevel sets the stored level. This recalculates director income,
        // golden-ticket income and the exp display.
        directorLevel.TakeUntilDisable(gameObject).Subscribe(level =>
        {
            CalculateIncomeDirector();
            TrophyTablePresenter.Instance.CalculateIncomeGoldenTicket();
            topUI.RefreshExpAmount();
        });

        SaveLoadInitialize();

        // Resets the value, then rebuilds it from perks. CalculateTapEffect also starts from 1, so
        // the product never compounds across calls.
        tapEffect.Value = 1f;
        CalculateTapEffect();

        // Restores the last saved server time, if any. SaveLastLogin and calculateOfflineCoin keep
        // this key up to date.
        if (Persistence.Exists(CurrentTimeKey))
        {
            CurrentTime = Utility.ObjectConversion<System.DateTime>(Persistence.LoadObject(CurrentTimeKey));
        }

        init = true;

        if (callback != null) callback.Invoke();
    }
    #endregion
   
    public void RateUs()
    {
        Timing.RunCoroutine(RateUsDelay());
    }

    /// <summary>
    /// Opens the rate-us popup after a 0.1 s delay, on the MEC timing loop.
    /// </summary>
    IEnumerator<float> RateUsDelay()
    {
        yield return Timing.WaitForSeconds(0.1f);
        Belvovia.PopUp.RateUsPresenter.Instance.SummonRateUs();
    }


    #region Saving_and_Loading
    /// <summary>
    /// The load order matters. LoadTotalDirector must precede LoadDirectorLevel, which replays
    /// rewards up to the highest level reached. LoadDirectorLevel sets currentTotalExp through
    /// RefreshCurrentExp, and LoadExp needs that threshold if a pending temp/exp amount triggers
    /// AddExp and a level-up.
    /// </summary>
    private void SaveLoadInitialize()
    {
        LoadGoldenTicket();
        LoadCoin();
        LoadGem();

        #region BAR_SLOT

        LoadCurrentBarSlot();
        #endregion

        LoadName();
        LoadTotalDirector();
        LoadDirectorLevel();
        LoadLifetimeSpendingCoin();
        LoadExp();
        LoadTotalRevenue();
        LoadStarPoint();

        LoadTotalExp();
        LoadTotalGem();
        LoadTotalGoldenTicket();
        
        // Keeps the secondary top-bar label showing the abbreviated exp needed for the next level.
        currentTotalExp.TakeUntilDisable(gameObject).Subscribe(currTotal =>
        {
            topUI.secondaryView.TotalExp.text = Utility.ToAbbreviation(currentTotalExp.Value, false);
        });
        // Savers are attached only after loading, so each property is written to its key on every
        // change. Subscribing also writes the value that was just loaded.
        currentBarSlot.TakeUntilDisable(gameObject).Subscribe(barSlot => { SaveCurrentBarSlot(); });

        goldenTicket.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveGoldenTicket();          
        });

        name.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveName();
        });

        coin.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveCoin();
        });

        starPoint.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveStarPoint();
        });

        gem.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveGem();
        });

        exp.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveExp();
        });

        directorLevel.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveDirectorLevel();
        });

        lifetimeSpendingCoin.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveLifetimeSpendingCoin();
        });

        TotalRevenue.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveTotalRevenue();
        });

        TotalExp.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveTotalExp();
        });

        TotalGem.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveTotalGem();
        });

        TotalDirector.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveTotalDirector();
        });

        TotalGolden.TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SaveTotalGoldenTicket();
        });
    }

    #region GEM, GOLD, COIN ETC
    /// <summary>
    /// Returns false for any cost type other than these four, and for any balance below the amount.
    /// Equal balances count as enough.
    /// </summary>
    public bool IsEnough(CostType cost, double amount)
    {
        if (cost == CostType.GOLDEN_TICKET && goldenTicket.Value >= amount) return true;
        if (cost == CostType.COIN && coin.Value >= amount) return true;
        if (cost == CostType.GEM && gem.Value >= amount) return true;
        if (cost == CostType.STARPOINT && starPoint.Value >= amount) return true;

        return false;
    }

    /// <summary>
    /// Deducts only when the matching balance covers the amount. Otherwise it returns false without
    /// sound, events or analytics. itemId and itemType are turned into strings for the sink event,
    /// so itemId is expected to be non-null.
    /// </summary>
    public bool UseCost(CostType cost, double amount, ItemTypes itemType, object itemId)
    {
        if (cost == CostType.GOLDEN_TICKET && goldenTicket.Value >= amount)
        {
            goldenTicket.Value -= amount;
            SoundEffect.Instance.PlaySound(UsingTicket);
            GlobalGameEvent.OnCurrencyChange(CostType.GOLDEN_TICKET, true, amount);
        }
        else if (cost == CostType.COIN && coin.Value >= amount)
        {
            coin.Value -= amount;
            // Coin spending is also added to the lifetime total, which has its own saver.
            lifetimeSpendingCoin.Value += amount;
            SoundEffect.Instance.PlaySound(UsingCoin);
            GlobalGameEvent.OnCurrencyChange(CostType.COIN, true, amount);
        }
        else if (cost == CostType.GEM && gem.Value >= amount)
        {
            gem.Value -= amount;
            SoundEffect.Instance.PlaySound(UsingDiamond);
            GlobalGameEvent.OnCurrencyChange(CostType.GEM, true, amount);
            GlobalGameEvent.OnSendCloudGemStatusChanged();

        }
        else if (cost == CostType.STARPOINT && starPoint.Value >= amount)
        {
            starPoint.Value -= amount;
            SoundEffect.Instance.PlaySound(UsingStar);
            GameAnalytics.NewDesignEvent("BUTTON:RESEARCHFACTORY:LOOTBOX_PURCHASE");
            GlobalGameEvent.OnCurrencyChange(CostType.STARPOINT, true, amount);
            GlobalGameEvent.OnSendCloudStarStatusChanged();


        }
        else
        {
            return false;
        }

        // Golden tickets are reported under a fixed resource name; every other type uses its enum
        // name.
        if (cost == CostType.GOLDEN_TICKET)
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "GOLDENTICKET", (float) amount, itemType.ToString(),
                itemId.ToString());
        else
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, cost.ToString(), (float) amount, itemType.ToString(), itemId.ToString());
        return true;
    }

    /// <summary>
    /// Ignored during TUTORIAL. Coins always go to the balance. An itemId whose text is "Tutorial"
    /// still grants coins but leaves TotalRevenue unchanged.
    /// </summary>
    public void AddCoin(double amount, ItemTypes item, object itemId)
    {
        if (gameStatus != GameStatus.TUTORIAL)
        {
            coin.Value += amount;
            if (itemId == null || itemId.ToString() != "Tutorial")
            {
                TotalRevenue.Value += amount;

            }
            // Revenue is clamped before the int cast. For example, 3,000,000,000 is reported as
            // 2,147,483,647.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "TOTAl_REVENUE", (int) System.Math.Min(TotalRevenue.Value, int.MaxValue));

            // With a null itemId, coins are still added but no resource or currency-change event
            // is raised.
            if (itemId != null)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, CostType.COIN.ToString(), (float) amount, item.ToString(), itemId.ToString());
                GlobalGameEvent.OnCurrencyChange(CostType.COIN, false, amount);
            }
        }
    }

    /// <summary>
    /// Ignored during TUTORIAL. Gems are added to both the balance and the lifetime total, and the
    /// cloud gem-status event is raised whether or not itemId is given.
    /// </summary>
    public void AddGem(double amount, ItemTypes item, object itemId)
    {
        if (gameStatus != GameStatus.TUTORIAL)
        {
            gem.Value += amount;

            TotalGem.Value += amount;

            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "TOTAl_GEM", (int) TotalGem.Value);

            if (itemId != null)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, CostType.GEM.ToString(), (float) amount, item.ToString(), itemId.ToString());
                GlobalGameEvent.OnCurrencyChange(CostType.GEM, false, amount);
            }
            GlobalGameEvent.OnSendCloudGemStatusChanged();
        }
    }

    /// <summary>
    /// Ignored during TUTORIAL. Adds to the balance and the lifetime total and reports the source;
    /// itemId is turned into a string, so it must be non-null.
    /// </summary>
    public void AddGoldenTicket(double amount, ItemTypes item, object itemId)
    {
        if (gameStatus != GameStatus.TUTORIAL)
        {

            goldenTicket.Value += amount;
            TotalGolden.Value += amount;
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "GOLDENTICKET", (float) amount, item.ToString(),
                itemId.ToString());
            GlobalGameEvent.OnCurrencyChange(CostType.GOLDEN_TICKET, false, amount);

        }
    }

    /// <summary>
    /// Points and the resource event are skipped during TUTORIAL. The currency-change event below
    /// sits outside that check, so it fires even then.
    /// </summary>
    public void AddStarpoint(double point, ItemTypes item, object itemId)
    {
        if (gameStatus != GameStatus.TUTORIAL)
        {
            starPoint.Value += point;
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, CostType.STARPOINT.ToString(), (float) point, item.ToString(), itemId.ToString());
            GlobalGameEvent.OnSendCloudStarStatusChanged();
        }

        GlobalGameEvent.OnCurrencyChange(CostType.STARPOINT, false, point);
    }
    #endregion

    /// <summary>
    /// When the new total reaches the threshold, the threshold is subtracted and LevelUp runs.
    /// LevelUp ends by calling AddExp(0), so any overflow cascades through further levels. For
    /// example, with base 100 and multiplier 1.5: exp 80 + 250 = 330 becomes 230 at level 2
    /// (threshold 150), then 80 at level 3 (threshold 225). TotalExp gains 250 once, after the
    /// whole cascade.
    /// </summary>
    public void AddExp(double amount)
    {
        if (gameStatus != GameStatus.TUTORIAL)
        {
            double tot = exp.Value + amount;

            if (tot >= currentTotalExp.Value)
            {
                tot -= currentTotalExp.Value;
                exp.Value = tot;
                LevelUp();
            }
            else
            {
                exp.Value += amount;
            }

            TotalExp.Value += amount;
        }
    }

    /// <summary>
    /// Raises the level by one and records a new highest level and achievement. It then walks the
    /// level table: rows below the new level whose unlock key is missing are unlocked, and the row
    /// equal to the new level opens the reward popup.
    /// </summary>
    public void LevelUp()
    {
        directorLevel.Value += 1;

        GlobalGameEvent.OnUpdateDirectoreLevel(directorLevel.Value);

        // TotalDirector only rises. It tracks the highest level ever reached, which
        // LoadDirectorLevel uses to replay rewards.
        if (directorLevel.Value > TotalDirector.Value)
        {
            TotalDirector.Value = directorLevel.Value;
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "DIRECTOR_LEVEL", (int) TotalDirector.Value);

            Achievements.AchievementPresenter.Instance.AddPoint(AchievementTypes.LEVEL, TotalDirector.Value);
        }

        // The loop stops at the row matching the new level, so only rows earlier in list order are
        // checked for unlocks. A row is unlocked on a later level-up, once the level is strictly
        // above it.
        for (int i = 0; i < Database.DirectorLevel.Count; i++)
        {

            // Skips rows whose director/unlock key already exists. This method does not write that
            // key itself.
            if (directorLevel.Value > Database.DirectorLevel[i].level &&
                !Persistence.Exists("director/unlock" + Database.DirectorLevel[i].G2U_ID))
            {
                var unlock = Database.DirectorLevel[i];
                bool unlockAgain = false;
                
                UnlockPersistence.Instance.Unlock(unlock.unlocks, unlock.G2U_ID, unlock.UnlockType);

                // TAP rewards add a tap perk and defer the decor popup. In building 3 it waits for
                // the director popup's extra spawn; elsewhere it waits for the studio speaker tap.
                // The closure captures unlockAgain after it has been set to true.
                if (unlock.RewardType == RewardTypes.TAP)
                {
                    PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.TAP_EFF, unlock.amount, new string[] { string.Empty }));
                    unlockAgain = true;
                    if (FSM.Instance.buildingNumber.Value == 3)
                    {
                        Belvovia.PopUp.DirectorPopUpPresenter.Instance.extraSpawnCallback = () =>
                       {
                           PropsPresenter.Instance.DecorPopUp(unlock.unlocks, unlockAgain);
                       };
                    }
                    else
                    {
                        SelectStudioPresenter.Instance.SpeakerTapCallback = () => {
                            PropsPresenter.Instance.DecorPopUp(unlock.unlocks, unlockAgain);
                        };
                    }

                }
                else if (unlock.RewardType == RewardTypes.PROMINENCE)
                {
                    PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.GOLDEN_TICKET, unlock.amount, new string[] { string.Empty }));
                    unlockAgain = true;
                    if (FSM.Instance.buildingNumber.Value == 0)
                    {
                        Belvovia.PopUp.DirectorPopUpPresenter.Instance.extraSpawnCallback = () =>
                        {
                            PropsPresenter.Instance.DecorPopUp(unlock.unlocks, unlockAgain);
                        };
                    }
                    else
                    {
                        TrophyPresenter.Instance.prominenceFameCallback = () =>
                        {
                            PropsPresenter.Instance.DecorPopUp(unlock.unlocks, unlockAgain);
                        };
                    }                    
                }
                else
                {
                    PropsPresenter.Instance.DecorPopUp(unlock.unlocks, unlockAgain);

                }
            }

            if (directorLevel.Value == Database.DirectorLevel[i].level)
            {
                Belvovia.PopUp.DirectorPopUpPresenter.Instance.Open(i);
                ProfilePanelPresenter.Instance.currentRewardIndex = i;
                break;
            }
        }

        if (playLevelUpSound)
        {
            SoundEffect.Instance.PlaySound(DirectorLevelUp);
            playLevelUpSound = false;
            Timing.RunCoroutine(delaySound());
        }
        LevelUpEffect.gameObject.SetActive(true);
        LevelUpEffect.state.SetAnimation(0, "animation", false);
        levelupEffectAnim.Play("talent_level_up");
        TopUILevelEffect.Play("DirectorEffectAnimation");
        // Sets the next threshold with the same formula as RefreshCurrentExp. The CheckExp that
        // follows lets leftover exp cascade into further levels.
        currentTotalExp.Value = Database.DirectorLevel[0].exp *
                                System.Math.Pow(Database.DirectorLevel[0].expMultiplier, directorLevel.Value - 1);
        CheckExp();

        CheckCompensation();
        GlobalGameEvent.OnSendCloudLevelUp();

    }

    IEnumerator<float> delaySound()
    {
        yield return Timing.WaitForSeconds(DirectorLevelUp.length);
        playLevelUpSound = true;
    }

    /// <summary>
    /// Pays compensation once. It needs the compensation level to be reached, no finish flag, and a
    /// recorded owed gem amount. The finish flag is saved right after payout, so later level-ups
    /// skip it.
    /// </summary>
    void CheckCompensation()
    {
        if (directorLevel.Value >= Database.World.compensationReward && 
            !Persistence.Exists(compensateKey)&&
            Persistence.Exists(compensateTempGem))
        {
            CompensatePlayerGem();
            CompensateMentors();
            Persistence.SaveToString(true, compensateKey);
            FSM.Instance.PushState(FSM.Instance.statePopupCompensation, TransitionType.PopUp, null);
            CompensationCircleView.Instance.CheckAvailbility();
        }
    }

    /// <summary>
    /// Adds the recorded amount to both the balance and the lifetime total. The recorded key is
    /// left in place; compensateKey is what prevents a second payout.
    /// </summary>
    void CompensatePlayerGem()
    {
        if (!Persistence.Exists(compensateTempGem))
            return;

        double compGem = Persistence.LoadFromString<double>(compensateTempGem);
        TotalGem.Value += compGem;
        gem.Value += compGem;
        GlobalGameEvent.OnCompensation(CompensationEvent.Gem,string.Empty, compGem);
    }

    void CompensateMentors()
    {
        int mentorCount = MentorPresenter.Instance.mentors.Length;
        for (int i = 0; i < mentorCount; i++)
        {
            MentorPresenter.Instance.mentors[i].CompensateMentor();
        }
    }

    /// <summary>
    /// Threshold for the current level from the first table row: exp × expMultiplier^(level − 1).
    /// For example, 100 × 1.5^2 = 225 at level 3.
    /// </summary>
    public void RefreshCurrentExp()
    {
        double currentExp = Database.DirectorLevel[0].exp *
                            System.Math.Pow(Database.DirectorLevel[0].expMultiplier, directorLevel.Value - 1);
        currentTotalExp.Value = currentExp;
        ExpBase = currentExp;
    }

    /// <summary>
    /// Re-runs the level-up check with no new exp, so a lowered threshold or leftover exp can
    /// trigger further levels.
    /// </summary>
    public void CheckExp()
    {
        AddExp(0);
    }

    public double GetIncomeByDirector(float deltaTime)
    {
        return incomeByDirector * deltaTime;
    }

    /// <summary>
    /// Rate = first show's base yield per second × director level × movieProfitModifier. For
    /// example, 2 × 5 × 1.5 = 15 coins per second.
    /// </summary>
    public void CalculateIncomeDirector()
    {
        incomeByDirector = Database.TVShow[0].baseYieldPerSec;
        incomeByDirector *= directorLevel.Value;
        incomeByDirector *= movieProfitModifier;
    }

    /// <summary>
    /// Product of every TAP_EFF perk amount. For example, perks of 1.2 and 1.5 give 1.8, and no
    /// perks gives 1.
    /// </summary>
    public void CalculateTapEffect()
    {
        tapEffect.Value = 1f;
        for (int i = 0; i < PerkPersistence.SavedPerk.Count; i++)
        {
            PerkModel perk = PerkPersistence.SavedPerk[i];
            if (perk.type == PerkType.TAP_EFF)
            {
                tapEffect.Value *= (float) perk.amount;
            }
        }
    }

    public void CalculateMovieProfitModifier()
    {
        movieProfitModifier = 1;
        for (int i = 0; i < PerkPersistence.SavedPerk.Count; i++)
        {
            PerkModel perk = PerkPersistence.SavedPerk[i];
            if (perk.type == PerkType.ALL_INCOME)
            {
                movieProfitModifier *= perk.amount;
                
            }
        }
    }
   
    #region AppFocus&Pause
    /// <summary>
    /// Unity calls this on focus changes. Losing focus marks the game paused, which the isPause
    /// subscription turns into PauseUnpause.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        isPause.Value = !hasFocus;
    }

    void PauseUnpause(bool Paused)
    {
        if (Paused)
        {
            // Saves the last-login time before pending offline income is paid out.
            SaveLastLogin();
            GlobalGameEvent.OnSendUserProgression();
            // Pays out pending offline income as both coins and exp. It then undoes the progress
            // count added when the circle opened and resets to 0, which hides the circle.
            if (offlineIncome.Value > 1)
            {
                AddCoin(offlineIncome.Value, ItemTypes.STORE, "OFFLINE_INCOME");
                AddExp(offlineIncome.Value);

                StudioPresenter.Instance.ProgressCount.Value -= 1;
                offlineIncome.Value = 0;
            }
            TimeManager.Instance.SavePlayTime();
            TimeManager.Pause();
        }
        else
        {
            // While an ad skip timer is active, the time manager stays paused. Perks are
            // re-initialised in either case, and offline coin is recalculated once that finishes.
            if (!Ads.AdsManager.Instance.skipTimer)
            {
                TimeManager.unPause();
            }
            PerkPersistence.Instance.Initialize(CalculateOfflineCoin);
            Debug.Log("<color=orange>UNPAUSE</color>");
        }
    }

    /// <summary>
    /// Resets pending income to 0, which hides the circle, then asks for server time. The result
    /// arrives in calculateOfflineCoin.
    /// </summary>
    public void CalculateOfflineCoin()
    {
        if (init)
        {
            offlineIncome.Value = 0;
            TimeManager.Instance.getServerTime(calculateOfflineCoin);
        } 
    }

    /// <summary>
    /// On success it stores the server time and lets each show compute its own offline coins. On
    /// failure nothing is saved or computed.
    /// </summary>
    private void calculateOfflineCoin(bool success, System.DateTime? TimeTemp)
    {
        Debug.LogFormat("<color=orange>Calculate offline coin get time: {0}</color>",success.ToString());

        if (success)
        {
            Persistence.SaveToString(TimeTemp, CurrentTimeKey);
            for (int i = 0; i < TVShowTablePresenter.Instance.shows.Count; i++)
            {
                TVShowTablePresenter.Instance.shows[i].CalculateOfflineCoin(TimeTemp.Value);
            }
        }
        
    }
    #endregion

    void SaveTotalGem()
    {
        Persistence.SaveToString(TotalGem.Value, totalGemKey);
    }

    /// <summary>
    /// If the ES2 store still holds a positive lifetime gem total and no owed amount has been
    /// recorded yet, that total is kept as the owed compensation gems. The Persistence value is
    /// then loaded and written back, and the compensation circle is checked.
    /// </summary>
    void LoadTotalGem()
    {
        if (ES2.Exists(totalGemKey)&&!Persistence.Exists(compensateTempGem))
        {
            double tempGem = Utility.ObjectConversion<double>(ES2.LoadObject(totalGemKey));
            if (tempGem>0)
            {
                Persistence.SaveToString(tempGem, compensateTempGem);
            }
        }
        if (Persistence.Exists(totalGemKey))
        {
            TotalGem.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(totalGemKey));
        }

        SaveTotalGem();
        CompensationCircleView.Instance.CheckAvailbility();
    }

    void SaveTotalGoldenTicket()
    {
        Persistence.SaveToString(TotalGolden.Value, totalGoldenTicketKey);
    }

    void LoadTotalGoldenTicket()
    {
        if (Persistence.Exists(totalGoldenTicketKey))
        {
            TotalGolden.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(totalGoldenTicketKey));
        }

        SaveTotalGoldenTicket();
    }

    /// <summary>
    /// Returns true only when compensation is unfinished and the notice has not been shown, and an
    /// owed amount is recorded or the ES2 store holds a positive gem total.
    /// </summary>
    public bool IsDataWipeNotificationAvailable()
    {
        bool IsAvailable = false;
        if (!Persistence.Exists(compensateKey)&&!Persistence.Exists(warningCompensate))
        {
            if (Persistence.Exists(compensateTempGem))
            {
                IsAvailable = true;
            }
            else if (ES2.Exists(totalGemKey))
            {
                double tempGem = Utility.ObjectConversion<double>(ES2.LoadObject(totalGemKey));
                if (tempGem>0)
                {
                    IsAvailable = true;
                }
            }
        }
        return IsAvailable;
    }

    /// <summary>
    /// After this flag is written, IsDataWipeNotificationAvailable returns false.
    /// </summary>
    public void SetDataWipeNotification()
    {
        Persistence.SaveToString(true, warningCompensate);
    }

    void SaveTotalDirector()
    {
        Persistence.SaveToString(TotalDirector.Value, highestDirectorLevelKey);
    }

    void LoadTotalDirector()
    {
        if (Persistence.Exists(highestDirectorLevelKey))
        {
            TotalDirector.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(highestDirectorLevelKey));
        }

        SaveTotalDirector();
    }

    void SaveStarPoint()
    {
        Persistence.SaveToString(starPoint.Value, starPointKey);
    }

    /// <summary>
    /// A pending temp/star amount is merged and deleted only when a saved star total exists;
    /// otherwise it stays stored. The coin, gem and golden-ticket loaders follow the same rule.
    /// </summary>
    void LoadStarPoint()
    {
        if (Persistence.Exists(starPointKey))
        {
            starPoint.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(starPointKey));
            if (Persistence.Exists("temp/star"))
            {
                starPoint.Value += Persistence.LoadFromString<double>("temp/star");
                Persistence.Delete("temp/star");
            }
        }
    }

    void SaveCurrentBarSlot()
    {
        Persistence.SaveToString<int>(currentBarSlot.Value, currentBarCountKey);
    }

    void LoadCurrentBarSlot()
    {
        if (Persistence.Exists(currentBarCountKey))
        {
            currentBarSlot.Value = Utility.ObjectConversion<int>(Persistence.LoadObject(currentBarCountKey));
        }
    }


    void SaveGoldenTicket()
    {
        Persistence.SaveToString(goldenTicket.Value, goldenTicketKey);
    }

    void SaveName()
    {
        Persistence.SaveToString(name.Value, nameKey);
    }

    void LoadGoldenTicket()
    {
        if (Persistence.Exists(goldenTicketKey))
        {
            goldenTicket.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(goldenTicketKey));
            if (Persistence.Exists("temp/ticket"))
            {
                goldenTicket.Value += Persistence.LoadFromString<double>("temp/ticket");
                Persistence.Delete("temp/ticket");
            }
        }
    }

    void LoadName()
    {
        if (Persistence.Exists(nameKey))
        {
            name.Value = Utility.ObjectConversion<string>(Persistence.LoadObject(nameKey));
        }
    }

    void SaveCoin()
    {
        Persistence.SaveToString(coin.Value, coinKey);
    }

    void LoadCoin()
    {
        if (Persistence.Exists(coinKey))
        {
            coin.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(coinKey));
            if (Persistence.Exists("temp/coin"))
            {
                coin.Value += Persistence.LoadFromString<double>("temp/coin");
                Persistence.Delete("temp/coin");
            }
        }
    }

    void SaveGem()
    {
        Persistence.SaveToString(gem.Value, gemKey);
    }

    void LoadGem()
    {
        if (Persistence.Exists(gemKey))
        {
            gem.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(gemKey));
            if (Persistence.Exists("temp/gem"))
            {
                gem.Value += Persistence.LoadFromString<double>("temp/gem");
                Persistence.Delete("temp/gem");
            }
        }
    }

    void SaveDirectorLevel()
    {
        Persistence.SaveToString(directorLevel.Value, directorLevelKey);
    }

    void SaveMovieCount()
    {
        Persistence.SaveToString(movieCount.Value, movieCountKey);
    }

    /// <summary>
    /// After loading the level, every table row at or below the highest level ever reached has its
    /// perk, decor popup and unlock replayed. currentRewardIndex ends at the last such row.
    /// RefreshCurrentExp runs even with no saved level, giving the level-1 threshold.
    /// </summary>
    void LoadDirectorLevel()
    {
        if (Persistence.Exists(directorLevelKey))
        {
            directorLevel.Value = Utility.ObjectConversion<int>(Persistence.LoadObject(directorLevelKey));
            for (int i = 0; i < Database.DirectorLevel.Count; i++)
            {
                if (Database.DirectorLevel[i].level <= TotalDirector.Value)
                {
                    bool unlockAgain = false;
                    ProfilePanelPresenter.Instance.currentRewardIndex = i;
                    if(Database.DirectorLevel[i].RewardType == RewardTypes.TAP)
                    {
                        PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.TAP_EFF, Database.DirectorLevel[i].amount, new string[] { string.Empty }));
                        unlockAgain = true;                        
                    }
                    else if(Database.DirectorLevel[i].RewardType == RewardTypes.PROMINENCE)
                    {
                        PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.GOLDEN_TICKET, Database.DirectorLevel[i].amount, new string[] { string.Empty }));
                        unlockAgain = true;
                    }
                    PropsPresenter.Instance.DecorPopUp(Database.DirectorLevel[i].unlocks, unlockAgain);
                    
                    UnlockPersistence.Instance.Unlock(Database.DirectorLevel[i].unlocks, Database.DirectorLevel[i].G2U_ID, Database.DirectorLevel[i].UnlockType);

                }
            }
        }
        RefreshCurrentExp();
    }

    void SaveLifetimeSpendingCoin()
    {
        Persistence.SaveToString(lifetimeSpendingCoin.Value, lifetimeSpendingCoinKey);
    }

    void SaveTotalRevenue()
    {
        Persistence.SaveToString(TotalRevenue.Value, totalRevenueKey);
    }

    void SaveTotalExp()
    {
        Persistence.SaveToString(TotalExp.Value, totalExpKey);
    }

    void LoadTotalExp()
    {
        if (Persistence.Exists(totalExpKey))
        {
            TotalExp.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(totalExpKey));

        }

        SaveTotalExp();
    }

    /// <summary>
    /// Writes the default only when nothing is stored. LoadTotalExp instead always writes the value
    /// back.
    /// </summary>
    void LoadTotalRevenue()
    {
        if (Persistence.Exists(totalRevenueKey))
        {
            TotalRevenue.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(totalRevenueKey));

        }
        else
        {
            SaveTotalRevenue();
        }
    }

    void LoadLifetimeSpendingCoin()
    {
        if (Persistence.Exists(lifetimeSpendingCoinKey))
        {
            lifetimeSpendingCoin.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(lifetimeSpendingCoinKey));

        }
    }

    /// <summary>
    /// Clears the previous last-login entry. Both times are written only once a server time has
    /// been saved, so before that no last-login value exists.
    /// </summary>
    void SaveLastLogin()
    {
        Persistence.Delete(lastLoginKey);
        if (Persistence.Exists(CurrentTimeKey))
        {
            Persistence.SaveToString(TimeManager.Instance.CurrentTimePlusInGame(), CurrentTimeKey);
            Persistence.SaveToString(TimeManager.Instance.CurrentTimePlusInGame(), lastLoginKey);
        }
    }

    void SaveExp()
    {
        Persistence.SaveToString(exp.Value, expKey);
    }

    /// <summary>
    /// Any pending temp/exp amount goes through AddExp, so it can trigger level-ups. That depends
    /// on currentTotalExp already being set by LoadDirectorLevel.
    /// </summary>
    void LoadExp()
    {
        if (Persistence.Exists(expKey))
        {
            exp.Value = Utility.ObjectConversion<double>(Persistence.LoadObject(expKey));

            if (Persistence.Exists("temp/exp"))
            {
                AddExp(Persistence.LoadFromString<double>("temp/exp"));
                Persistence.Delete("temp/exp");
            }
        }

        SaveExp();
    }

    /// <summary>
    /// Reads the key without an existence check. SaveLastLogin creates it only after a server time
    /// has been stored.
    /// </summary>
    public DateTime LoadLastLogin()
    {
        return Utility.ObjectConversion<DateTime>(Persistence.LoadObject(lastLoginKey));
    }

    #endregion
}
}

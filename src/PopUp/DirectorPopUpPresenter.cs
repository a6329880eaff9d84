/*
 * Shows the director level-up pop-up for one entry of Database.DirectorLevel and grants its unlock
 * and reward when the pop-up is dismissed. Open stages the unlock name and reward amount under
 * temporary Persistence keys, fills the icon strip and texts, and subscribes the skip and Okay
 * buttons, with Okay calling Close. Close deletes those keys, runs the one-shot callbacks, applies
 * the unlock, perks, progression events and bonus effects, then hides the view. InitAwake must run
 * before Open, because it creates the CompositeDisposable that both methods clear. Open and Close
 * share the level model kept in unlock.
 */
using UnityEngine;
using System;
using UniRx;
using Belvovia.Bonus;

namespace Belvovia.PopUp
{
    public class DirectorPopUpPresenter : MonoBehaviour, InitializerAwake
    {
        public DecorationTutorialPresenter decorPres;
        public bool canOpen = true;
        /// <summary>
        /// These four keys hold pending values only between Open and Close, which deletes all four
        /// whether or not Open wrote them.
        /// </summary>
        private string tempUnlock = "temp/unlock";
        private string tempCoin = "temp/coin";
        private string tempGem = "temp/gem";
        private string tempTicket = "temp/ticket";

        public string tutorialDecorKey = "tutorial/decoration";

        public DirectorPopUpView view;
        /// <summary>
        /// Holds the button subscriptions of the current pop-up, cleared at the start of Open and
        /// the end of Close so repeated opens don't stack click handlers.
        /// </summary>
        CompositeDisposable disposable;
        /// <summary>
        /// Set only when Open passes its checks; Close reads every unlock and reward field from it.
        /// </summary>
        DirectorLevelModel unlock;
        BonusPresenter bonus { get { return BonusPresenter.Instance; } }
        public bool isOpen;
        public Action tutorialCallback;
        public Action extraSpawnCallback;
        static DirectorPopUpPresenter instance;
        public static DirectorPopUpPresenter Instance
        {
            get
            {
                // Found in the scene on first use and cached; a destroyed instance compares false
                // in Unity, so the search runs again.
                if (!instance) instance = FindObjectOfType<DirectorPopUpPresenter>();
                return instance;
            }
        }

        public void InitAwake(Action callback)
        {
            disposable = new CompositeDisposable();
            view.Initialize();
            if (callback != null) callback();
        }

        public void Open(int index)
        {
            // Drops the previous pop-up's subscriptions even when the checks below reject this
            // level.
            disposable.Clear();
            var model = Database.DirectorLevel[index];
            bool giveTutor = false;
            // The pop-up is skipped when opening is disabled or when a "director/unlock" key
            // already exists for either the level's ID or its unlock name.
            if (canOpen && !Persistence.Exists("director/unlock" + model.G2U_ID) && !Persistence.Exists("director/unlock" + model.unlocks))
            {
                unlock = model;

                if (model.UnlockType == UnlockTypes.DECOR || model.UnlockType == UnlockTypes.NONE)
                {
                    Persistence.SaveToString(model.unlocks, tempUnlock);
                    // The decoration tutorial is offered only until tutorialDecorKey exists in
                    // Persistence.
                    if (model.UnlockType == UnlockTypes.DECOR && !Persistence.Exists(tutorialDecorKey))
                    {
                        giveTutor = true;
                    }
                }
                // POINT, TAP and PROMINENCE amounts are not staged here; Close handles TAP and
                // PROMINENCE.
                if (model.RewardType != RewardTypes.NONE)
                {
                    if (model.RewardType == RewardTypes.COIN)
                    {
                        Persistence.SaveToString(model.amount, tempCoin);
                    }
                    else if (model.RewardType == RewardTypes.GEMS)
                    {
                        Persistence.SaveToString(model.amount, tempGem);
                    }
                    else if (model.RewardType == RewardTypes.TICKET)
                    {
                        Persistence.SaveToString(model.amount, tempTicket);
                    }
                }

                ProfileDetailPresenter.Instance.UnlockNotif(model.unlocks);

                view.skipBtn.OnClickAsObservable().Subscribe(_ =>
                {
                    view.skip();
                    view.skipBtn.gameObject.SetActive(false);
                }).AddTo(disposable);

                int notifmin = 0;
                // With a negative index the first two slots are not touched and keep whatever they
                // showed before.
                if(index < 0) notifmin = 2;
                for (int i = notifmin; i < view.Icon.Length; i++)
                {
                    // Slot i shows the level i - 2 steps away from this one, so slot 2 is the
                    // current level. With index 1, slot 0 gives levelIndex -1 and shows the Studio
                    // icon labelled 1, and slot 1 shows level 0.
                    int levelIndex = index + (i - 2);

                    if (levelIndex >= 0)
                    {
                        view.Icon[i].sprite = Utility.GetIcon("Icon/Director/" + Database.DirectorLevel[levelIndex].G2U_ID);
                        view.levelAnim[i].text = Database.DirectorLevel[levelIndex].level.ToString();
                    }
                    else {
                        view.levelAnim[i].text = "1";
                        view.Icon[i].sprite = Utility.GetIcon("Icon/Director/" + "Studio");
                    }
                }


                view.Level.text = model.level.ToString();

                // Rewards that have a count get their abbreviated amount put into the localized
                // title with string.Format; other reward types use the plain title.
                if (model.RewardType == RewardTypes.COIN || model.RewardType == RewardTypes.GEMS
                    || model.RewardType == RewardTypes.POINT || model.RewardType == RewardTypes.TICKET)
                {
                    view.Title.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Director Level Title/" + model.G2U_ID), model.amount.ToAbbreviation());
                }
                else
                {
                    view.Title.text = I2.Loc.LocalizationManager.GetTermTranslation("Director Level Title/" + model.G2U_ID);
                }
                view.discoveryReward.text = "+" + model.starReward.ToString();
                view.Okay.OnClickAsObservable().Subscribe(_ =>
                {
                    Close();
                }).AddTo(disposable);
                // The tutorial variant takes priority; otherwise index 0 opens with the third flag
                // set.
                if (giveTutor)
                {
                    view.Open(decorPres, giveTutor);
                    giveTutor = false;
                }
                else if (index == 0)
                {
                    view.Open(null, false, true);
                }
                else
                {
                    view.Open();
                }
            }
        }

        public void Close()
        {
            isOpen = false;
            // tutorialCallback and extraSpawnCallback are set by other code and run once here,
            // then cleared.
            if (tutorialCallback != null)
            {
                tutorialCallback();
                tutorialCallback = null;
            }
            Persistence.Delete(tempUnlock);
            Persistence.Delete(tempGem);
            Persistence.Delete(tempCoin);
            Persistence.Delete(tempTicket);
            // TAP and PROMINENCE rewards become level-up perks, and Initialize runs after each
            // add.
            if(unlock.RewardType == RewardTypes.TAP)
            {
                PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.TAP_EFF, unlock.amount, new string[] { string.Empty }));
                PerkPersistence.Instance.Initialize();
            }
            else if (unlock.RewardType == RewardTypes.PROMINENCE)
            {
                PerkPersistence.Instance.savedLevelUpPerks.Add(new PerkModel(PerkType.GOLDEN_TICKET, unlock.amount, new string[] { string.Empty }));
                PerkPersistence.Instance.Initialize();
            }
            // The unlock is committed only here, when the pop-up is dismissed, not when it opens.
            UnlockPersistence.Instance.Unlock(unlock.unlocks, unlock.G2U_ID, unlock.UnlockType);
            // Only these two unlock names raise progression events.
            if(unlock.unlocks == "Comedy Genre")
            {
                GlobalGameEvent.OnProgressionTrigger(ProgressionEvent.UnlockComedy);
            }
            else if (unlock.unlocks == "Bush Decoration")
            {
                GlobalGameEvent.OnProgressionTrigger(ProgressionEvent.UnlockBush);
            }
            if (unlock.UnlockType == UnlockTypes.DECOR || unlock.UnlockType == UnlockTypes.NONE)
            {
                PropsPresenter.Instance.DecorPopUp(unlock.unlocks, false);
            }
            if (unlock.RewardType != RewardTypes.NONE)
            {
                if (unlock.RewardType == RewardTypes.COIN)
                {
                    // Coin and gem effects start at the Okay button's position.
                    BonusPresenter.Instance.AppearBonus_RainingCoin(unlock.amount, ItemTypes.LEVELUP, unlock.level, view.Okay.transform.position);
                }
                else if (unlock.RewardType == RewardTypes.GEMS)
                {
                    BonusPresenter.Instance.AppearBonusGem_store(unlock.amount, unlock.level, view.Okay.transform.position, ItemTypes.LEVELUP);
                }
                else if (unlock.RewardType == RewardTypes.TICKET)
                {
                    // Ticket rewards create the golden ticket and also spawn the currency effect.
                    PrestigePopUpPresenter.Instance.GoldenTicketInstantiate(unlock.amount);
                    BonusPresenter.Instance.AppearCurrencies(Bonus.RewardCategoryTypes.TICKET, ItemTypes.LEVELUP, unlock.level, unlock.amount, view.Okay.transform.position, 0);
                }
                else if (unlock.RewardType == RewardTypes.TAP)
                {
                    // The TAP decor pop-up appears at once only when building 3 is active;
                    // otherwise it is stored as the speaker-tap callback and replaces any earlier
                    // one.
                    if (FSM.Instance.buildingNumber.Value == 3)
                    {
                        PropsPresenter.Instance.DecorPopUp(unlock.unlocks, true);
                    }
                    else
                    {
                        SelectStudioPresenter.Instance.SpeakerTapCallback = () => PropsPresenter.Instance.DecorPopUp(unlock.unlocks, true);
                    }
                }
                else if (unlock.RewardType == RewardTypes.PROMINENCE)
                {
                    // Same deferral for PROMINENCE, shown at once only in building 0, else left as
                    // the prominence fame callback.
                    if (FSM.Instance.buildingNumber.Value == 0)
                    {
                        PropsPresenter.Instance.DecorPopUp(unlock.unlocks, true);
                    }
                    else
                    {
                        TrophyPresenter.Instance.prominenceFameCallback = () => PropsPresenter.Instance.DecorPopUp(unlock.unlocks, true);
                    }
                }
            }
            // The star reward spawns for every level, one unit above the Okay button.
            BonusPresenter.Instance.AppearBonusStar(unlock.starReward, ItemTypes.LEVELUP, "DISCOVER_NEW_ITEM", new Vector2(view.Okay.transform.position.x, view.Okay.transform.position.y+1));

            if (extraSpawnCallback != null)
            {
                extraSpawnCallback();
                extraSpawnCallback = null;
            }

            view.Close();
            // Removes the Okay and skip subscriptions after the view closes, so a later Open
            // starts with no handlers.
            disposable.Clear();
        }
    }
}

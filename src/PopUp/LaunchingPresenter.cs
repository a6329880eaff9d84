/*
 * Runs the popup shown when a studio finishes launching a movie. On entry it takes the Studio from
 * the transition data, adds one to the player's movie count, stores the pending income under
 * temporary persistence keys, opens the view and wires its claim, share and skip buttons. Pressing
 * claim sends the FSM back to the studio building state. The exit that follows disposes the button
 * subscriptions, closes the view and runs Claim, which grants the income bonus and releases the
 * studio. Claim reads the studio stored on entry, so an entry must come before each exit.
 */
using Bedivere.FSM;
using DG.Tweening;
using Belvovia.Bonus;
using Belvovia.ES2Persistence;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Belvovia.PopUp
{
    public class LaunchingPresenter : PopUpLargePresenter, InitializerAwake
    {
        public LaunchingView view;
        Studio studio;
        string moviePosterID;
        public StudioBuildingView viewBuilding;
        public SecretMovieModel secretMovieModel;
        bool discoverNew;
        public AudioClip ButtonClick;

        [HideInInspector]
        public Action tutorialCallback;

        static LaunchingPresenter instance;
        /// <summary>
        /// The presenter is located with FindObjectOfType on first access and cached after that.
        /// The `!instance` test is also true once the Unity object is destroyed, so a later read
        /// searches the scene again.
        /// </summary>
        public static LaunchingPresenter Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<LaunchingPresenter>();
                }
                return instance;
            }
        }

        public PlayerPersistence playerPersistence { get { return PlayerPersistence.Instance; } }
        StudioPresenter studioPresenter { get { return StudioPresenter.Instance; } }
        /// <summary>
        /// The view is initialized before the callback runs. A null callback is allowed and simply
        /// skipped.
        /// </summary>
        public void InitAwake(Action callback)
        {
            view.Initialize();

            if (callback != null) callback();
        }

        /// <summary>
        /// These keys hold the pending reward values between OnEnter and Claim. Claim deletes them,
        /// so they stay in persistence only if the state is never exited.
        /// </summary>
        string tempCoin = "temp/coin", tempExp = "temp/exp", tempStar = "temp/star";
        public override void OnEnter(IBFSMState previous, object customData, TransitionCause cause, TransitionType type)
        {
            base.OnEnter(previous, customData, cause, type);
            // `as` gives null for anything that is not a Studio, and the lines below dereference
            // studio, so callers must pass a Studio as customData.
            studio = customData as Studio;
            defaultThings.OpenLaunching(studio);
            // The count is raised here, before Claim tests it for the rate-us prompt, so that test
            // sees the movie that just launched.
            playerPersistence.movieCount.Value++;

            secretMovieModel = new SecretMovieModel();
            bool haveSecretItem = false;
            // Resetting the flag on every entry keeps a previous launch's value out of the income
            // calculation and out of Claim.
            discoverNew = false;
            if (haveSecretItem)
            {
                if (!Persistence.Exists("SecretMovie/" + secretMovieModel.G2U_ID))
                {
                    discoverNew = true;
                    Persistence.SaveToString(secretMovieModel.starReward, tempStar);
                    Persistence.SaveToString(true, "SecretMovie/" + secretMovieModel.G2U_ID);
                }
            }

            // The income is computed from the same studio and flag that Claim uses later. Claim
            // makes its own call, so the stored value and the granted bonus come from separate
            // calls.
            Persistence.SaveToString(studio.GetIncomeByDirector(discoverNew), tempCoin);
            Persistence.SaveToString(studio.GetIncomeByDirector(discoverNew), tempExp);

            view.Open(studio, haveSecretItem, secretMovieModel);
            // Every subscription goes into disposables, which OnExit clears. Each opening
            // therefore starts with a fresh set of handlers instead of stacking them on top of
            // earlier ones.
            view.claimBtn.OnClickAsObservable().Subscribe(_ => {
                Close();
            })
            .AddTo(disposables);

            view.shareBtn.OnClickAsObservable().Subscribe(_ => {
                Share();
            })
            .AddTo(disposables);

            // The skip button hides itself once the view has skipped, so it can be used only once
            // per opening.
            view.skipBtn.OnClickAsObservable().Subscribe(_ => {
                view.Skip();
                view.skipBtn.gameObject.SetActive(false);
            })
            .AddTo(disposables);
        }

        public override void OnExit(TransitionCause cause, TransitionType type)
        {
            base.OnExit(cause, type);
            if (disposables.Count > 0) disposables.Clear();
            view.Close();
            // Claim runs on every exit, whatever the cause, not only after the claim button.
            // Rewards are therefore granted whenever this state is left.
            Claim();
        }
        void Close()
        {
            // This call only starts the state change. The reward itself is granted afterwards in
            // OnExit through Claim.
            FSM.Instance.GoToClearState(FSM.Instance.stateBuilding[StateBuilding.STUDIO], TransitionType.Building);
            SoundEffect.Instance.PlaySound(ButtonClick);
        }

        void Claim()
        {
            // The tutorial hook is one-shot: it is cleared after running so a later launch does
            // not fire it again.
            if (tutorialCallback != null)
            {
                tutorialCallback();
                tutorialCallback = null;
            }

            Persistence.Delete(tempCoin);
            Persistence.Delete(tempExp);
            // The bonus appears at the claim button's position and uses the studio's number, so it
            // is tied to the studio that launched.
            BonusPresenter.Instance.AppearBonus_Movie(studio.GetIncomeByDirector(discoverNew),studio.studioNumber,view.claimBtn.transform.position);
            viewBuilding.finishStudio(studio);
            studioPresenter.ProgressCount.Value--;
            // The prompt appears only for movie counts 1 to 20 that are multiples of the
            // multiplier. With a multiplier of 5, counts 5, 10, 15 and 20 trigger it; count 25
            // does not.
            if (playerPersistence.movieCount.Value <= 20 && playerPersistence.movieCount.Value > 0 && playerPersistence.movieCount.Value % Database.World.rateUsMultiplier == 0)
            {
                playerPersistence.RateUs();
            }

            // The star bonus and its temporary key apply only when OnEnter marked a new discovery
            // for this launch.
            if (discoverNew)
            {
                BonusPresenter.Instance.AppearBonusStar(secretMovieModel.starReward, ItemTypes.STUDIO, "SECRETMOVIE", view.claimBtn.transform.position);
                Persistence.Delete(tempStar);
            }
        }

        bool secretItem()
        {
            Talent[] valueTalent = studio.featuring.Value;
            bool[] secretItemCheck = new bool[Database.SecretItems[0].talents.Length];
            for (int i = 0; i < Database.SecretItems.Count; i++)
            {
                bool finish = true;
                for (int j = 0; j < secretItemCheck.Length; j++)
                {
                    secretItemCheck[j] = false;
                }
                secretMovieModel = Database.SecretItems[i];
                if (SecretItemPersistence.Instance.SecretItemSave.Contains(secretMovieModel.G2U_ID)) continue;
                int secretTalentCounter = 0;
                for (int j = 0; j < secretMovieModel.talents.Length; j++)
                {
                    if (secretMovieModel.talents[j] == "NONE") { secretTalentCounter++; }
                }
                if ((secretMovieModel.talents.Length - secretTalentCounter) != valueTalent.Length) continue;
                for (int j = 0; j < secretMovieModel.genre.Length; j++)
                {
                    if (secretMovieModel.genre[j] == studio.genre.Value.name.ToUpper() || secretMovieModel.genre[j] == "ANY")
                    {
                        for (int k = 0; k < secretMovieModel.talents.Length; k++)
                        {
                            if (secretMovieModel.talents[k] == "NONE")
                            {
                                secretItemCheck[k] = true;
                                continue;
                            }
                            for (int l = 0; l < valueTalent.Length; l++)
                            {
                                if (secretMovieModel.talents[k] == valueTalent[l].model.G2U_ID)
                                {
                                    secretItemCheck[k] = true;
                                    break;
                                }
                                else secretItemCheck[k] = false;
                            }
                        }
                    }
                    else if (secretMovieModel.genre[j] == "NONE")
                    {
                        break;
                    }
                }
                for (int j = 0; j < secretItemCheck.Length; j++)
                {
                    if (secretItemCheck[j] == false)
                    {
                        finish = false;
                    }
                }
                if (finish)
                {
                    return true;
                }
            }
            secretMovieModel = new SecretMovieModel();
            return false;
        }

        void Share()
        {
            SoundEffect.Instance.PlaySound(ButtonClick);
        }
    }
}

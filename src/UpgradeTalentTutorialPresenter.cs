/*
 * Runs three one-time talent tutorials: upgrading the first talent, hiring and levelling the
 * second, and hiring the third. InitStart reads a persisted key for each tutorial and then does
 * one of three things: starts the tutorial now, subscribes to a trigger that starts it later (the
 * director level, the coin balance, or the static onHireThird event), or re-saves the key. Each
 * tutorial chains view text callbacks with button subscriptions held in four CompositeDisposables.
 * Clearing a group at a stage change stops that stage's handlers from firing. The first and second
 * tutorials end when the talent's level reaches 10, which saves the key and starts evoTutor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MovementEffects;

namespace Belvovia
{
	public class UpgradeTalentTutorialPresenter : MonoBehaviour, InitializerStart
	{
		public UpgradeTalentTutorialView view;
		public EvolveTutorialPresenter evoTutor;
		public PageSelectionView pageSelectionTutorial;
		public PageSelectionView realPageSelection;
		/// <summary>
		/// InitStart treats the existence of a key as that tutorial being done, and SaveTutorial
		/// writes true under it.
		/// </summary>
		private string startTutorialKey = "tutorial/upgradetalentstartkey";
		private string startSecondHireTutorialKey = "tutorial/upgradesecondtalentstartkey";
		private string thirdHireTutorialKey = "tutorial/hirethirdtutorialkey";

		private FSM fsm
		{
			get
			{
				return FSM.Instance;
			}
		}

		private TalentTablePresenter talentPres
		{
			get
			{
				return TalentTablePresenter.Instance;
			}
		}

		public delegate void HireThirdTalent();

		/// <summary>
		/// InitStart subscribes HireThirdTalentTutorial here only while the third key is missing,
		/// and the handler unsubscribes itself, so it runs at most once per subscription.
		/// </summary>
		public static event HireThirdTalent onHireThird;

		public static void HireThirdTutorial()
		{
			if (onHireThird != null)
			{
				onHireThird();
			}
		}

		/// <summary>
		/// This group is shared by the opening, first-upgrade and third-hire handlers, so clearing
		/// it in Finish, delayStartTutorial or the third tutorial's close click drops every
		/// subscription in it.
		/// </summary>
		private CompositeDisposable disposable = new CompositeDisposable();
		private CompositeDisposable giveCoinDisposable = new CompositeDisposable();
		private CompositeDisposable changePageDisposable = new CompositeDisposable();
		private CompositeDisposable secondTalentDisposable = new CompositeDisposable();

		/// <summary>
		/// Holds the dialogue index stepped by the convo button in delayStartTutorial. The page
		/// button resets it to 16, so the next click shows tutorial_17.
		/// </summary>
		private int counter = 21;

		/// <summary>
		/// Handles the first, second and third tutorial keys in that order, then invokes callback
		/// synchronously whichever tutorials were started.
		/// </summary>
		public void InitStart(Action callback)
		{

			if (view.building.unlocked)
			{
				if (!Persistence.Exists(startTutorialKey))
				{
					OpeningConvoTutorial(false);
				}
				else
				{
					SaveTutorial(startTutorialKey);
				}
			}
			else
			{
				if (!Persistence.Exists(startTutorialKey))
				{
					// This is the director level whose entry unlocks "Academy". If the player is
					// already above it while the key is missing, no trigger is set this session.
					int lv = Array.Find(Database.DirectorLevel.ToArray(), w => w.unlocks == "Academy").level;

					if (PlayerPersistence.Instance.directorLevel.Value <= lv)
					{
						// Fires whenever the level equals lv and opens the convo with
						// disableMasking true, which is the popup path.
						PlayerPersistence.Instance.directorLevel.Where(w => w == lv).Subscribe(_ =>
							{
								GlobalGameEvent.OnSendDesignTutorial(ProgressionEvent.Evolve, false);
								OpeningConvoTutorial(true);
							}).AddTo(disposable);
					}
				}
				else
				{
					SaveTutorial(startTutorialKey);
				}
			}

			if (!Persistence.Exists(startSecondHireTutorialKey))
			{

				// While the second talent is hidden, the coin balance is watched. Once coins reach
				// its hire price, the watcher is removed and the director popup's tutorial
				// callback is set to LevelUpBtnPressSecondTalent.
				if (talentPres.talents[1].status.Value == TalentStatus.HIDE)
				{
					PlayerPersistence.Instance.coin.Subscribe(coin =>
						{
							if (coin >= talentPres.talents[1].hirePrice.Value)
							{
								secondTalentDisposable.Clear();
								Belvovia.PopUp.DirectorPopUpPresenter.Instance.tutorialCallback = LevelUpBtnPressSecondTalent;
							}
						}).AddTo(secondTalentDisposable);
				}
				else
				{
					// If the second talent is already visible but another building is shown, the
					// page-selection overlay guides the player to building 2 first.
					if (fsm.buildingNumber.Value != 2)
					{
						SecondTalentHireInitTutorial();
					}
					else
					{
						StartSecondHireTutorial();
					}
				}
			}
			else
			{
				SaveTutorial(startSecondHireTutorialKey);
			}

			if (!Persistence.Exists(thirdHireTutorialKey))
			{
				onHireThird += HireThirdTalentTutorial;

				// The Count guard avoids indexing a third talent that does not exist.
				if (talentPres.talents.Count > 2 && talentPres.talents[2].status.Value != TalentStatus.HIDE)
				{
					HireThirdTutorial();
				}
			}
			else
			{
				SaveTutorial(thirdHireTutorialKey);
			}

			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Runs from the director popup. If the talent is still hidden, tutorial_30 is shown and,
		/// on close, the same building-2 routing as InitStart is used. Otherwise the tutorial is
		/// marked done.
		/// </summary>
		public void LevelUpBtnPressSecondTalent()
		{
			if (talentPres.talents[1].status.Value == TalentStatus.HIDE)
			{
				GlobalGameEvent.OnSendDesignTutorial(ProgressionEvent.HireSecond, false);
				view.openText("tutorial_30", false, true, () =>
					{
						secondTalentDisposable.Clear();
						fsm.isMenuSection.Value = true;

						if (fsm.buildingNumber.Value != 2)
						{
							SecondTalentHireInitTutorial();
						}
						else
						{
							StartSecondHireTutorial();
						}
					}, TutorialConvo.NORMAL);
			}
			else
			{
				SaveTutorial(startSecondHireTutorialKey);
			}
		}

		public void HireThirdTalentTutorial()
		{
			GlobalGameEvent.OnSendDesignTutorial(ProgressionEvent.ThirdSlot, false);
			onHireThird -= HireThirdTalentTutorial;

			view.skipTextBtn.OnClickAsObservable().Subscribe(_ =>
				{
					view.skipText();
				}).AddTo(disposable);
			
			view.openText("tutorial_37", true, false, null, TutorialConvo.NORMAL);

			view.smallConvoButton.OnClickAsObservable().Subscribe(_ =>
				{
					view.CloseText();
					GlobalGameEvent.OnSendDesignTutorial(ProgressionEvent.ThirdSlot, true);
					SelectStudioPresenter.Instance.studios[1].TutorialThirdTalent();
					disposable.Clear();
				}).AddTo(disposable);

			// The key is saved as soon as the text opens, not when the convo button is clicked.
			SaveTutorial(thirdHireTutorialKey);
		}


		/// <summary>
		/// Copies the visibility of the real page dots and indicators onto the tutorial overlay,
		/// then forces dot 2 and the hand pointer on. The overlay arrays must be at least as long
		/// as the real ones.
		/// </summary>
		private void SecondTalentHireInitTutorial()
		{
			view.smallBlackPanel.SetActive(true);
			pageSelectionTutorial.gameObject.SetActive(true);

			for (int i = 0; i < realPageSelection.dots.Length; i++)
			{
				pageSelectionTutorial.dots[i].transform.parent.gameObject.SetActive(realPageSelection.dots[i].gameObject.activeInHierarchy);
				pageSelectionTutorial.indicator[i].SetActive(realPageSelection.indicator[i].activeInHierarchy);

				if (i == 2)
				{
					pageSelectionTutorial.dots[i].gameObject.SetActive(true);
					view.handPage.SetActive(true);
				}
			}

			// This runs once, because the handler clears changePageDisposable after scrolling to
			// building 2 and starting the hire step.
			view.pageSelectionBtn.OnClickAsObservable().Subscribe(a =>
				{
					view.smallBlackPanel.SetActive(false);

					if (!fsm.isMenuSection.Value)
					{
						fsm.isMenuSection.Value = true;
					}

					BuildingScrollSnap.Instance.GotoBuilding(2);
					pageSelectionTutorial.gameObject.SetActive(false);
					view.handPage.SetActive(false);
					talentPres.talents[0].disableUpgrade();
					StartSecondHireTutorial();

					if (!changePageDisposable.IsDisposed)
					{
						changePageDisposable.Clear();
					}
				}).AddTo(changePageDisposable);
		}

		/// <summary>
		/// Locks horizontal scrolling and sets the TUTORIAL status before either branch.
		/// </summary>
		private void StartSecondHireTutorial()
		{
			PlayerPersistence.Instance.gameStatus = GameStatus.TUTORIAL;
			BuildingScrollSnap.Instance.rect.GetComponent<ScrollRect>().horizontal = false;

			if (talentPres.talents[1].status.Value == TalentStatus.HIDE)
			{
				talentPres.talents[0].disableUpgrade();
				talentPres.talents[1].GetItemView.handHire.SetActive(true);
				talentPres.talents[1].GetItemView.hireBtn_empty.OnClickAsObservable().Subscribe(_ =>
					{
						view.SwapText("tutorial_31", false, MaskingTalent.NONE, true, UpgradeCharismaTutorial);
					}).AddTo(secondTalentDisposable);
			}
			else
			{
				// The tutorial runs only if (10 - level) + charisma is at least 5 and level is
				// below 10. For example, level 7 with charisma 2 gives 3 + 2 = 5, so it runs;
				// level 9 with charisma 3 gives 4, so it is marked done.
				if (((10 - talentPres.talents[1].level.Value) + talentPres.talents[1].charisma.Value) >= 5 && talentPres.talents[1].level.Value < 10)
				{
					view.openText("tutorial_31", false, true, UpgradeCharismaTutorial, TutorialConvo.NORMAL);
				}
				else
				{
					SaveTutorial(startSecondHireTutorialKey);
				}
			}


		}

		public void UpgradeCharismaTutorial()
		{

			// Spawns only the coin shortfall up to tutorialEvolveBonus, at y 1.25 in the menu
			// section or 1.5 otherwise.
			if (!PlayerPersistence.Instance.IsEnough(CostType.COIN, Database.World.tutorialEvolveBonus))
			{
				Bonus.BonusPresenter.Instance.AppearCoinManyTutorial(Database.World.tutorialEvolveBonus - PlayerPersistence.Instance.coin.Value, new Vector2(0, 1 + (FSM.Instance.isMenuSection.Value ? 0.25f : 0.5f)));
			}

			talentPres.talents[1].upgradeCharismaOnly();
			PlayerPersistence.Instance.gameStatus = GameStatus.TUTORIALSECONDEVOLVE;

			// The second tutorial ends when the talent reaches level 10.
			talentPres.talents[1].level.Where(w => w >= 10).Subscribe(_ =>
				{
					FinishSecondTalent();
				}).AddTo(secondTalentDisposable);
		}

		/// <summary>
		/// With disableMasking the opening text opens in popup style after a 0.5 s coroutine, and
		/// the director popup's callback advances it. Without it, the text opens at once with a
		/// claim hand and the convo button advances it.
		/// </summary>
		public void OpeningConvoTutorial(bool disableMasking = false)
		{
			view.skipTextBtn.OnClickAsObservable().Subscribe(_ =>
				{
					view.skipText();
				}).AddTo(disposable);

			if (disableMasking)
			{
				view.BackToDefault();
				Timing.RunCoroutine(firstConvo(), "firstconvo");
				PopUp.DirectorPopUpPresenter.Instance.tutorialCallback = () =>
					{
						LevelUpBtnPressFirstTalent(disableMasking);
					};
			}
			else
			{
				view.openText("tutorial_14", false, disableMasking, null, TutorialConvo.NORMAL);
				view.handClaim.SetActive(true);

				view.smallConvoButton.OnClickAsObservable().Subscribe(w =>
					{
						LevelUpBtnPressFirstTalent(disableMasking);
					}).AddTo(disposable);
			}
		}

		private void LevelUpBtnPressFirstTalent(bool disableMasking)
		{


			view.handClaim.SetActive(false);

			if (disableMasking)
			{
				// This path closes the popup text and waits 0.45 s, behind the black panel, before
				// showing tutorial_15.
				Timing.RunCoroutine(changeConvo(), "changeconvo");
			}
			else
			{
				view.SwapText("tutorial_15", false, MaskingTalent.NONE, true, StartTutorial);
			}
		}

		private IEnumerator<float> changeConvo()
		{
			view.CloseText();
			view.smallBlackPanel.SetActive(true);
			yield return Timing.WaitForSeconds(0.45f);
			view.openText("tutorial_15", false, true, StartTutorial, TutorialConvo.NORMAL);
		}

		private IEnumerator<float> firstConvo()
		{
			yield return Timing.WaitForSeconds(0.5f);
			view.openText("tutorial_14", false, true, () =>
				{

					view.handClaim.SetActive(true);

				}, TutorialConvo.POPUP);
		}

		public void StartTutorial()
		{
			Timing.RunCoroutine(delayStartTutorial());
		}

		private IEnumerator<float> delayStartTutorial()
		{


			// All three groups are cleared first so the opening-convo button handlers stop and
			// only the handlers below respond.
			disposable.Clear();
			giveCoinDisposable.Clear();
			changePageDisposable.Clear();

			view.pageTutorialOpen();

			view.pageSelectionBtn.OnClickAsObservable().Subscribe(a =>
				{
					BuildingScrollSnap.Instance.GotoBuilding(2);

					if (!fsm.isMenuSection.Value)
					{
						fsm.isMenuSection.Value = true;
					}

					PlayerPersistence.Instance.gameStatus = GameStatus.TUTORIAL;
					BuildingScrollSnap.Instance.rect.GetComponent<ScrollRect>().horizontal = false;
					view.movetoAcademyTutorial();
					counter = 16;
					pageSelectionTutorial.gameObject.SetActive(false);
					view.handPage.SetActive(false);

					if (!changePageDisposable.IsDisposed)
					{
						changePageDisposable.Clear();
					}
				}).AddTo(changePageDisposable);

			view.smallConvoButton.OnClickAsObservable().Subscribe(_ =>
				{
					counter++;

					// Clicks 17 and 18 mask the button and the upgrade area. Click 19 hands
					// control to the upgrade step, and any other value shows plain text.
					if (counter == 17)
					{
						view.SwapText("tutorial_" + counter, false, MaskingTalent.BUTTON, false, null);
					}
					else if (counter == 18)
					{
						view.SwapText("tutorial_" + counter, false, MaskingTalent.UPGRADE, false, null);
					}
					else if (counter == 19)
					{
						view.SwapText("tutorial_" + counter, false, MaskingTalent.NONE, true, () =>
							{
								view.upgradeTalentTutorial();

								// Closes the text after the first upgrade, when the level passes
								// 1, then drops this watcher.
								talentPres.talents[0].level.Where(count => count > 1).Subscribe(w =>
									{
										view.CloseText();
										giveCoinDisposable.Clear();
									}).AddTo(giveCoinDisposable);

								// Tops up coins to tutorialBonus the same way
								// UpgradeCharismaTutorial does.
								if (!PlayerPersistence.Instance.IsEnough(CostType.COIN, Database.World.tutorialBonus))
								{
									Bonus.BonusPresenter.Instance.AppearCoinManyTutorial(Database.World.tutorialBonus - PlayerPersistence.Instance.coin.Value, new Vector2(0, 1 + (FSM.Instance.isMenuSection.Value ? 0.25f : 0.5f)));
								}

								talentPres.talents[0].upgradePhysicalOnly();
							});
					}
					else
					{
						view.SwapText("tutorial_" + counter, false, MaskingTalent.NONE, false, null);
					}
				}).AddTo(disposable);

			// The skip handler and page overlay appear 0.2 s after the convo handlers are
			// registered.
			yield return Timing.WaitForSeconds(0.2f);
			view.skipTextBtn.OnClickAsObservable().Subscribe(_ =>
				{
					view.skipText();
				}).AddTo(disposable);
			
			pageSelectionTutorial.gameObject.SetActive(true);

			for (int i = 0; i < realPageSelection.dots.Length; i++)
			{
				pageSelectionTutorial.dots[i].transform.parent.gameObject.SetActive(realPageSelection.dots[i].gameObject.activeInHierarchy);
				pageSelectionTutorial.indicator[i].SetActive(realPageSelection.indicator[i].activeInHierarchy);

				if (i == 2)
				{
					pageSelectionTutorial.dots[i].gameObject.SetActive(true);
					view.handPage.SetActive(true);
				}
			}

			// The first tutorial finishes when talent 0 reaches level 10.
			talentPres.talents[0].level.Where(count => count >= 10).Subscribe(_ =>
				{
					Finish();
				}).AddTo(disposable);

		}

		/// <summary>
		/// Restores NORMAL status and starts the evolve tutorial for talent index 0 before saving
		/// the key and dropping the shared handlers.
		/// </summary>
		public void Finish()
		{
			PlayerPersistence.Instance.gameStatus = GameStatus.NORMAL;
			evoTutor.startEvoTutorial(0, false);
			SaveTutorial(startTutorialKey);
			disposable.Clear();
		}

		public void FinishSecondTalent()
		{
			talentPres.talents[1].GetItemView.handHire.SetActive(false);
			view.CloseText();
			// Hands off to the evolve tutorial for talent index 1, passing true, unlike Finish.
			evoTutor.startEvoTutorial(1, true);
			SaveTutorial(startSecondHireTutorialKey);
			secondTalentDisposable.Clear();
		}

		public void SaveTutorial(string tutorial)
		{
			Persistence.SaveToString<bool>(true, tutorial);
		}
	}

}

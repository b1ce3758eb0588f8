/*
 * Shows the end-of-stage result and sends the player on, as one state of the ZombieScene state
 * machine. OnStart reads the TelopData handed over by the previous state, records whether the
 * stage was won, and routes result-panel button presses to OnClickButton. OnUpdate waits for the
 * falling sequence to end. Then it either plays the result panel, when the next scene is
 * ZombieScene, or loads the next scene straight away. Button presses later pass through
 * OnClickButton, which may show an interstitial before _NextScene advances the stage and loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.Ad;
using Client.Framework.InputDevice;
using Client.Framework.Localization;
using Client.Framework.Vender;
using Client.Framework.Sounds;
using Client.Framework.Server;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Route;
using Client.Game.Controller.Infection;
using Client.Game.View.UI;
using DG.Tweening;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneResult : FSMState<ZombieScene>
	{
		/// <summary>
		/// True only when the stage ended as Infected, which counts as a win here. It drives the
		/// coin award, the stage advance and the store dialog.
		/// </summary>
		bool result;
		/// <summary>
		/// Set only by the Play button. _NextScene advances the stage only when this and result are
		/// both true, so Retry replays the same stage.
		/// </summary>
		bool nextStage;
		string nextScene;

		/// <summary>
		/// Stages on which a won result may bring up the store dialog.
		/// </summary>
		List<int> reviewDialogStageList;

		public SceneResult()
		{
			nextScene = string.Empty;

			reviewDialogStageList = new List<int> { 7, 18, 29 };
		}

		public override void OnStart(object param)
		{
			Debug.Log("SceneResult.OnStart");
			entity.resultContainer.onClick = OnClickButton;
			Screen.fullScreen = false;

			entity.menuContainer.SetActive(false);

			var data = (ZombieScene.TelopData)param;
			nextScene = data.nextScene;
			result = data.telopType == ZombieScene.TelopData.TelopType.Infected;

			StageProgressManager
			.Instance
			.AddResult(entity.currentStage, result);

			entity.step = 0;
		}

		public override void OnUpdate()
		{
			HumanActorManager.Instance.OnUpdate();

			switch (entity.step)
			{
			case 0:
				// Waits until either the player's tile starts falling or SceneTelop's fall
				// sequence sets gameend.
				if (HumanActorManager.Instance.inputActor.currentTile.falling || entity.gameend)
				{
					if (nextScene == "ZombieScene")
					{
						bool showReviewDialog = true;

						if (reviewDialogStageList.Contains(entity.currentStage))
						{
							if (result)
							{
								// The saved flag limits how often the dialog appears. The first
								// and third callbacks set AndroidReview to 1, but the empty second
								// callback leaves it at 0, so the dialog can appear again on a
								// later listed stage.
								if (PlayerPrefsEx.GetInt(GameConfig.SaveKey.AndroidReview.ToString(), 0) == 0)
								{
									// When the dialog is shown here, resultContainer.Play is told
									// not to offer its own.
									showReviewDialog = false;
									entity.reviewDialog.Show(() =>
									{
										PlayerPrefsEx.SetInt(GameConfig.SaveKey.AndroidReview.ToString(), 1);
										Application.OpenURL(GameConfig.StoreURL);
									},
									() =>
									{
									},
									()=>
									{
										PlayerPrefsEx.SetInt(GameConfig.SaveKey.AndroidReview.ToString(), 1);
									});
								}
							}
						}

						HumanActor userActor = HumanActorManager.Instance.inputActor;
						// The player's recorded times are appended to the record frame's existing
						// list.
						foreach (int recordTime in userActor.recordTimeList)
						{
							entity.resultContainer.recordFrame.recordTimeList.Add(recordTime);
						}
						entity.resultContainer.recordFrame.stageIndex = entity.currentStage;
						entity.resultContainer.recordFrame.deadCount = HumanActorManager.Instance.GetBlackCount();

						int plusCoin = 0;
						if (result)
						{
							PlayerPrefsEx.AddInt(GameConfig.SaveKey.TotalInfectCount.ToString(), HumanActorManager.Instance.GetBlackCount() - 1);

							// Worked example: with humanTotalCount 12, an Open stage pays 11
							// coins, and any other status pays (int)(11 * 0.5) = 5, truncated. A
							// loss pays 0.
							if (entity.stageClearStatus == StageInfo.Result.Open)
							{
								plusCoin = entity.humanTotalCount - 1;
							}
							else
							{
								plusCoin = (int)((entity.humanTotalCount - 1) * 0.5f);
							}
						}

						entity.uiCanvas.SetActive(false);
						// The completion callback shows the banner and sets exitCoroutine. The
						// player then leaves through OnClickButton.
						entity.resultContainer.Play(result, entity.currentStage, nextScene == "ZombieScene", plusCoin, showReviewDialog, () =>
						{
							AdMob.Instance.ShowBanner(true);
							entity.exitCoroutine = true;
						});
					}
					else
					{
						// No result panel is shown for other scenes. From InterstitialMinStage on,
						// the load runs only inside the interstitial's callback.
						if (entity.currentStage >= ZombieScene.InterstitialMinStage)
						{
							AdMob.Instance.ShowInterstitial(()=>
							{
								SceneManager.Instance.Load(nextScene, 0.5f, "ColorFadeTransition");
							});
						}
						else
						{
							SceneManager.Instance.Load(nextScene, 0.5f, "ColorFadeTransition");
						}
					}
					// Moving to step 1, which does nothing, makes this block run only once.
					entity.step++;
				}
				break;

			case 1:
				break;
			}
		}

		private void _NextScene(string nextScene)
		{
			if (nextScene == "ZombieScene")
			{					
				// Example: winning stage 5 and pressing Play sets the current stage to 6.
				if (result && nextStage)
				{
					StageInfo.Instance.SetCurrentStage(StageInfo.Instance.GetCurrentStage() + 1);
				}
				// MovieInterval drops by one on each return to ZombieScene and stops at zero.
				int movieInterval = PlayerPrefsEx.GetInt(GameConfig.SaveKey.MovieInterval.ToString(), 0);
				if (movieInterval > 0)
				{
					PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(), movieInterval - 1);
				}
			}

			SceneManager.Instance.Load(nextScene, 0.5f, "ColorFadeTransition");
		}

		private void OnClickButton(ResultContainer.Result result)
		{
			switch (result)
			{
			case ResultContainer.Result.Play:
				nextStage = true;
				if (entity.currentStage >= ZombieScene.InterstitialMinStage)
				{
					AdMob.Instance.ShowInterstitial(()=>
					{
						_NextScene(nextScene);
					});
				}
				else
				{
					_NextScene(nextScene);
				}
				break;
			case ResultContainer.Result.Retry:
				if (entity.currentStage >= ZombieScene.InterstitialMinStage)
				{
					AdMob.Instance.ShowInterstitial(()=>
					{
						_NextScene(nextScene);
					});
				}
				else
				{
					_NextScene(nextScene);
				}
				break;
			case ResultContainer.Result.ToStageSelect:
				// Unlike Play and Retry, stage select goes through an interstitial whatever the
				// stage.
				AdMob.Instance.ShowInterstitial(()=>
				{
					SceneManager.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
				});
				break;
			}
		}
			
		public override void OnDestroy()
		{
		}

		public override void OnTouched(int type, int value)
		{

		}
	}
}

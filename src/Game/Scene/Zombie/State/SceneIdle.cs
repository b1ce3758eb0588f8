/*
 * Main play state of the ZombieScene state machine. Each unpaused frame it advances the human
 * actors, judges the outcome with _IsGameState, and on clear or failure fills a TelopData, records
 * score and result, picks the next scene and switches to the Telop state with Result as the state
 * after it. While the wind-up touch is held it also calls the route controller's WindUpRouteLog at
 * most once per 0.1 s.
 */
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Framework.InputDevice;

using UnityEngine;
using Client.Game.View.Common;
using Client.Game.Controller.Actors;
using Client.Framework.Scripts;
using Client.Framework.Sounds;
using Client.Game.Controller.Infection;
using Client.Framework.Localization;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneIdle : FSMState<ZombieScene>
	{
		bool loaded = false;

		public SceneIdle()
		{
		}

		public override void OnStart(object param)
		{
			entity.menuContainer.SetActive(true);
		}

		/// <summary>
		/// ゲーム状態を判定
		/// 0:継続
		/// 1:クリア
		/// -1:失敗
		/// </summary>
		/// <returns>The game state.</returns>
		private int _IsGameState()
		{
			// An actor still exiting keeps the game running, taking precedence over every fail and
			// clear check below.
			if(SceneSingleton<HumanActorManager>.Instance.firstExitActor != null)
			{
				return 0;
			}
			if(entity.routeController.playerDead == true)
			{
				return -1;
			}
			if(entity.currentLife <= 0)
			{
				return -1;
			}
			if(entity.debugResult > 0)
			{
				return 1;
			}
			// When time runs out or no humans remain, the stage counts as cleared only if the
			// black count has reached clearBlackCount.
			if(entity.restTime <= 0 || 0 >= SceneSingleton<HumanActorManager>.Instance.GetRestHumanCount())
			{
				return (SceneSingleton<HumanActorManager>.Instance.GetBlackCount() >= entity.clearBlackCount) ? 1 : -1;
			}
			return 0;
		}

		public override void OnUpdate()
		{
			if(entity.pause == true)
			{
				return;
			}
			SceneSingleton<HumanActorManager>.Instance.OnUpdate();

			int resultType = _IsGameState();
			if(0 != resultType)
			{
				ZombieScene.TelopData data = new ZombieScene.TelopData();
				data.nextState = ZombieScene.State.Result.ToString();
				entity.currentStage = StageInfo.Instance.GetCurrentStage();
				if(1 == resultType)
				{
					entity.clearFlag = 1;

					entity.stageClearStatus = StageInfo.Instance.GetResult(entity.currentStage);
					// Score is the black count minus one as a whole percentage of firstWhiteCount
					// with integer division: 8 black against 20 first white gives 7*100/20 = 35. A
					// firstWhiteCount of 0 throws here.
					var resultScore = SceneSingleton<HumanActorManager>.Instance.GetBlackCount()-1;
					var resultPer = ((100*resultScore)/entity.firstWhiteCount);

					data.telopType = ZombieScene.TelopData.TelopType.Infected;
					data.title = "Infected.";
					data.mission = GameSingleton<LocalizeManager>.Instance.GetText("MAIN_TELOP_RESULT_PER", resultPer);
					StageInfo.Instance.SetScore(entity.currentStage, resultPer)	;
					StageInfo.Instance.SetResult(entity.currentStage, StageInfo.Result.Clear);
					Debug.Log("SetResult stage:" + entity.currentStage + " / reuslst:" + StageInfo.Instance.GetResult(entity.currentStage));

					// Only a clear at or beyond the furthest stage reached moves progress forward;
					// replaying an earlier stage goes straight back to ZombieScene.
					if (StageInfo.Instance.GetForwordStage() <= StageInfo.Instance.GetCurrentStage())
					{
						// エンディングチェック
						if (StageInfo.Instance.SetForwordStage(StageInfo.Instance.GetCurrentStage() + 1))
						{
							// 10をクリアしたのでエンディングへ
							GameSingleton<SoundManager>.Instance.StopBGM();
							data.nextScene = "EndingScene";
						}
						else if (StageInfo.Instance.GetCurrentStage() + 1 == 10
							&& SceneSingleton<ScriptEngine>.Instance.IsExistLabel("StageSelectSceneStage10"))
						{
							// 10Stage目クリア後
							data.nextScene = "StageSelectScene";
						}
						else
						{
							data.nextScene = "ZombieScene";
						}
					}
					else
					{
						data.nextScene = "ZombieScene";
					}
				}
				else
				{
					entity.clearFlag = 2;

					data.telopType = ZombieScene.TelopData.TelopType.Failed;
					data.title = "Failed.";
					data.mission = string.Empty;
					if (StageInfo.Instance.GetForwordStage() <= StageInfo.Instance.GetCurrentStage())
					{
						data.nextScene = "ZombieScene";
					}
					else
					{
						data.nextScene = "ZombieScene";
					}
				}
				entity.fsmController.ChangeState(ZombieScene.State.Telop.ToString(), data);
			}
			if(entity.onWindUpPress == true)
			{
				entity.windUpInterval+=Time.deltaTime;
				
				// Holding accumulates time and returns until more than 0.1 s has passed, then
				// resets it, so the route log rewinds one call per interval.
				if(entity.windUpInterval <= 0.1f)
				{
					return;
				}
				
				entity.windUpInterval = 0.0f;
				entity.routeController.WindUpRouteLog();			
			}
		}

		public override void OnDestroy()
		{
		}

		public override void OnTouched(int type, int value)
		{
			if(type == (int)ZombieScene.TouchType.WindUp)
			{
				// Value 1 means pressed; the flag is mirrored to the actor manager and the slide
				// arrows are hidden while it is held.
				entity.onWindUpPress = (value == 1);
				SceneSingleton<HumanActorManager>.Instance.windUp = entity.onWindUpPress;
				SceneSingleton<SlideArrowContainer>.Instance.SetActive(!entity.onWindUpPress);
			}
			else if(type == (int)ZombieScene.TouchType.ViewAll)
			{
				entity.onViewAll = entity.viewToggle.pressed;
			}
			else if(type == (int)ZombieScene.TouchType.Menu)
			{

			}
		}
	}
}

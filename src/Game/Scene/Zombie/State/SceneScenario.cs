/*
 * Opens a stage by showing the current stage's localized scenario text while the world is built,
 * then fades into play and sets up the stage counters. OnStart takes one of two paths. With
 * scenario text, it fades in and walks steps 1 to 4. Without text, it builds the world at once and
 * jumps to step 4 when CreateWorld calls back. Step 4 works out the clear target, total human
 * count and life from the actors. It then hands over to the Script state if a script label exists,
 * or otherwise to the Telop state with Idle as its next state.
 */
using System.Linq;
using Client.Framework.Core;
using Client.Framework.InputDevice;
using Client.Framework.Localization;
using Client.Framework.Scene;
using Client.Framework.Scripts;
using Client.Framework.Sounds;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Infection;
using UnityEngine;

namespace Client.Game.Scene.Zombie.State
{
	public class SceneScenario : FSMState<ZombieScene>
	{
		public override void OnStart(object param)
		{
			entity.menuContainer.SetActive(false);

			// Stage 0 is treated as stage 1, so the text key and stage data lookups begin at the
			// first stage.
			if (StageInfo.Instance.GetCurrentStage() == 0)
			{
				StageInfo.Instance.SetCurrentStage(1);
			}
		

			entity.timerText.gameObject.SetActive(false);

			string text = LocalizeManager.Instance.GetText(string.Format("SCENARIO_STAGE{0}", StageInfo.Instance.GetCurrentStage()));
			entity.scenarioContainer.SetText(text);
			if (!string.IsNullOrEmpty(text))
			{
				entity.step = 1;
				SceneManager.Instance.FadeIn(1f, "ColorFadeTransition");
			}
			else
			{
				// Step 0 idles until the CreateWorld callback jumps straight to step 4, skipping
				// the text display.
				entity.step = 0;
				entity.CreateWorld(()=>
				{
					entity.step = 4;
				});
			}
		}

		public override void OnUpdate()
		{
			switch (entity.step)
			{
			case 0:
				break;

			case 1:
				if (SceneManager.Instance.IsFading())
				{
					return;
				}
				entity.step ++;
				// time starts at 2 seconds and counts down in step 2 while the world is built. If
				// building takes longer than that, step 3 finds time already at or below zero and
				// fades out at once.
				entity.time = 2;
				entity.CreateWorld(()=>
				{
					entity.step ++;
				});
				break;

			case 2:
				entity.time -= Time.deltaTime;
				break;

			case 3:
				entity.time -= Time.deltaTime;
				// A touch cuts the remaining display time to 0.5 seconds but never lengthens it.
				if (InputManager.Instance.touchCount > 0 && entity.time > 0.5f)
				{
					entity.time = 0.5f;
				}
				if (entity.time <= 0)
				{
					SceneManager.Instance.FadeOut(1f, "ColorFadeTransition");
					entity.step ++;
				}
				break;

			case 4:
				if (SceneManager.Instance.IsFading())
				{
					return;
				}	
				
				entity.scenarioContainer.Hide();

				entity.timerText.gameObject.SetActive(true);
				SceneManager.Instance.FadeIn(0.5f, "ColorFadeTransition");

				SoundManager.Instance.PlayBGM(ZombieScene.BGMName);

				var stage = StageInfo.Instance.GetCurrentStage();
				ZombieScene.TelopData telopData = new ZombieScene.TelopData();
				telopData.telopType = ZombieScene.TelopData.TelopType.Start;
				telopData.title = string.Format("Infect{0}", stage);

				var stageData = StageInfo.Instance.GetStageModel(stage);

				entity.firstWhiteCount = HumanActorManager
				.Instance
				.actorList
				.Where(actor => actor.color == HumanActor.Color.White)
				.Count();

				// Integer division rounds the target down. Example: 15 white at clearPercent 60
				// plus 2 black gives 900 / 100 = 9, plus 2 = 11 black needed to clear.
				entity.clearBlackCount = 
					(entity.firstWhiteCount * stageData.clearPercent) / 100
					+
					HumanActorManager.Instance.blackActorList.Count;

				if (stageData.clearPercent == 100)
				{
					telopData.mission = LocalizeManager.Instance.GetText("MAIN_TELOP_MISSION_ALL");
				}
				else
				{
					telopData.mission = LocalizeManager.Instance.GetText("MAIN_TELOP_MISSION_PER", entity.clearBlackCount);
				}

				entity.humanTotalCount = entity.firstWhiteCount + HumanActorManager.Instance.blackActorList.Count;

				entity.gaugeContainer.SetTotalCount(entity.humanTotalCount);
				entity.gaugeContainer.SetClearCount(entity.clearBlackCount);
				entity.gaugeContainer.SetBlack(HumanActorManager.Instance.blackActorList.Count);
				entity.gaugeContainer.SetWhite(HumanActorManager.Instance.exitActorList.Count);

				// Example: with 17 actors in actorList and clearBlackCount 11, firstLife is 17 -
				// 11 + 1 = 7.
				entity.firstLife = HumanActorManager.Instance.actorList.Count - entity.clearBlackCount + 1;
				entity.currentLife = entity.firstLife;
				entity.restTime = stageData.time;

				string label = "GameSceneStage" + entity.currentStage.ToString();
				// When a script exists for this stage, the Script state takes over with no
				// TelopData. Otherwise the start telop plays and then moves to Idle.
				if (ScriptEngine.Instance.IsExistLabel(label))
				{
					entity.fsmController.ChangeState(ZombieScene.State.Script.ToString(), null);
				}
				else
				{
					telopData.nextState = ZombieScene.State.Idle.ToString();
					entity.fsmController.ChangeState(ZombieScene.State.Telop.ToString(), telopData);
				}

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

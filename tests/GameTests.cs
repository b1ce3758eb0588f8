/*
 * Plays stages end to end: each test boots the title on a fresh data path, opens the stage select
 * and starts a stage. It then drives the zombie scene with slides, taps and waits while polling
 * the state name of the scene's state machine. _Play marks the stage 6 and stage 10 tutorials as
 * seen and runs an optional prepare step before the stage select opens. Assertions read the scene,
 * the human actor manager and saved progress to follow clears, failures, retries, rewinding, speed
 * up, the menu and special tiles.
 */
using System;
using System.Linq;
using Client.Framework.Core;
using Client.Framework.Sounds;
using Client.Game;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Infection;
using Client.Game.Controller.Route;
using Client.Game.Scene;
using Client.Game.Scene.Zombie;
using Host;
using UnityEngine;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The stage play.</summary>
	[Collection("Engine")]
	public class GameTests
	{
		private readonly string dataPath = TestSupport.NewDataPath();

		/// <summary>Opens the stage through the stage select with the tutorials seen, after prepare; returns once it is in
		/// the given state.</summary>
		private Runner _Play(int stage, Action prepare = null, string state = "Idle")
		{
			var runner = Title(this.dataPath);
			// Setting the furthest stage first gives the requested stage a frame on the stage
			// select to start from.
			StageInfo.Instance.SetForwordStage(stage);
			// Both tutorial labels are marked seen so no script interrupts. prepare runs after
			// this, so a test that wants the stage 6 script sets its label back to 0 there.
			PlayerPrefsEx.SetInt("GameSceneStage6", 1);
			PlayerPrefsEx.SetInt("StageSelectSceneStage10", 1);
			prepare?.Invoke();
			OpenStageSelect(runner);
			runner.Execute("tap StageSelectScene._StartStage " + stage);
			// The test fails if the stage doesn't reach the wanted state within 10 seconds.
			Assert.True(WaitUntil(runner, () => _State() == state, 10f));
			return runner;
		}

		/// <summary>
		/// The null-conditional steps return null instead of throwing while no zombie scene is
		/// loaded, for example during a scene change.
		/// </summary>
		private static ZombieScene _Scene() => UnityEngine.Object.FindObjectOfType<ZombieScene>();

		private static string _State() => _Scene()?.fsmController?.CurrentState?.stateName;

		private static HumanActorManager _Actors() => HumanActorManager.Instance;

		[Fact]
		public void StagesArePlayedFromTheScenarioToClearOrFailAndLeftByTheResultButtons()
		{
			// This turns the blood effect back on and waits for the stage in its Scenario state
			// instead of Idle.
			var runner = this._Play(1, () => PlayerPrefsEx.SetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0), "Scenario");
			// The screen prints line breaks as \n escapes, so the scenario text is escaped the
			// same way before the match.
			Assert.Contains(Text("SCENARIO_STAGE1").Replace("\n", "\\n"), runner.Show());
			Assert.True(WaitUntil(runner, () => _State() == "Idle", 10f));
			var scene = _Scene();
			// Stage 1 starts with 3 townspeople, needs 4 infected to clear, and gives 1 life.
			Assert.Equal(new[] { 3, 4, 1 }, new[] { scene.firstWhiteCount, scene.clearBlackCount, scene.firstLife });
			// The player waits at a corner of the ring and the townspeople walk into it.
			Assert.True(WaitUntil(runner, () => _State() == "Result", 30f));
			runner.Wait(3f);
			Assert.Contains("Infected.", runner.Show());
			Assert.Equal(StageInfo.Result.Clear, StageInfo.Instance.GetResult(1));
			// A full clear scores 100, moves the furthest stage on to 2 and leaves 3 points saved.
			Assert.Equal(100, StageInfo.Instance.GetScore(1));
			Assert.Equal(2, StageInfo.Instance.GetForwordStage());
			Assert.Equal(3, PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString()));
			Assert.NotEmpty(scene.resultContainer.recordFrame.recordTimeList);
			// After the clear, tiles start to fall, but never the one under the player.
			Assert.Contains(scene.routeController.tiles, tile => tile.falling);
			Assert.False(_Actors().inputActor.currentTile.falling);

			// Left alone on stage 2, the townspeople escape through the exit and the player falls.
			runner.Execute("tap ResultContainer.OnClick Play");
			Assert.True(WaitUntil(runner, () => _State() == "Idle", 10f));
			Assert.True(WaitUntil(runner, () => _State() == "Result", 20f));
			// The failure ends with no lives left, and the player then reaches its Fall state.
			Assert.Equal(0, _Scene().currentLife);
			Assert.True(WaitUntil(runner, () => _Actors().inputActor.currentState == HumanActor.State.Fall, 5f));
			Assert.Contains("Failed.", runner.Show());
			// The failed stage keeps its Open result.
			Assert.Equal(StageInfo.Result.Open, StageInfo.Instance.GetResult(2));

			// Retried, the player slides into the corridor and infects the townspeople it meets.
			runner.Execute("tap ResultContainer.OnClick Retry");
			Assert.True(WaitUntil(runner, () => _State() == "Idle", 10f));
			var player = _Actors().inputActor;
			Vector3 start = player.currentTile.position;
			runner.Execute("slide up");
			runner.Wait(1.5f);
			// One slide up carries the player three tiles along the corridor.
			Assert.Equal(start + Vector3.up * 3f, player.currentTile.position);
			Assert.True(WaitUntil(runner, () => _State() == "Result", 20f));
			Assert.Equal(5, _Actors().GetBlackCount());
			Assert.Equal(4, _Scene().routeController.effectBloodList.Count);
			Assert.Contains("blackText: 5/3", runner.Show());
			runner.Execute("tap ResultContainer.OnClick ToStageSelect");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 10f));
		}

		[Fact]
		public void WindUpRewindsThePlayerAndViewAllAndSpeedUpToggle()
		{
			// FastEnable is set before the stage starts, so every actor starts at speed 1.5.
			var runner = this._Play(2, () => PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString()));
			var player = _Actors().inputActor;
			Assert.All(_Actors().actorList, actor => Assert.Equal(1.5f, actor.fastSpeed));
			Vector3 start = player.currentTile.position;
			runner.Execute("slide up");
			runner.Wait(1f);
			Assert.NotEqual(start, player.currentTile.position);

			// Holding wind up rewinds the player to its start tile within a second, and releasing
			// it ends the rewinding.
			runner.Execute("tap ZombieScene.OnWindUpButtonPointerDown");
			runner.Wait(1f);
			Assert.True(_Actors().windUp);
			Assert.Equal(start, player.currentTile.position);
			runner.Execute("tap ZombieScene.OnWindUpButtonPointerUp");
			Assert.False(_Actors().windUp);

			// The view toggle is set on directly, because only the pointer-up is tapped.
			_Scene().viewToggle.Toggle(true);
			runner.Execute("tap ZombieScene.OnViewButtonPointerUp");
			Assert.True(_Scene().onViewAll);
			Assert.True(player.isAllView);

			runner.Execute("tap ZombieScene.OnSpeedUpButtonPointerDown");
			// Pressing speed up again turns the 1.5 speed off, back to 1.
			Assert.All(_Actors().actorList, actor => Assert.Equal(1f, actor.fastSpeed));
		}

		[Fact]
		public void ItemDialogPausesAndArmsTheSpeedUpWithATicketOrAVideo()
		{
			var runner = this._Play(2);
			// Argument 0 opens the item dialog and pauses play, and 1 closes it and resumes.
			runner.Execute("tap ZombieScene.OnClickItemDialog 0");
			Assert.True(_Scene().pause);
			Assert.True(_Scene().itemDialog.IsActive());
			runner.Execute("tap ZombieScene.OnClickItemDialog 1");
			Assert.False(_Scene().pause);

			runner.Execute("tap ZombieScene.OnClickItemDialog 0");
			// Option 3 spends a ticket, taking the fresh save's 3 down to 2, and sets every actor
			// to speed 1.5.
			runner.Execute("tap ZombieScene.OnClickItemDialog 3");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.False(_Scene().pause);
			Assert.Equal(2, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			Assert.All(_Actors().actorList, actor => Assert.Equal(1.5f, actor.fastSpeed));

			runner.Execute("tap ZombieScene.OnClickItemDialog 0");
			// Option 2 uses a video instead. Play resumes once it ends, and the video interval is
			// set to 3.
			runner.Execute("tap ZombieScene.OnClickItemDialog 2");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.True(WaitUntil(runner, () => !_Scene().pause, 5f));
			Assert.Equal(3, PlayerPrefsEx.GetInt(GameConfig.SaveKey.MovieInterval.ToString()));
		}

		[Fact]
		public void MenuPausesSetsBloodAndVolumesRetriesZeroesTheTimerAndLeavesForTheStageSelect()
		{
			var runner = this._Play(2);
			runner.Execute("tap MenuContainer.OnMenuButton");
			Assert.True(_Scene().pause);
			// While the menu is open, the rest time doesn't count down.
			float rest = _Scene().restTime;
			runner.Wait(1f);
			Assert.Equal(rest, _Scene().restTime);
			// The back key closes the open menu and, pressed again, opens it.
			runner.Execute("back");
			Assert.False(_Scene().pause);
			runner.Execute("back");
			Assert.True(_Scene().pause);
			// Option 2 toggles the blood effect, which the first boot turned off, so its off flag
			// becomes 0.
			runner.Execute("tap MenuContainer.OnClick 2");
			Assert.Equal(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString()));
			// Options 3 and 4 step the BGM and SE volumes, each landing on 0.75.
			runner.Execute("tap MenuContainer.OnClick 3");
			runner.Execute("tap MenuContainer.OnClick 4");
			Assert.Equal(0.75f, GameSingleton<SoundManager>.Instance.volume.BGM);
			Assert.Equal(0.75f, GameSingleton<SoundManager>.Instance.volume.SE);

			var scene = _Scene();
			runner.Execute("tap MenuContainer.OnClick 0");
			runner.Execute("click " + Text("DIALOG_YES"));
			// A confirmed retry builds a new scene object, so the wait also checks that the scene
			// changed.
			Assert.True(WaitUntil(runner, () => _State() == "Idle" && _Scene() != scene, 10f));
			runner.Execute("tap MenuContainer.OnMenuButton");
			// Option 5 zeroes the timer, so the stage ends in Result with clear flag 2.
			runner.Execute("tap MenuContainer.OnClick 5");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.False(_Scene().pause);
			Assert.True(WaitUntil(runner, () => _State() == "Result", 5f));
			Assert.Equal(2, _Scene().clearFlag);

			runner.Execute("tap MenuContainer.OnMenuButton");
			// Option 1, confirmed, leaves for the stage select.
			runner.Execute("tap MenuContainer.OnClick 1");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 10f));
		}

		[Fact]
		public void StageSixScriptHandsOverToTheStartTelopOnce()
		{
			var runner = this._Play(6, () => PlayerPrefsEx.SetInt("GameSceneStage6", 0), "Script");
			// Each pass waits up to 3 seconds for either an OK button or a state change, and
			// clicks OK while still in Script. The loop ends when the state leaves Script or the
			// wait times out.
			while (WaitUntil(runner, () => _State() != "Script" || runner.Show().Contains(Text("DIALOG_OK")), 3f) && _State() == "Script")
			{
				runner.Execute("click " + Text("DIALOG_OK"));
			}
			Assert.Equal("Telop", _State());
			Assert.Contains("titleText: Infect6", runner.Show());
			Assert.True(WaitUntil(runner, () => _State() == "Idle", 5f));
			// The script hands over with speed up armed and marks the stage 6 tutorial as seen.
			Assert.All(_Actors().actorList, actor => Assert.Equal(1.5f, actor.fastSpeed));
			Assert.Equal(1, PlayerPrefsEx.GetInt("GameSceneStage6"));

			runner.Execute("tap MenuContainer.OnMenuButton");
			runner.Execute("tap MenuContainer.OnClick 0");
			runner.Execute("click " + Text("DIALOG_YES"));
			// Since the label is now 1, a retry skips the script and goes straight to the Telop.
			Assert.True(WaitUntil(runner, () => _State() == "Telop", 10f));
		}

		[Fact]
		public void FirstClearOfStageSevenAsksForAReview()
		{
			var runner = this._Play(7);
			// every map starts with the player's zombie alone, so a full clear reads 100%
			Assert.Equal(1, _Actors().GetBlackCount());
			runner.Execute("slide down");
			// The slide is given up to 40 seconds to infect everyone, and the review dialog marks
			// the first clear.
			Assert.True(WaitUntil(runner, () => _Scene().reviewDialog.IsActive(), 40f));
			Assert.Equal(StageInfo.Result.Clear, StageInfo.Instance.GetResult(7));
			Assert.InRange(StageInfo.Instance.GetScore(7), 1, 100);
			runner.Execute("tap ReviewDialog.OnClickYes");
			runner.Wait(1f);
			// Answering yes is saved as AndroidReview 1.
			Assert.Equal(1, PlayerPrefsEx.GetInt(GameConfig.SaveKey.AndroidReview.ToString()));
		}

		[Fact]
		public void ClearingTheLastStageShowsTheEndingThenTheTitle()
		{
			var runner = this._Play(12);
			runner.Execute("slide right");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "EndingScene", 40f));
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene", 20f));
			// Clearing the last stage leaves the furthest stage at 12.
			Assert.Equal(12, StageInfo.Instance.GetForwordStage());
			Assert.Equal(StageInfo.Result.Clear, StageInfo.Instance.GetResult(12));
		}

		[Fact]
		public void CounterTileFallsAfterThreePassesAndKeepsTheRestFromTheExit()
		{
			var runner = this._Play(5);
			// Single requires exactly one tile on stage 5 to carry the counter flag.
			var counter = _Scene().routeController.tiles.Single(tile => Utility.IsBit(tile.flag, Tile.FlagCounter));
			Assert.Equal(3, counter.count);
			Assert.True(WaitUntil(runner, () => counter.falling, 20f));
			// Once fallen, the counter tile no longer moves.
			Assert.False(counter.isMove);

			// Only the three that crossed it get out; time runs out with too few infected.
			Assert.True(WaitUntil(runner, () => _State() == "Result", 40f));
			Assert.Equal(3, _Actors().exitActorList.Count);
			Assert.Equal(StageInfo.Result.Open, StageInfo.Instance.GetResult(5));
		}

		[Fact]
		public void ThePlayerKnockedDownByARobotFailsTheStage()
		{
			var runner = this._Play(8);
			runner.Execute("slide right");
			// Any state other than Idle after the slide means the stage ended. Humans are still
			// left, and the clear flag is 2, as with a timer zeroed from the menu.
			Assert.True(WaitUntil(runner, () => _State() != "Idle", 10f));
			Assert.True(_Scene().routeController.playerDead);
			Assert.True(_Actors().GetRestHumanCount() > 0);
			Assert.Equal(2, _Scene().clearFlag);
		}
	}
}

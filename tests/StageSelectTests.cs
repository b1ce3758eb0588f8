using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Client.Framework.Ad;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Framework.Scripts;
using Client.Framework.Server;
using Client.Framework.UI.Dialog;
using Client.Game;
using Client.Game.Controller.Infection;
using Client.Game.Dialog;
using Client.Game.Scene;
using Client.Game.Scene.Zombie;
using Client.Game.View.Dialog;
using Client.Game.View.UI;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The stage select (jobs 6 to 8 and 11 to 13) and its collection, menu and debug entries.</summary>
	[Collection("Engine")]
	public class StageSelectTests
	{
		private readonly string dataPath = TestSupport.NewDataPath();

		/// <summary>Boots with fresh save data, lets prepare set the progress on the title, then opens the stage select.</summary>
		private Runner _StageSelect(Action prepare)
		{
			var runner = new Runner(this.dataPath);
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene" && runner.Find<TitleScene>() != null, 5f));
			prepare();
			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene" && _Frames().Length > 0, 5f));
			runner.Wait(1f);
			return runner;
		}

		private static StageFrameContainer[] _Frames()
		{
			return UnityEngine.Object.FindObjectsOfType<StageFrameContainer>();
		}

		private static string[] _Texts(Component component)
		{
			return component.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		}

		private static StageFrameContainer _Frame(int stage)
		{
			return _Frames().Single(frame => _Texts(frame).Contains(stage.ToString()));
		}

		private static int _Int(GameConfig.SaveKey key)
		{
			return PlayerPrefsEx.GetInt(key.ToString());
		}

		[Fact]
		public void PagesShowEveryStageUpToTheFurthestWithItsScoreAndResult()
		{
			var runner = this._StageSelect(() =>
			{
				// As the debug entry forwardStage writes it.
				PlayerPrefsEx.SetInt("ForwordStage", 35);
				StageInfo.Instance.SetResult(3, StageInfo.Result.Clear);
				StageInfo.Instance.SetScore(3, 80);
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.CurrentPoint.ToString(), 42);
				PlayerPrefsEx.SetInt("StageSelectSceneStage10", 1);
			});

			var frames = _Frames();
			Assert.Equal(35, frames.Length);
			Assert.Equal(2, frames.Select(frame => frame.transform.parent).Distinct().Count());
			Assert.Equal(5, _Frame(35).transform.parent.childCount);
			Assert.Contains("80%", _Texts(_Frame(3)));
			Assert.Contains("Clear", _Texts(_Frame(3)));
			Assert.Equal(new[] { _Frame(35) }, frames.Where(frame => frame.transform.Find("forwordMarker").gameObject.activeSelf));

			string shown = runner.Execute("show");
			Assert.Contains(Text("STAGE_SELECT_MENU_USERID", UserIdManager.Instance.userId, Application.version), shown);
			Assert.Contains("fastItemCountText: x3", shown);
			Assert.Contains("pointCounttext: :42", shown);
			Assert.True(Field<Component>(runner.Find<StageSelectScene>(), "collectionButton").gameObject.activeSelf);
		}

		[Fact]
		public void UpdatedStageOpensTheNextOneAndTheCollectionTutorialPlaysOnce()
		{
			var runner = this._StageSelect(() =>
			{
				StageInfo.Instance.SetForwordStage(10);
				StageInfo.Instance.SetResult(10, StageInfo.Result.Clear);
			});

			Assert.Equal(11, StageInfo.Instance.GetForwordStage());
			Assert.Equal(11, _Frames().Length);
			Assert.Contains(Text("STAGE_SELECT_DIALOG_OPEN_NEW_STAGE", 11), runner.Execute("show"));

			// The new-stage message and the script's texts are answered; the script ends in the collection.
			Assert.True(WaitUntil(runner, () =>
			{
				runner.Execute("click " + Text("DIALOG_OK"));
				return runner.Find<CollectionDialog>() != null;
			}, 10f));
			Assert.False(SceneSingleton<ScriptEngine>.Instance.IsExistLabel("StageSelectSceneStage10"));

			GameSingleton<Client.Framework.Scene.SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
			runner.Wait(3f);
			Assert.Equal(11, _Frames().Length);
			Assert.False(SceneSingleton<DialogManager>.Instance.IsActive());
			Assert.Null(runner.Find<CollectionDialog>());
		}

		[Fact]
		public void PageButtonsMoveBetweenPagesAndStopAtTheEnds()
		{
			var runner = this._StageSelect(() =>
			{
				PlayerPrefsEx.SetInt("ForwordStage", 35);
				PlayerPrefsEx.SetInt("StageSelectSceneStage10", 1);
			});
			var scene = runner.Find<StageSelectScene>();
			var left = Field<GameObject>(scene, "leftButton");
			var right = Field<GameObject>(scene, "rightButton");
			// The screen opens on the last page.
			Assert.True(left.activeSelf);
			Assert.False(right.activeSelf);

			runner.Execute("tap StageSelectScene.OnClickRight");
			runner.Wait(1f);
			Assert.False(right.activeSelf);

			runner.Execute("tap StageSelectScene.OnClickLeft");
			runner.Wait(1f);
			Assert.False(left.activeSelf);
			Assert.True(right.activeSelf);

			runner.Execute("tap StageSelectScene.OnClickLeft");
			runner.Wait(1f);
			Assert.False(left.activeSelf);
			Assert.Equal(0, Field<int>(scene, "currentPage"));
		}

		[Fact]
		public void TicketStartSpendsATicketArmsTheSpeedUpAndLowersTheVideoInterval()
		{
			var runner = this._StageSelect(() =>
			{
				StageInfo.Instance.SetForwordStage(3);
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(), 2);
			});
			var dialog = Field<StageStartDialog>(runner.Find<StageSelectScene>(), "stageStartDialog");

			runner.Execute("click 2");
			Assert.True(dialog.IsActive());
			Assert.Contains(Text("STAGE_SELECT_DIALOG_START_MESSAGE", 2), runner.Execute("show"));
			// The video start stays off while the interval is above 0.
			Assert.False(Field<Button>(dialog, "movieButton").interactable);
			runner.Execute("tap StageStartDialog.OnClickCancelButton");
			runner.Wait(0.5f);
			Assert.False(dialog.IsActive());
			Assert.Equal("StageSelectScene", runner.SceneName);

			runner.Execute("click 2");
			runner.Execute("tap StageStartDialog.OnClickItemFastButton");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.Equal(2, _Int(GameConfig.SaveKey.FastItemCount));
			Assert.Equal(1, _Int(GameConfig.SaveKey.MovieInterval));
			Assert.Equal(2, StageInfo.Instance.GetCurrentStage());

			Assert.True(WaitUntil(runner, () => runner.SceneName == "ZombieScene" && runner.Find<ZombieScene>() != null, 5f));
			runner.Wait(0.5f);
			Assert.True(runner.Find<ZombieScene>().speedButton.activeSelf);
		}

		[Fact]
		public void VideoStartArmsTheSpeedUpAndSetsTheIntervalToThree()
		{
			var runner = this._StageSelect(() => StageInfo.Instance.SetForwordStage(2));
			Assert.True(WaitUntil(runner, () => GameSingleton<AdVideoManager>.Instance.IsReady(), 5f));

			runner.Execute("click 1");
			Assert.True(Field<Button>(runner.Find<StageStartDialog>(), "movieButton").interactable);
			runner.Execute("tap StageStartDialog.OnClickMovieFastButton");
			runner.Execute("click " + Text("DIALOG_YES"));

			Assert.True(WaitUntil(runner, () => runner.SceneName == "ZombieScene" && runner.Find<ZombieScene>() != null, 10f));
			// Set to 3 by the video, then lowered by the start.
			Assert.Equal(2, _Int(GameConfig.SaveKey.MovieInterval));
			runner.Wait(0.5f);
			Assert.True(runner.Find<ZombieScene>().speedButton.activeSelf);
		}

		[Fact]
		public void CollectionBuysWithPointsSelectsOwnedSkinsAndDressesTheNextStage()
		{
			var runner = this._StageSelect(() =>
			{
				StageInfo.Instance.SetForwordStage(10);
				PlayerPrefsEx.SetInt("StageSelectSceneStage10", 1);
				PlayerPrefsEx.SetInt(GameConfig.SaveKey.CurrentPoint.ToString(), 50);
			});
			runner.Execute("tap StageSelectScene.OnClickCollection");
			runner.Wait(0.5f);

			var buttons = UnityEngine.Object.FindObjectsOfType<CubicItemButton>().OrderBy(button => button.id).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, buttons.Select(button => button.id));
			Assert.Equal(new[] { "Buied", "Buiable", "UnBuy" }, buttons.Take(3).Select(button => Field<Text>(button, "stateText").text));

			runner.Execute("click " + Text("COLLECTION_CUBE_4"));
			Assert.Contains(Text("STAGE_SELECT_COLLECT_CANNOT"), runner.Execute("show"));
			runner.Execute("click " + Text("DIALOG_OK"));
			Assert.Equal(50, _Int(GameConfig.SaveKey.CurrentPoint));

			runner.Execute("click " + Text("COLLECTION_CUBE_2"));
			Assert.Contains(Text("STAGE_SELECT_COLLECT_DIALOG_BUY", 30), runner.Execute("show"));
			runner.Execute("click " + Text("DIALOG_YES"));
			runner.Execute("click " + Text("DIALOG_OK"));
			runner.Wait(1f);
			Assert.Equal(20, _Int(GameConfig.SaveKey.CurrentPoint));
			Assert.Equal("20", Field<Text>(runner.Find<CollectionDialog>(), "totalPointText").text);
			Assert.Equal(2, _Int(GameConfig.SaveKey.CurrentBgSheetIndex));

			// An owned skin is selected at once, without a dialog.
			runner.Execute("click " + Text("COLLECTION_CUBE_1"));
			Assert.Equal(1, _Int(GameConfig.SaveKey.CurrentBgSheetIndex));
			Assert.False(SceneSingleton<DialogManager>.Instance.IsActive());
			runner.Execute("click " + Text("COLLECTION_CUBE_2"));
			Assert.Equal(2, _Int(GameConfig.SaveKey.CurrentBgSheetIndex));

			runner.Execute("tap CollectionDialog.OnClickCancel");
			runner.Wait(0.5f);
			runner.Execute("click 1");
			runner.Execute("tap StageStartDialog.OnClickNormalButton");
			Assert.True(WaitUntil(runner, () => runner.Find<ZombieScene>() != null && runner.Find<ZombieScene>().bgSheetName != string.Empty, 10f));
			Assert.Equal("bg2Sheet", runner.Find<ZombieScene>().bgSheetName);
		}

		[Fact]
		public void MenuOpensAndClosesByItsButtonsAndTheBackKey()
		{
			var runner = this._StageSelect(() => { });
			var menu = Field<StageSelectMenuContainer>(runner.Find<StageSelectScene>(), "stageSelectMenuContainer");
			Assert.False(menu.IsActive());

			runner.Execute("tap StageSelectScene.OnClickMenu");
			Assert.True(menu.IsActive());
			runner.Execute("tap StageSelectMenuContainer.OnClickBlood");
			Assert.Equal(0, _Int(GameConfig.SaveKey.BloodEffectOff));
			Assert.Contains(Text("STAGE_SELECT_MENU_BLOOD", "ON"), runner.Execute("show"));
			runner.Execute("tap StageSelectMenuContainer.OnClickBGM");
			Assert.Contains("BGM: 75%", runner.Execute("show"));
			runner.Execute("tap StageSelectMenuContainer.OnCancel");
			Assert.False(menu.IsActive());

			runner.Execute("back");
			Assert.True(menu.IsActive());
			runner.Execute("back");
			Assert.False(menu.IsActive());
		}

		[Fact]
		public void DebugEntriesSetPointsAndTheFurthestStage()
		{
			var runner = this._StageSelect(() => { });
			runner.Execute("type 120");
			runner.Execute("click ポイント");
			runner.Wait(3f);
			Assert.Equal(120, _Int(GameConfig.SaveKey.CurrentPoint));
			Assert.Contains("pointCounttext: :120", runner.Execute("show"));

			runner.Execute("type 7");
			runner.Execute("click forwardStage");
			runner.Wait(3f);
			Assert.Equal(7, _Frames().Length);
			Assert.Equal(StageInfo.Result.Open, StageInfo.Instance.GetResult(7));
		}

		[Fact]
		public void DebugResetsRebootIntoTheTitle()
		{
			var runner = this._StageSelect(() =>
			{
				StageInfo.Instance.SetForwordStage(5);
				PlayerPrefsEx.SetInt("GameSceneStage6", 1);
			});
			runner.Execute("click チュートリReset");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene", 5f));
			Assert.Equal(0, PlayerPrefsEx.GetInt("GameSceneStage6"));

			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene" && _Frames().Length > 0, 5f));
			// The reboot saves the masters to the device again.
			string master = Path.Combine(Application.persistentDataPath, "Masters", "CubeItemMaster.json");
			File.WriteAllText(master, "{}");
			runner.Execute("click MasterReload");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene", 5f));
			Assert.Contains("COLLECTION_CUBE_1", File.ReadAllText(master));
			Assert.Equal(1, _Int(GameConfig.SaveKey.MaterForceUpdated));

			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene" && _Frames().Length > 0, 5f));
			runner.Execute("click StageReset");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene", 5f));
			// The title starts a cleared progress over at stage 1.
			Assert.Equal(1, StageInfo.Instance.GetForwordStage());
			Assert.Equal(StageInfo.Result.None, StageInfo.Instance.GetResult(5));
		}
	}
}

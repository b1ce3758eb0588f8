/*
 * Checks the stage select screen: its pages of stage frames, page buttons, menu, start dialog,
 * collection of cube skins and debug entries. Each test boots the title on a fresh data path, lets
 * a prepare step write progress into the save, then opens the stage select. It then reads frames,
 * printed texts and private fields of the scene's components. Frames are told apart by the stage
 * number among their texts. PlayerPrefsEx keys are read back to see what the screen saved.
 */
using System;
using System.IO;
using System.Linq;
using Client.Framework.Ad;
using Client.Framework.Core;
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
	/// <summary>The stage select and its tutorial script.</summary>
	[Collection("Engine")]
	public class StageSelectTests
	{
		private readonly string dataPath = TestSupport.NewDataPath();

		/// <summary>Boots with fresh save data, lets prepare set the progress on the title, then opens the stage select.</summary>
		private Runner _StageSelect(Action prepare)
		{
			// prepare runs between the boot and opening the stage select, so the stage select
			// reads what it wrote.
			var runner = Title(this.dataPath);
			prepare();
			OpenStageSelect(runner);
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
			// Contains matches a whole text, and Single throws unless exactly one frame shows the
			// stage number.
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
			// The 35 frames sit on 2 pages with 5 on the page of stage 35, so the first page holds
			// 30.
			Assert.Equal(35, frames.Length);
			Assert.Equal(2, frames.Select(frame => frame.transform.parent).Distinct().Count());
			Assert.Equal(5, frames.Count(frame => frame.transform.parent == _Frame(35).transform.parent));
			Assert.Contains("80%", _Texts(_Frame(3)));
			Assert.Contains("Clear", _Texts(_Frame(3)));
			// Only the frame of the furthest stage shows its forwordMarker.
			Assert.Equal(new[] { _Frame(35) }, frames.Where(frame => frame.transform.Find("forwordMarker").gameObject.activeSelf));

			string shown = runner.Show();
			// Text fills the user id line with the id and the application version.
			Assert.Contains(Text("STAGE_SELECT_MENU_USERID", UserIdManager.Instance.userId, Application.version), shown);
			// A fresh save shows 3 speed tickets.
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

			// A cleared furthest stage is advanced on opening: cleared stage 10 becomes 11, with
			// 11 frames, and the new-stage message names 11.
			Assert.Equal(11, StageInfo.Instance.GetForwordStage());
			Assert.Equal(11, _Frames().Length);
			Assert.Contains(Text("STAGE_SELECT_DIALOG_OPEN_NEW_STAGE", 11), runner.Show());

			// The new-stage message and the script's texts are answered; the script ends in the collection.
			Assert.True(WaitUntil(runner, () =>
			{
				runner.Execute("click " + Text("DIALOG_OK"));
				return runner.Find<CollectionDialog>() != null;
			}, 10f));
			Assert.False(SceneSingleton<ScriptEngine>.Instance.IsExistLabel("StageSelectSceneStage10"));

			// Started again, even with stage 10 the furthest again (as the debug entry writes it), the stage select shows neither.
			runner = this._StageSelect(() => PlayerPrefsEx.SetInt("ForwordStage", 10));
			Assert.Equal(10, _Frames().Length);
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

			// Right on the last page changes nothing, and the right button stays hidden.
			runner.Execute("tap StageSelectScene.OnClickRight");
			runner.Wait(1f);
			Assert.False(right.activeSelf);

			runner.Execute("tap StageSelectScene.OnClickLeft");
			runner.Wait(1f);
			// With two pages, one left reaches page 0, where the left button hides. A further left
			// keeps currentPage at 0.
			Assert.False(left.activeSelf);
			Assert.True(right.activeSelf);

			runner.Execute("tap StageSelectScene.OnClickLeft");
			runner.Wait(1f);
			Assert.False(left.activeSelf);
			Assert.Equal(0, Field<int>(scene, "currentPage"));
		}

		[Fact]
		public void StageStartDialogCancelsOrStartsWithAVideoOrATicket()
		{
			var runner = this._StageSelect(() => StageInfo.Instance.SetForwordStage(3));
			// The movie button can only be on once an ad video is ready, so the test waits for
			// that first.
			Assert.True(WaitUntil(runner, () => GameSingleton<AdVideoManager>.Instance.IsReady(), 5f));
			// The frame of stage 2 is clicked by its number text.
			runner.Execute("click 2");
			Assert.Contains(Text("STAGE_SELECT_DIALOG_START_MESSAGE", 2), runner.Show());
			runner.Execute("tap StageStartDialog.OnClickCancelButton");
			runner.Wait(0.5f);
			Assert.Null(runner.Find<StageStartDialog>());
			Assert.Equal("StageSelectScene", runner.SceneName);

			runner.Execute("click 2");
			Assert.True(Field<Button>(runner.Find<StageStartDialog>(), "movieButton").interactable);
			runner.Execute("tap StageStartDialog.OnClickMovieFastButton");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.True(WaitUntil(runner, () => runner.Find<ZombieScene>() != null, 10f));
			// Set to 3 by the video, then lowered by the start.
			Assert.Equal(2, _Int(GameConfig.SaveKey.MovieInterval));
			runner.Wait(0.5f);
			Assert.True(runner.Find<ZombieScene>().speedButton.activeSelf);

			// The video start stays off while the interval is above 0; a ticket start spends one.
			runner = this._StageSelect(() => { });
			runner.Execute("click 2");
			// This boot uses the same data path, so MovieInterval is still 2 and the movie start
			// is off.
			Assert.False(Field<Button>(runner.Find<StageStartDialog>(), "movieButton").interactable);
			runner.Execute("tap StageStartDialog.OnClickItemFastButton");
			runner.Execute("click " + Text("DIALOG_YES"));
			// The ticket start spends one of the 3 tickets, and the interval drops from 2 to 1.
			Assert.Equal(2, _Int(GameConfig.SaveKey.FastItemCount));
			Assert.Equal(1, _Int(GameConfig.SaveKey.MovieInterval));
			Assert.True(WaitUntil(runner, () => runner.Find<ZombieScene>() != null, 5f));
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

			// The buttons are sorted by id because FindObjectsOfType returns them in no set order.
			var buttons = UnityEngine.Object.FindObjectsOfType<CubicItemButton>().OrderBy(button => button.id).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, buttons.Select(button => button.id));
			Assert.Equal(new[] { "Buied", "Buiable", "UnBuy" }, buttons.Take(3).Select(button => Field<Text>(button, "stateText").text));

			// Skin 4 can't be bought, and dismissing the refusal leaves the 50 points untouched.
			runner.Execute("click " + Text("COLLECTION_CUBE_4"));
			Assert.Contains(Text("STAGE_SELECT_COLLECT_CANNOT"), runner.Show());
			runner.Execute("click " + Text("DIALOG_OK"));
			Assert.Equal(50, _Int(GameConfig.SaveKey.CurrentPoint));

			// Skin 2 costs 30, so 50 - 30 = 20 points remain, and the bought skin becomes current
			// sheet 2.
			runner.Execute("click " + Text("COLLECTION_CUBE_2"));
			Assert.Contains(Text("STAGE_SELECT_COLLECT_DIALOG_BUY", 30), runner.Show());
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
			// The wait needs a non-empty bgSheetName too, so the sheet check below reads a set
			// name.
			Assert.True(WaitUntil(runner, () => runner.Find<ZombieScene>() != null && runner.Find<ZombieScene>().bgSheetName != string.Empty, 10f));
			// With skin 2 current, the started stage uses bg2Sheet.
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
			runner.Execute("tap StageSelectMenuContainer.OnCancel");
			Assert.False(menu.IsActive());

			// The back key opens the menu when it is closed and closes it when it is open.
			runner.Execute("back");
			Assert.True(menu.IsActive());
			runner.Execute("back");
			Assert.False(menu.IsActive());
		}

		[Fact]
		public void DebugEntriesSetPointsAndTheFurthestStageAndResetByRebooting()
		{
			var runner = this._StageSelect(() => PlayerPrefsEx.SetInt("GameSceneStage6", 1));
			// The typed value fills the debug input and the clicked entry applies it. The waits
			// let it take effect before the checks.
			runner.Execute("type 120");
			runner.Execute("click ポイント");
			runner.Wait(3f);
			Assert.Contains("pointCounttext: :120", runner.Show());
			runner.Execute("type 7");
			runner.Execute("click forwardStage");
			runner.Wait(3f);
			// Setting the furthest stage to 7 shows 7 frames.
			Assert.Equal(7, _Frames().Length);

			// Each reset reboots into the title; the stage select is opened again from there.
			void Reset(string label)
			{
				runner.Execute("click " + label);
				Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene", 5f));
				OpenStageSelect(runner);
			}
			Reset("チュートリReset");
			Assert.Equal(0, PlayerPrefsEx.GetInt("GameSceneStage6"));
			// The reboot saves the masters to the device again.
			string master = Path.Combine(Application.persistentDataPath, "Masters", "CubeItemMaster.json");
			// The saved master is overwritten with an empty JSON object, so the reload's rewrite
			// can be seen.
			File.WriteAllText(master, "{}");
			Reset("MasterReload");
			Assert.Contains("COLLECTION_CUBE_1", File.ReadAllText(master));
			// The title starts a cleared progress over at stage 1.
			Reset("StageReset");
			Assert.Equal(1, StageInfo.Instance.GetForwordStage());
			// The reset clears stage 7's result as well.
			Assert.Equal(StageInfo.Result.None, StageInfo.Instance.GetResult(7));
		}
	}
}

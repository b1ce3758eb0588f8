/*
 * Drives the title screen through the host runner and checks what it shows, what it saves and
 * which scene follows. Each test reaches the title with Title, then sends runner commands (back,
 * tap, click, type) and waits on frames with WaitUntil. It then checks scene names, shown text,
 * saved PlayerPrefsEx values and private fields read by reflection. Texts come from localization
 * keys, so the checks follow the loaded language. The Engine collection keeps these tests from
 * running in parallel with other tests in that collection.
 */
using System.Text.RegularExpressions;
using Client.Framework.Core;
using Client.Framework.UI.Dialog;
using Client.Game;
using Client.Game.Controller.Infection;
using Client.Game.Scene;
using UnityEngine;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The title screen.</summary>
	[Collection("Engine")]
	public class TitleTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own empty save
		/// folder.
		/// </summary>
		private readonly string dataPath = TestSupport.NewDataPath();

		[Fact]
		public void BackKeyOnTitleAsksBeforeQuitting()
		{
			var runner = Title(this.dataPath);
			runner.Execute("back");
			Assert.Contains("アプリを終了しますか？", runner.Show());
			// A second back while the prompt is up must not stack another one; the single match
			// checks that.
			runner.Execute("back");
			Assert.Single(Regex.Matches(runner.Show(), "アプリを終了しますか？"));

			runner.Execute("click " + Text("DIALOG_NO"));
			// Answering no leaves the game running and closes the dialog.
			Assert.False(runner.Quit);
			Assert.False(SceneSingleton<DialogManager>.Instance.IsActive());

			runner.Execute("back");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.True(runner.Quit);
		}

		[Fact]
		public void StartShowsTheOpeningAtStageOneElseGoesToTheStageSelect()
		{
			var runner = Title(this.dataPath);
			runner.Execute("tap TitleScene.OnPlayButtonClick");
			// The opening is recognised by its first line alone.
			string opening = Text("TITLE_OPENING").Split('\n')[0];
			Assert.True(WaitUntil(runner, () => runner.Show().Contains(opening), 10f));
			// The opening plays while still on the title, before the switch to ZombieScene at
			// stage 1.
			Assert.Equal("TitleScene", runner.SceneName);
			Assert.True(WaitUntil(runner, () => runner.SceneName == "ZombieScene", 8f));
			Assert.Equal(1, StageInfo.Instance.GetCurrentStage());

			// A new runner on the same folder; with stage 3 as both forward and current stage,
			// start skips the opening.
			runner = Title(this.dataPath);
			StageInfo.Instance.SetForwordStage(3);
			StageInfo.Instance.SetCurrentStage(3);
			runner.Execute("tap TitleScene.OnPlayButtonClick");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 10f));
			Assert.DoesNotContain(opening, runner.Show());
		}

		[Fact]
		public void MenuSwitchesBloodDebugMenuAndPresentCodeThenResetsAndOpensTheStageSelect()
		{
			var runner = Title(this.dataPath);
			var title = runner.Find<TitleScene>();
			// The first boot turns the blood effect off.
			Assert.Contains(Text("STAGE_SELECT_MENU_BLOOD", "OFF"), runner.Show());
			runner.Execute("tap TitleScene.OnClickMenu 3");
			// After menu 3 the saved blood flag reads 0 and the label turns ON.
			Assert.Equal(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString()));
			Assert.Contains(Text("STAGE_SELECT_MENU_BLOOD", "ON"), runner.Show());

			runner.Execute("tap TitleScene.OnClickMenu 0");
			Assert.True(Field<GameObject>(title, "debugMenu").activeSelf);
			runner.Execute("tap TitleScene.OnClickMenu 7");
			Assert.False(Field<GameObject>(title, "debugMenu").activeSelf);

			// Kept to check the gain of 5 after the accepted code.
			int tickets = PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString());
			runner.Execute("tap TitleScene.OnClickMenu 4");
			Assert.Contains(Text("DIALOG_PRESENT_INPUT"), runner.Show());
			// This code is rejected with the failure dialog, and its OK closes it before the next
			// try.
			runner.Execute("type 2017");
			runner.Execute("click OK");
			Assert.Contains(Text("DIALOG_PRESENT_FAILED"), runner.Show());
			runner.Execute("click OK");
			runner.Execute("tap TitleScene.OnClickMenu 4");
			// This code is accepted and hides the present entry.
			runner.Execute("type 2018");
			runner.Execute("click OK");
			Assert.Contains(Text("DIALOG_PRESENT_SUCCESS"), runner.Show());
			runner.Execute("click OK");
			Assert.Equal(tickets + 5, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			Assert.False(Field<GameObject>(title, "menuPresent").activeSelf);

			// 100 clears the progress and reloads the title, which keeps the present entry hidden.
			StageInfo.Instance.SetForwordStage(4);
			StageInfo.Instance.SetCurrentStage(4);
			runner.Execute("tap TitleScene.OnClickMenu 100");
			// Waiting for a title object other than the old one proves the reload happened, not
			// just the stage reset.
			Assert.True(WaitUntil(runner, () => runner.Find<TitleScene>() is TitleScene next && next != title && StageInfo.Instance.GetCurrentStage() == 1, 5f));
			Assert.Equal(1, StageInfo.Instance.GetForwordStage());
			Assert.False(Field<GameObject>(runner.Find<TitleScene>(), "menuPresent").activeSelf);

			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 3f));
		}

		[Fact]
		public void TitleDebugButtonsResetDataProgressAndOpenTheStageSelect()
		{
			var runner = Title(this.dataPath);
			// A fresh save starts with 3 of these items, which the data reset clears to 0.
			Assert.Equal(3, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			runner.Execute("click データリセット");
			Assert.Equal(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));

			StageInfo.Instance.SetForwordStage(4);
			StageInfo.Instance.SetCurrentStage(4);
			runner.Execute("click 進捗Reset");
			// The progress reset passes through BootScene before the title returns at stage 1.
			Assert.True(WaitUntil(runner, () => runner.SceneName == "BootScene", 3f));
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene" && StageInfo.Instance.GetCurrentStage() == 1, 5f));

			// The same one-second settle that Title waits after the title appears.
			runner.Wait(1f);
			runner.Execute("click StageSelect");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 3f));
		}
	}
}

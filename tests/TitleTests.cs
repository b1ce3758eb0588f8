using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Localization;
using Client.Framework.Scripts;
using Client.Framework.UI.Dialog;
using Client.Game;
using Client.Game.Controller.Infection;
using Client.Game.Model.Master;
using Client.Game.Scene;
using Host;
using UnityEngine;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The title screen (jobs 2 to 5) and the dialog, localization and script services it rests on.</summary>
	[Collection("Engine")]
	public class TitleTests
	{
		/// <summary>Receives the script engine's "call" commands.</summary>
		public class ScriptProbe : MonoBehaviour
		{
			public string called;

			public void ShowCollection()
			{
				this.called = "ShowCollection";
			}
		}

		private readonly string dataPath = TestSupport.NewDataPath();

		/// <summary>Boots into the title with fresh save data.</summary>
		private Runner _Title()
		{
			var runner = new Runner(this.dataPath);
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene" && runner.Find<TitleScene>() != null, 5f));
			runner.Wait(1f);
			return runner;
		}

		private static string _SourceFolder([CallerFilePath] string testFile = "")
		{
			return Path.Combine(Path.GetDirectoryName(testFile), "..", "src");
		}

		[Fact]
		public void BackKeyOnTitleAsksBeforeQuitting()
		{
			var runner = this._Title();
			runner.Execute("back");
			Assert.Contains("アプリを終了しますか？", runner.Execute("show"));
			runner.Execute("back");
			Assert.Single(Regex.Matches(runner.Execute("show"), "アプリを終了しますか？"));

			runner.Execute("click " + Text("DIALOG_NO"));
			Assert.False(runner.Quit);
			Assert.False(SceneSingleton<DialogManager>.Instance.IsActive());

			runner.Execute("back");
			runner.Execute("click " + Text("DIALOG_YES"));
			Assert.True(runner.Quit);
		}

		[Fact]
		public void StartAtStageOneShowsTheOpeningThenPlaysStageOne()
		{
			var runner = this._Title();
			runner.Execute("tap TitleScene.OnPlayButtonClick");
			string opening = Text("TITLE_OPENING").Split('\n')[0];
			Assert.True(WaitUntil(runner, () => runner.Execute("show").Contains(opening), 10f));
			Assert.Equal("TitleScene", runner.SceneName);

			Assert.True(WaitUntil(runner, () => runner.SceneName == "ZombieScene", 8f));
			Assert.Equal(1, StageInfo.Instance.GetCurrentStage());
		}

		[Fact]
		public void StartAtALaterStageGoesToTheStageSelect()
		{
			var runner = this._Title();
			StageInfo.Instance.SetForwordStage(3);
			StageInfo.Instance.SetCurrentStage(3);
			runner.Execute("tap TitleScene.OnPlayButtonClick");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 10f));
			Assert.DoesNotContain(Text("TITLE_OPENING").Split('\n')[0], runner.Execute("show"));
		}

		[Fact]
		public void MenuSwitchesBloodAndOpensAndClosesTheDebugMenu()
		{
			var runner = this._Title();
			var title = runner.Find<TitleScene>();
			// The first boot turns the blood effect off.
			Assert.Contains(Text("STAGE_SELECT_MENU_BLOOD", "OFF"), runner.Execute("show"));

			runner.Execute("tap TitleScene.OnClickMenu 3");
			Assert.Equal(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString()));
			Assert.Contains(Text("STAGE_SELECT_MENU_BLOOD", "ON"), runner.Execute("show"));

			runner.Execute("tap TitleScene.OnClickMenu 0");
			Assert.True(Field<GameObject>(title, "debugMenu").activeSelf);
			runner.Execute("tap TitleScene.OnClickMenu 7");
			Assert.False(Field<GameObject>(title, "debugMenu").activeSelf);

			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 3f));
		}

		[Fact]
		public void PresentCodeGivesFiveTicketsOnceAndHidesItsEntry()
		{
			var runner = this._Title();
			int tickets = PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString());

			runner.Execute("tap TitleScene.OnClickMenu 4");
			Assert.Contains(Text("DIALOG_PRESENT_INPUT"), runner.Execute("show"));
			runner.Execute("type 2017");
			runner.Execute("click OK");
			Assert.Contains(Text("DIALOG_PRESENT_FAILED"), runner.Execute("show"));
			runner.Execute("click OK");
			Assert.Equal(tickets, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));

			runner.Execute("tap TitleScene.OnClickMenu 4");
			runner.Execute("type 2018");
			runner.Execute("click OK");
			Assert.Contains(Text("DIALOG_PRESENT_SUCCESS"), runner.Execute("show"));
			runner.Execute("click OK");
			Assert.Equal(tickets + 5, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			Assert.False(Field<GameObject>(runner.Find<TitleScene>(), "menuPresent").activeSelf);

			// A second start keeps the entry hidden.
			runner = this._Title();
			Assert.False(Field<GameObject>(runner.Find<TitleScene>(), "menuPresent").activeSelf);
		}

		[Fact]
		public void MenuResetClearsProgressAndReloadsTheTitle()
		{
			var runner = this._Title();
			StageInfo.Instance.SetForwordStage(4);
			StageInfo.Instance.SetCurrentStage(4);
			runner.Execute("tap TitleScene.OnClickMenu 100");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene" && StageInfo.Instance.GetCurrentStage() == 1, 5f));
			Assert.Equal(1, StageInfo.Instance.GetForwordStage());
		}

		[Fact]
		public void TitleDebugButtonsResetDataProgressAndOpenTheStageSelect()
		{
			var runner = this._Title();
			Assert.Equal(3, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			runner.Execute("click データリセット");
			Assert.Equal(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));

			StageInfo.Instance.SetForwordStage(4);
			StageInfo.Instance.SetCurrentStage(4);
			runner.Execute("click 進捗Reset");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "BootScene", 3f));
			Assert.True(WaitUntil(runner, () => runner.SceneName == "TitleScene" && StageInfo.Instance.GetCurrentStage() == 1, 5f));

			runner.Wait(1f);
			runner.Execute("click StageSelect");
			Assert.True(WaitUntil(runner, () => runner.SceneName == "StageSelectScene", 3f));
		}

		[Fact]
		public void DialogManagerReportsTheChoiceAndForgetsClosedDialogs()
		{
			var runner = this._Title();
			var dialogs = SceneSingleton<DialogManager>.Instance;
			int selected = -1;
			dialogs.ShowYesNoDialog("t", "question", result => selected = result);
			Assert.True(dialogs.IsActive());
			runner.Execute("click " + Text("DIALOG_NO"));
			Assert.Equal(0, selected);
			Assert.False(dialogs.IsActive());

			string typed = null;
			dialogs.ShowInputDialog("t", "input", (result, text) => { selected = result; typed = text; });
			runner.Execute("type abc");
			runner.Execute("click " + Text("DIALOG_CANCEL"));
			Assert.Equal((0, "abc"), (selected, typed));

			// IsActive(true) also counts the scene's open dialogs of other kinds.
			var dialog = new GameObject("dialog").AddComponent<AnimationDialog>();
			bool closed = false;
			dialog.Show(() => closed = true);
			Assert.False(dialogs.IsActive());
			Assert.True(dialogs.IsActive(true));
			dialog.Close();
			Assert.True(closed);
			Assert.False(dialogs.IsActive(true));
		}

		[Fact]
		public void ScriptPlaysItsTextsThenCallsTheContainerOnlyOnce()
		{
			var runner = this._Title();
			var probe = new GameObject("probe").AddComponent<ScriptProbe>();
			var engine = SceneSingleton<ScriptEngine>.Instance;
			engine.Initialize(probe, MasterManager.Instance.Get<ScriptCommandMaster>(), MasterManager.Instance.Get<ScriptVarMaster>());
			Assert.False(engine.IsExistLabel("NoSuchLabel"));
			Assert.True(engine.IsExistLabel("StageSelectSceneStage10"));

			bool ended = false;
			engine.Play("StageSelectSceneStage10", () => ended = true);
			Assert.True(WaitUntil(runner, () => runner.Execute("show").Contains(Text("SCRIPT_STAGE_SELECT_STAGE10_1")), 2f));
			runner.Execute("click OK");
			Assert.Null(probe.called);
			runner.Execute("click OK");
			runner.Wait(0.1f);
			Assert.Equal("ShowCollection", probe.called);
			Assert.True(ended);
			Assert.False(engine.IsExistLabel("StageSelectSceneStage10"));
			Assert.True(engine.IsExistLabel("GameSceneStage6"));
		}

		[Fact]
		public void EveryTextKeyTheCodeAsksForExistsInBothLanguages()
		{
			this._Title();
			var keys = Directory.GetFiles(_SourceFolder(), "*.cs", SearchOption.AllDirectories)
				.SelectMany(file => Regex.Matches(File.ReadAllText(file), "GetText\\(\"([A-Z_0-9]+)\"").Select(match => match.Groups[1].Value))
				.Concat(new[] { "UI_LANGUAGE_JA", "UI_LANGUAGE_EN", "SCENARIO_STAGE1" })
				.Distinct().ToList();
			var localize = GameSingleton<LocalizeManager>.Instance;
			string language = Environment.GetEnvironmentVariable("GAME_LANG");
			try
			{
				foreach (string lang in new[] { "ja", "en" })
				{
					Environment.SetEnvironmentVariable("GAME_LANG", lang);
					Assert.Equal(lang, localize.GetCurrentShortLang());
					Assert.All(keys, key => Assert.NotEmpty(localize.GetText(key)));
				}
				Assert.Equal("Stage 7", localize.GetText("STAGE_SELECT_DIALOG_START_MESSAGE", 7));
				Assert.Equal(string.Empty, localize.GetText("SCENARIO_STAGE2"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_LANG", language);
			}
		}
	}
}

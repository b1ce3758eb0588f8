using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Scene;
using Client.Game;
using Host;
using UnityEngine;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The start (job 1), pause and resume (job 21) and the core rules they rest on.</summary>
	[Collection("Engine")]
	public class BootTests
	{
		/// <summary>A master that only the tests write to the device.</summary>
		public class BootTestMaster
		{
			public int value;
		}

		/// <summary>Logs the calls the controller makes.</summary>
		private class LogState : FSMState<List<string>>
		{
			public override void OnStart(object param)
			{
				this.entity.Add(this.stateName + ".OnStart " + param);
			}

			public override void OnUpdate()
			{
				this.entity.Add(this.stateName + ".OnUpdate");
			}

			public override void OnDestroy()
			{
				this.entity.Add(this.stateName + ".OnDestroy");
			}
		}

		private readonly string dataPath = TestSupport.NewDataPath();

		private string MasterFolder
		{
			get { return Path.Combine(this.dataPath, "Masters"); }
		}

		private static string ForceUpdatedKey
		{
			get { return GameConfig.SaveKey.MaterForceUpdated.ToString(); }
		}

		private Runner _Title()
		{
			var runner = new Runner(this.dataPath);
			runner.Wait(2f);
			Assert.Equal("TitleScene", runner.SceneName);
			return runner;
		}

		[Fact]
		public void BootSceneSavesTheMastersAndHandsOverToTheTitle()
		{
			var runner = this._Title();

			var shipped = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Masters")).Select(Path.GetFileNameWithoutExtension);
			var saved = Directory.GetFiles(this.MasterFolder).Select(Path.GetFileNameWithoutExtension);
			Assert.NotEmpty(shipped);
			Assert.Equal(shipped.OrderBy(name => name), saved.OrderBy(name => name));
			Assert.Equal(1, PlayerPrefsEx.GetInt(ForceUpdatedKey));
			// The title shows the language, and the blood effect that the first boot turns off.
			string screen = runner.Show();
			Assert.Matches("menuLanguage: \\S", screen);
			Assert.Contains("OFF", screen);
			Assert.False(GameSingleton<SceneManager>.Instance.IsFading());
			Assert.DoesNotContain("error: ", runner.Output);
		}

		[Fact]
		public void ResumeRedoesTheMastersWhenAskedAndTheTitleGoesOn()
		{
			var runner = this._Title();
			string master = Directory.GetFiles(this.MasterFolder).First();
			File.Delete(master);
			PlayerPrefsEx.SetInt(ForceUpdatedKey, 0);

			runner.Execute("pause 1");
			runner.Wait(1f);
			Assert.False(File.Exists(master));
			runner.Execute("pause 0");
			runner.Wait(1f);

			Assert.True(File.Exists(master));
			Assert.Equal(1, PlayerPrefsEx.GetInt(ForceUpdatedKey));
			Assert.Equal("TitleScene", runner.SceneName);
			Assert.DoesNotContain("error: ", runner.Output);
		}

		[Fact]
		public void BootReloadsTheMastersOnlyWhenForceUpdatedIsZero()
		{
			this._Title();
			string file = Path.Combine(this.MasterFolder, "BootTestMaster.json");
			string shipped = Directory.GetFiles(this.MasterFolder).First(name => name != file);
			File.WriteAllText(file, "{\"value\": 1}");
			Assert.Equal(1, GameSingleton<MasterManager>.Instance.Get<BootTestMaster>().value);
			File.WriteAllText(file, "{\"value\": 2}");
			File.Delete(shipped);
			int done = 0;

			Boot.Instance.Initialize(GameConfig.BundleId, () => done++);
			Assert.Equal(1, done);
			Assert.False(File.Exists(shipped));
			Assert.Equal(1, GameSingleton<MasterManager>.Instance.Get<BootTestMaster>().value);

			PlayerPrefsEx.SetInt(ForceUpdatedKey, 0);
			Boot.Instance.Initialize(GameConfig.BundleId, () => done++);
			Assert.Equal(2, done);
			Assert.True(File.Exists(shipped));
			Assert.Equal(2, GameSingleton<MasterManager>.Instance.Get<BootTestMaster>().value);
			Assert.Equal(1, PlayerPrefsEx.GetInt(ForceUpdatedKey));
		}

		[Fact]
		public void StateControllerEndsTheOldStateBeforeStartingTheNew()
		{
			var log = new List<string>();
			var controller = new SceneFSMController<List<string>>(log);
			controller.RegisterState("Scenario", new LogState());
			controller.RegisterState("Idle", new LogState());

			controller.ChangeState("Scenario");
			controller.ChangeState("Idle", 5);
			controller.OnUpdate();

			Assert.Equal(new[] { "Scenario.OnStart ", "Scenario.OnDestroy", "Idle.OnStart 5", "Idle.OnUpdate" }, log);
			Assert.Equal("Idle", controller.CurrentState.stateName);
		}
	}
}

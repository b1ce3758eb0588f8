using System;
using System.IO;
using System.Reflection;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Game.Scene;
using Host;
using Xunit;

namespace Tests
{
	/// <summary>What the tests share: fresh save data, the way to the title and the stage select, waiting on the
	/// host's frames, texts and private fields.</summary>
	public static class TestSupport
	{
		public static string NewDataPath()
		{
			return Path.Combine(Path.GetTempPath(), "zombie-test-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>Starts the game on the save data of the folder and waits on the title.</summary>
		public static Runner Title(string dataPath)
		{
			var runner = new Runner(dataPath);
			Assert.True(WaitUntil(runner, () => runner.Find<TitleScene>() != null, 5f));
			runner.Wait(1f);
			return runner;
		}

		/// <summary>Opens the stage select from the title's menu.</summary>
		public static void OpenStageSelect(Runner runner)
		{
			runner.Execute("tap TitleScene.OnClickMenu 1");
			Assert.True(WaitUntil(runner, () => runner.Find<StageSelectScene>() != null, 5f));
			runner.Wait(1f);
		}

		/// <summary>Runs frames until the condition holds or the seconds are over.</summary>
		public static bool WaitUntil(Runner runner, Func<bool> condition, float seconds)
		{
			for (float time = 0f; time < seconds && !condition(); time += 0.1f)
			{
				runner.Wait(0.1f);
			}
			return condition();
		}

		public static string Text(string key, params object[] args)
		{
			return GameSingleton<LocalizeManager>.Instance.GetText(key, args);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}
	}
}

/*
 * Boots the game on a fresh data folder and checks the hand-over from the boot scene to the title.
 * The first test checks that the shipped master files are written under the data path and that the
 * force-updated flag is set to 1. The second test deletes one saved master and clears the flag,
 * then pauses and resumes through the runner. It shows that the resume writes the masters again
 * while the title stays on screen.
 */
using System;
using System.IO;
using System.Linq;
using Client.Framework.Core;
using Client.Framework.Scene;
using Client.Game;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The start, and pause and resume.</summary>
	[Collection("Engine")]
	public class BootTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test boots on its own data path.
		/// </summary>
		private readonly string dataPath = TestSupport.NewDataPath();

		private string MasterFolder
		{
			get { return Path.Combine(this.dataPath, "Masters"); }
		}

		private static string ForceUpdatedKey
		{
			get { return GameConfig.SaveKey.MaterForceUpdated.ToString(); }
		}

		[Fact]
		public void BootSceneSavesTheMastersAndHandsOverToTheTitle()
		{
			var runner = Title(this.dataPath);

			// Shipped and saved files are compared by name without extension and sorted, so
			// neither listing order nor file extension affects the comparison.
			var shipped = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Masters")).Select(Path.GetFileNameWithoutExtension);
			var saved = Directory.GetFiles(this.MasterFolder).Select(Path.GetFileNameWithoutExtension);
			// This guards against an empty shipped folder, which would let the equality below pass
			// with nothing in it.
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
			var runner = Title(this.dataPath);
			string master = Directory.GetFiles(this.MasterFolder).First();
			File.Delete(master);
			PlayerPrefsEx.SetInt(ForceUpdatedKey, 0);

			// While the runner is paused, the deleted master stays gone. Only the resume (pause
			// 0), with the flag back at 0, writes it again.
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
	}
}

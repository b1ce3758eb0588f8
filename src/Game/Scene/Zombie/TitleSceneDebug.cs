/*
 * Adds three buttons to the shared debug menu after the base entries: a progress reset, a jump to
 * StageSelectScene, and deletion of all saved data.
 */
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Framework.Scene;
using Client.Framework.Sounds;
using Client.Game.View.Common;
using Client.Game.View.Map;
using UnityEngine.UI;
using Client.Game.Controller;
using Client.Game.Controller.Infection;

namespace Client.Game.Scene.Zombie
{
	public class TitleSceneDebug : CommonSceneDebug
	{
		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();
			// Clears stage progress and restarts from BootScene rather than this scene.
			AddButton("進捗Reset", () =>
				{
					StageInfo.Instance.DebugClear();
					GameSingleton<SceneManager>.Instance.Load("BootScene", 0.5f, "ColorFadeTransition");
				});
			AddButton("StageSelect", () =>
				{
					GameSingleton<SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
				});
			AddButton("データリセット", () =>
				{
					// Deletes every saved preference but stays on the current scene.
					PlayerPrefsEx.DeleteAll();
				});
		}
	}
}

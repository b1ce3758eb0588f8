/*
 * Runs the base initialization and then goes straight to ZombieScene, with a half-second color
 * fade.
 */
using Client.Framework.Core;
using Client.Framework.Scene;

namespace Client.Game.Scene
{
	/// <summary>オープニングシーン。現在のステージのゲームへ進みます。</summary>
	public class OpeningScene : SceneBase
	{
		public override void Initialize()
		{
			base.Initialize();
			GameSingleton<SceneManager>.Instance.Load("ZombieScene", 0.5f, "ColorFadeTransition");
		}
	}
}

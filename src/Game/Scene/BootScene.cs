/*
 * Runs the base initialization and then loads the title scene at once, with a half-second color
 * fade.
 */
using Client.Framework.Core;
using Client.Framework.Scene;

namespace Client.Game.Scene
{
	/// <summary>起動シーン。SceneBaseが起動処理を終えたらタイトルへ進みます。</summary>
	public class BootScene : SceneBase
	{
		public override void Initialize()
		{
			base.Initialize();
			GameSingleton<SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
		}
	}
}

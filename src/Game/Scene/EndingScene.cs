/*
 * Fades in over 0.5 seconds. After WaitTime it loads the title scene with a one-second color fade.
 */
using Client.Framework.Core;
using Client.Framework.Scene;

namespace Client.Game.Scene
{
	/// <summary>エンディングシーン。フェードインして少し待ってからタイトルへ戻ります。</summary>
	public class EndingScene : SceneBase
	{
		/// <summary>タイトルへ戻るまでの秒数</summary>
		private const float WaitTime = 3.0f;

		public override void Initialize()
		{
			base.Initialize();
			GameSingleton<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");
			// The load runs from a timed callback, so Initialize returns at once and the scene
			// stays visible for the 3 seconds.
			CoroutineCommon.CallWaitForSeconds(WaitTime, delegate()
				{
					GameSingleton<SceneManager>.Instance.Load("TitleScene", 1.0f, "ColorFadeTransition");
				});
		}
	}
}

/*
 * Stage select menu whose cancel handler plays the click sound effect and then hides the menu.
 */
using Client.Framework.Core;
using Client.Framework.Sounds;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ステージ選択メニュー
	/// </summary>
	public class StageSelectMenuContainer : SystemBehaviour
	{
		private const string TouchSE = "click";

		public void OnCancel()
		{
			SoundManager.Instance.PlaySE(TouchSE);
			this.SetActive(false);
		}
	}
}

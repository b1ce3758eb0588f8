/*
 * Receives the script "call" commands on the stage select screen. Initialize must supply the
 * collection dialog before ShowCollection runs.
 */
using Client.Framework.Core;
using Client.Game.Dialog;

namespace Client.Game.View.Scripts
{
	/// <summary>
	/// ステージ選択シーンのスクリプト "call" の受け口
	/// </summary>
	public class StageSelectSceneScriptEngineContainer : SystemBehaviour
	{
		private CollectionDialog collectionDialog;

		public void Initialize(CollectionDialog collectionDialog)
		{
			this.collectionDialog = collectionDialog;
		}

		public void ShowCollection()
		{
			// Passes an empty callback, so nothing else runs through it.
			this.collectionDialog.Show(() => { });
		}
	}
}

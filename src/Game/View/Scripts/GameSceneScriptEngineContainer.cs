using UnityEngine;
using Client.Framework.Core;
using Client.Game.View.Dialog;
using Client.Game.Scene.Zombie;

namespace Client.Game.View.Scripts
{
	/// <summary>
	/// ゲームシーンのスクリプト "call" の受け口
	/// </summary>
	public class GameSceneScriptEngineContainer : SystemBehaviour
	{
		private StageStartDialog itemDialog;

		public void Initialize(StageStartDialog itemDialog)
		{
			this.itemDialog = itemDialog;
		}

		/// <summary>The end of a stage script: the scene arms the speed-up and shows the start telop.</summary>
		public void ScriptMessageReciever()
		{
			Object.FindObjectOfType<ZombieScene>().ScriptMessageReciever();
		}
	}
}

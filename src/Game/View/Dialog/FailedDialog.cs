/*
 * Shows the stage-failed dialog and passes the player's choice of retry, exit or extra moves to
 * the caller's callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Localization;
using Client.Framework.Core;
using Client.Game.Controller.Infection;
using System;
namespace Client.Game.View.Dialog
{
	public class FailedDialog : AnimationDialog
	{
		private Action<Result> onSelected = (Result a) => { };

		[SerializeField] Text stageText = default;


		public enum Result
		{
			Retry, Exit, AddMove
		}
		
		void SetStageName(string text)
		{
			stageText.text = text;
		}

		public void Show(Action<Result> onClosed = null)
		{

			// A null callback becomes a no-op, so the button handlers can call it without
			// checking.
			onSelected = onClosed ?? ((Result a) => { });
			base.Show();
		}

		public void OnClickRetry()
		{
			
			onSelected(Result.Retry);
		}

		public void OnClickExit()
		{
			onSelected(Result.Exit);
		}

		public void OnClickAddMove()
		{
			onSelected(Result.AddMove);
		}
	}
}

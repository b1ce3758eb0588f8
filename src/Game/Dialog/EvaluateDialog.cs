/*
 * Asks the player to evaluate, decline or decide later, and reports the choice to the caller as
 * the integer value of Result once the dialog closes.
 */
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using System;
namespace Client.Game.Dialog
{
	public class EvaluateDialog : AnimationDialog
	{
		public enum Result
		{
			None,
			Evaluate,
			NoEvaluate,
			Later
		}

		private Action<int> onClosed = (int a) => {};

		public void Show(Action<int> onClosed)
		{
			this.onClosed = onClosed;
			base.Show();
		}

		public void OnClickEvaluate()
		{
			Close((int)Result.Evaluate);
		}

		public void OnClickNoEvaluate()
		{
			Close((int)Result.NoEvaluate);
		}

		public void OnClickLater()
		{
			Close((int)Result.Later);
		}

		/// <summary>
		/// Closes the dialog first, then passes the choice to the callback stored by Show.
		/// </summary>
		private void Close(int result)
		{
			Close();
			onClosed(result);
		}
	}
}

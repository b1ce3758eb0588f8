/*
 * A review prompt with three choices. Show stores one callback per button and opens the dialog;
 * each button hides the dialog and hands its callback to Hide.
 */
using System;
using Client.Framework.Behaviours.UI.Dialog;

namespace Client.Game.View.Dialog
{
	/// <summary>
	/// レビュー依頼ダイアログ
	/// </summary>
	public class ReviewDialog : AnimationDialog
	{
		/// <summary>
		/// These empty defaults mean a button pressed before any Show still hides the dialog and
		/// calls nothing.
		/// </summary>
		private Action onYes = () => { };
		private Action onLater = () => { };
		private Action onNo = () => { };

		public void Show(Action yes, Action later, Action no)
		{
			this.onYes = yes;
			this.onLater = later;
			this.onNo = no;
			base.Show();
		}

		public void OnClickYes()
		{
			this.Hide(this.onYes);
		}

		public void OnClickLater()
		{
			this.Hide(this.onLater);
		}

		public void OnClickNo()
		{
			this.Hide(this.onNo);
		}
	}
}

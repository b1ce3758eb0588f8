/*
 * Lets the player choose how to start a stage: with an item, after watching a video ad, normally,
 * or not at all. The pick is reported once through a callback. Show fills the labels, enables the
 * item and video buttons from the item count, ad readiness and a saved video interval, and resets
 * the one-shot selected flag. Each button handler then reports its Result before hiding the
 * dialog.
 */
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Server;
using Client.Framework.UI.Dialog;
using Client.Framework.Ad;

namespace Client.Game.View.Dialog
{
	public class StageStartDialog : AnimationDialog
	{
		public enum Result
		{
			ItemFast,
			MovieFast,
			Normal,
			Cancel
		}
		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text itemCountText;

		[SerializeField]
		private Text movieCountText;

		[SerializeField]
		private Button itemButton;

		[SerializeField]
		private Button movieButton;

		private Action<Result> onSelected = (a) => { };
		/// <summary>
		/// Guards against double taps: the first button press sets it, and later presses are
		/// ignored until Show runs again.
		/// </summary>
		private bool selected = false;

		// セット
		public void Show(int stageIndex, int itemCount, Action<Result> onClosed = null)
		{
			if (titleText != null){
				this.titleText.text = GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_DIALOG_START_MESSAGE", stageIndex);
			}

			if (this.itemCountText != null){
				this.itemCountText.text = itemCount.ToString();
			}
			// With zero items the item button is disabled, while the count label still shows 0.
			this.itemButton.interactable = itemCount > 0;


			// A saved interval above zero (a missing key reads as 0) disables the video button and
			// shows the remaining count instead of the plain label; an ad that is not ready also
			// disables it but keeps the plain label.
			var movieInterval = PlayerPrefsEx.GetInt(GameConfig.SaveKey.MovieInterval.ToString() , 0);
			this.movieCountText.text = GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_DIALOG_BTN_MOVIE");
			this.movieButton.interactable = true;
			if (GameSingleton<AdVideoManager>.Instance.IsReady() == false || movieInterval > 0)
			{
				this.movieButton.interactable = false;

				if (movieInterval > 0)
				{
					this.movieCountText.text = GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_DIALOG_BTN_MOVIE_REST_COUNT", movieInterval);
				}
			}

			this.selected = false;
			// A null callback is replaced by a no-op so the handlers can invoke it
			// unconditionally.
			this.onSelected = onClosed ?? ((a) => { });
			base.Show(null);
		}

		public void OnClickItemFastButton()
		{
			if (selected)
			{
				return;
			}
			selected = true;
			// The result is reported before Hide is called.
			onSelected.Invoke(Result.ItemFast);
			Hide(null);
		}

		public void OnClickMovieFastButton()
		{
			if (selected)
			{
				return;
			}
			selected = true;
			onSelected.Invoke(Result.MovieFast);
			Hide(null);
		}

		public void OnClickNormalButton()
		{
			if (selected)
			{
				return;
			}
			selected = true;
			onSelected.Invoke(Result.Normal);
			Hide(null);
		}

		public void OnClickCancelButton()
		{
			if (selected)
			{
				return;
			}
			selected = true;
			onSelected.Invoke(Result.Cancel);
			Hide(null);
		}
	}
}

/*
 * Offers to restore a heart by watching a video or by spending gems. Each option is enabled only
 * when it can be used, and the player's choice is passed to the caller.
 */
using Client.Framework.Behaviours.UI.Dialog;
using UnityEngine;
using UnityEngine.UI;
using System;
using Client.Framework.Core;
using Client.Framework.Server;
using Client.Game.Controller.Timer;

namespace Client.Game.View.Dialog
{
	public class HeartHealDialog : AnimationDialog
	{
		public enum Result
		{
			Movie, UseGem,Cancel
		}

		[SerializeField] Button gemButton = default;
		[SerializeField] Button movieButton = default;
		[SerializeField] Text movieButtonText = default;
		
		private Action<Result> onSelected = (Result a) => { };


		public void Show(Action<Result> onClosed = null)
		{

			// While AdTimeController reports time remaining, the movie button is disabled and
			// shows how long is left; otherwise it is offered.
			if(AdTimeController.GetRestTime(GameConfig.AnalyticsVideoType.MovieHealHeart.ToString(), 600) > 0)
			{
				movieButtonText.text = string.Format("動画回復まであと{0}",AdTimeController.GetRestTimeString(GameConfig.AnalyticsVideoType.MovieHealHeart.ToString()));
				movieButton.interactable = false;
				// Turning off raycastTarget together with interactable stops the disabled button
				// image from catching taps.
				movieButton.GetComponent<Image>().raycastTarget = false;
			}
			else
			{
				movieButtonText.text = "動画を見てハートを1つ回復";
				movieButton.interactable = true;
				movieButton.GetComponent<Image>().raycastTarget = true;
			}
			// Gems can only be used when the player has at least 3.
			var active = GameSingleton<GemManager>.Instance.Gems >= 3;
			gemButton.interactable = active;
			gemButton.GetComponent<Image>().raycastTarget = active;
					
			
			onSelected = onClosed ?? ((Result a) => { });
			base.Show();
		}

		public void OnClickMovie()
		{
			
			onSelected(Result.Movie);
		}

		public void OnClickGem()
		{
			onSelected(Result.UseGem);
		}

		public void OnClickCancel()
		{
			onSelected(Result.Cancel);
		}
	}
}

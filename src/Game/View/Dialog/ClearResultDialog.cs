/*
 * Shows the stage-clear result: up to three stars pop in one after another, then the earned-coin
 * text appears and animates. The buttons report Movie or OK to the caller, but only after every
 * star animation has finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Client.Framework.Behaviours.UI.Dialog;
using Client.Framework.Core;
using Client.Framework.Ad;
using Client.Framework.Sounds;
using System;
using System.Collections.Generic;
namespace Client.Game.View.Dialog
{
	public class ClearResultDialog : AnimationDialog
	{
		private Action<Result> onSelected = (Result a) => { };
		[SerializeField] Text addCoinText = default;
		[SerializeField] Button movieButton = default;
		[SerializeField] List<GameObject> starList = default;
		[SerializeField] TypefaceAnimator textAnimation = default;

		public enum Result
		{
			Movie, OK
		}
		
		/// <summary>
		/// Number of star animations still running; clicks are ignored while it is above zero.
		/// </summary>
		int tweening;
		
		public void Show(int addCoins,int starCount,Action<Result> onClosed = null)
		{
			SetCoins(addCoins);
			//テキスト表示はステップが終わるまで
			addCoinText.transform.parent.gameObject.SetActive(false);
			
			// The movie button starts enabled only when coins were earned and an ad is ready. Ad
			// readiness is checked again after the stars finish.
			bool buttonActive = (addCoins > 0 && GameSingleton<AdVideoManager>.Instance.IsReady());
			movieButton.interactable = buttonActive;
			movieButton.image.raycastTarget  = buttonActive;
			textAnimation.progress = 0;
			tweening = starCount;
			for(int i = 0; i < 3;i++)
			{
				if(i < starCount)
				{
					var star = starList[i];
					star.transform.localScale  = Vector3.zero;
					// Star i waits 0.7 + i × 0.4 seconds (0.7, 1.1 and 1.5), grows to three times
					// its size in 0.25 s, then shrinks back in 0.25 s.
					Sequence seq = DOTween.Sequence();
					seq.AppendInterval(0.7f + i * 0.4f).Append(star.transform.DOScale(new Vector3(3,3,3),0.25f)).Append(star.transform.DOScale(Vector3.one,0.25f)).AppendCallback(()=>{
						tweening--;
						GameSingleton<SoundManager>.Instance.PlaySE("gacha_get");
						// Only the last star to finish reveals the coin text, and only when coins
						// were earned.
						if(tweening <= 0 && addCoins > 0)
						{
							addCoinText.transform.parent.gameObject.SetActive(true);
							buttonActive = (GameSingleton<AdVideoManager>.Instance.IsReady());
							movieButton.interactable = buttonActive;
							movieButton.image.raycastTarget  = buttonActive;
							PlayTextAnimation();
						}
					});
				}
				else
				{
					// Stars beyond the earned count are hidden; starList needs at least three
					// entries.
					starList[i].SetActive(false);
				}
			}


			onSelected = onClosed ?? ((Result a) => { });
			base.Show();
		}

		public void PlayTextAnimation()
		{
			textAnimation.Play();
		}
		
		public void SetCoins(int coins)
		{
			addCoinText.text = string.Format("コイン{0}枚GET!",coins);
			addCoinText.transform.parent.gameObject.SetActive(coins > 0);
		}

		public void OnClickMovie()
		{
			if(tweening > 0)
			{
				return;
			}
			// Disabled so that repeated taps don't send Movie again.
			movieButton.interactable = false;
			onSelected(Result.Movie);
		}

		public void OnClickExit()
		{
			if(tweening > 0)
			{
				return;
			}
			onSelected(Result.OK);
		}

	}
}

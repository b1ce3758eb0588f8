using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Framework.Ad;
using Client.Game.Controller.Infection;

namespace Client.Game.View.UI
{
	/// <summary>
	/// リザルト画面：結果、スコア、ポイント、感染記録、ネイティブ広告
	/// </summary>
	public class ResultContainer : SystemBehaviour
	{
		public enum Result
		{
			Play,
			Retry,
			ToStageSelect
		}

		/// <summary>The player's record: the frame (60 a second) of each of its infections, the stage and the zombie count.</summary>
		[Serializable]
		public class RecordFrame
		{
			public List<int> recordTimeList = new List<int>();
			public int stageIndex;
			public int deadCount;
		}

		/// <summary>Seconds before onDone is called.</summary>
		private const float ShowTime = 1f;

		[SerializeField]
		private Text resultText;

		[SerializeField]
		private Text scoreText;

		[SerializeField]
		private Text pointText;

		[SerializeField]
		private Text recordText;

		[SerializeField]
		private GameObject playButton;

		[SerializeField]
		private AdmobNativeAdvanceObserver nativeAd;

		[HideInInspector]
		public Action<Result> onClick = (a) => { };

		[HideInInspector]
		public RecordFrame recordFrame = new RecordFrame();

		/// <summary>
		/// Adds plusCoin to the points and shows the result. Play (the next stage) is offered only
		/// after a clear. While the review dialog is up (showReview false) the native ad stays hidden.
		/// </summary>
		public void Play(bool result, int stage, bool next, int plusCoin, bool showReview, Action onDone)
		{
			PlayerPrefsEx.AddInt(GameConfig.SaveKey.CurrentPoint.ToString(), plusCoin, true);

			this.SetActive(true);
			this.resultText.text = string.Format("Infect{0} {1}", stage, result ? "Infected." : "Failed.");
			this.scoreText.text = StageInfo.Instance.GetScore(stage) + "%";
			this.pointText.text = string.Format("+{0} : {1}", plusCoin, PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString()));
			this.recordText.text = string.Format("Infect{0} x{1} : {2}", this.recordFrame.stageIndex, this.recordFrame.deadCount, string.Join(" ", this.recordFrame.recordTimeList.Select(frame => (frame / 60f).ToString("0.0") + "s")));
			this.playButton.SetActive(result && next);

			var appInstallAd = showReview ? GameSingleton<AdMob>.Instance.GetNativeAppInstall() : null;
			if (appInstallAd != null)
			{
				this.nativeAd.SetNativeAppInstall(appInstallAd);
			}
			else
			{
				// A null content ad hides the layout.
				this.nativeAd.SetNativeContent(showReview ? GameSingleton<AdMob>.Instance.GetNativeContent() : null);
			}

			this.StartCoroutine(this._WaitDone(onDone));
		}

		private IEnumerator _WaitDone(Action onDone)
		{
			yield return new WaitForSeconds(ShowTime);
			onDone();
		}

		/// <summary>Play, Retry and To stage select buttons.</summary>
		public void OnClick(Result result)
		{
			this.onClick(result);
		}
	}
}

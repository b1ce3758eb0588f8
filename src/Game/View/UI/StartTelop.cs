/*
 * Shows a title and mission text, hides them two seconds later and then runs the caller's
 * callback, timed by a coroutine that Play starts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;

namespace Client.Game.View.UI
{
	/// <summary>
	/// 開始・クリア・失敗のテロップ
	/// </summary>
	public class StartTelop : SystemBehaviour
	{
		/// <summary>Seconds the telop stays on screen.</summary>
		private const float ShowTime = 2f;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text missionText;

		public void Play(string title, string mission, Action onDone)
		{
			this.titleText.text = title;
			this.missionText.text = mission;
			this.SetActive(true);
			this.StartCoroutine(this._Play(onDone));
		}

		private IEnumerator _Play(Action onDone)
		{
			yield return new WaitForSeconds(ShowTime);
			this.SetActive(false);
			// onDone runs after the telop is hidden and is not null-checked, so callers must pass
			// one.
			onDone();
		}
	}
}

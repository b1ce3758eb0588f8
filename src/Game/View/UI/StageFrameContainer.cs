/*
 * One stage button on the stage select screen. SetData fills in the number, score and result and
 * hides the forward marker. SetForword shows the marker, and clicks report the stage number
 * through onClicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Game.Controller.Infection;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ステージ選択の枠：ボタンのラベルがステージ番号
	/// </summary>
	public class StageFrameContainer : SystemBehaviour
	{
		[SerializeField]
		private Button button;

		[SerializeField]
		private Text scoreText;

		[SerializeField]
		private Text resultText;

		[SerializeField]
		private GameObject forwordMarker;

		[HideInInspector]
		public Action<int> onClicked = (a) => { };

		private int stage;

		private void Awake()
		{
			// Registered once, so each click reports the stage that SetData last stored.
			this.button.onClick.AddListener(this.OnClick);
		}

		public void SetData(int stage, int score, StageInfo.Result result)
		{
			this.stage = stage;
			this.button.GetComponentInChildren<Text>().text = stage.ToString();
			// The score is shown as a percent, so 75 becomes "75%".
			this.scoreText.text = score + "%";
			// Shows the enum name of StageInfo.Result.
			this.resultText.text = result.ToString();
			// SetData hides the marker, so SetForword must come after it for the marker to stay
			// visible.
			this.forwordMarker.SetActive(false);
		}

		/// <summary>Marks the furthest stage that can be played.</summary>
		public void SetForword()
		{
			this.forwordMarker.SetActive(true);
		}

		public void OnClick()
		{
			this.onClicked(this.stage);
		}
	}
}

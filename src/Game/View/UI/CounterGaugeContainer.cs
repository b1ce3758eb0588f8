/*
 * Holds four counts and redraws both texts and both gauges in every setter. The setters can
 * therefore be called in any order, and the display is current after each call.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;

namespace Client.Game.View.UI
{
	/// <summary>
	/// 感染数（黒）と脱出数（白）のゲージ
	/// </summary>
	public class CounterGaugeContainer : SystemBehaviour
	{
		[SerializeField]
		private Text blackText;

		[SerializeField]
		private Text whiteText;

		[SerializeField]
		private Image blackGauge;

		[SerializeField]
		private Image whiteGauge;

		private int totalCount;
		private int clearCount;
		private int blackCount;
		private int whiteCount;

		public void SetTotalCount(int count)
		{
			this.totalCount = count;
			this._UpdateGauge();
		}

		public void SetClearCount(int count)
		{
			this.clearCount = count;
			this._UpdateGauge();
		}

		public void SetBlack(int count)
		{
			this.blackCount = count;
			this._UpdateGauge();
		}

		public void SetWhite(int count)
		{
			this.whiteCount = count;
			this._UpdateGauge();
		}

		/// <summary>Black reads against the clear count, white against everyone on the stage.</summary>
		private void _UpdateGauge()
		{
			this.blackText.text = string.Format("{0}/{1}", this.blackCount, this.clearCount);
			this.whiteText.text = string.Format("{0}/{1}", this.whiteCount, this.totalCount);
			// Max with 1 avoids dividing by zero before a total is set. With a total of 0, a count
			// of 2 gives 2, which Image clamps to full.
			float total = Mathf.Max(this.totalCount, 1);
			// Both bars fill against totalCount, while the black text reads against clearCount.
			// For example, 5 infected out of 20 with a clear count of 10 shows 5/10 but a
			// quarter-full bar.
			this.blackGauge.fillAmount = this.blackCount / total;
			this.whiteGauge.fillAmount = this.whiteCount / total;
		}
	}
}

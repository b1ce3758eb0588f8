using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ステージ開始前のシナリオテキスト
	/// </summary>
	public class ScenarioContainer : SystemBehaviour
	{
		[SerializeField]
		private Text scenarioText;

		/// <summary>An empty text leaves the container hidden.</summary>
		public void SetText(string text)
		{
			this.scenarioText.text = text;
			this.SetActive(!string.IsNullOrEmpty(text));
		}

		public void Hide()
		{
			this.SetActive(false);
		}
	}
}

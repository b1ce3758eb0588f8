using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;

namespace Client.Game.View.Common
{
	/// <summary>
	/// Shows the directions the player's zombie can be slid to from its tile. No scene holds it,
	/// so it builds its own Text.
	/// </summary>
	public class SlideArrowContainer : SceneSingleton<SlideArrowContainer>
	{
		/// <summary>One arrow per Dir index: up, right, down, left.</summary>
		private static readonly string[] Arrows = { "↑", "→", "↓", "←" };

		private Text arrowText;

		private void Awake()
		{
			var arrow = new GameObject("Arrows");
			arrow.transform.SetParent(this.transform);
			this.arrowText = arrow.AddComponent<Text>();
		}

		/// <summary>Hides the arrows without deactivating the singleton itself.</summary>
		public void SetActive(bool active)
		{
			this.arrowText.gameObject.SetActive(active);
		}

		/// <summary>open[dir] is true when the tile in that Dir can be walked to.</summary>
		public void SetDirections(bool[] open)
		{
			string text = string.Empty;
			for (int dir = 0; dir < open.Length; ++dir)
			{
				if (open[dir])
				{
					text += Arrows[dir];
				}
			}
			this.arrowText.text = text;
		}
	}
}

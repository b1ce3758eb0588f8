/*
 * One cube in the collection. Set fills its image, tint, name and price and clears the selection
 * frame. SetState shows whether it is bought, and clicks report the cube's id through onSelected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;

namespace Client.Game.View.UI
{
	/// <summary>
	/// コレクションのキューブ：ボタンのラベルが名前
	/// </summary>
	public class CubicItemButton : SystemBehaviour
	{
		public enum State
		{
			UnBuy,
			Buiable,
			Buied
		}

		[SerializeField]
		private Button button;

		[SerializeField]
		private Image cubeImage;

		[SerializeField]
		private Text costText;

		[SerializeField]
		private Text stateText;

		[SerializeField]
		private GameObject selectFrame;

		[HideInInspector]
		public Action<int> onSelected = (a) => { };

		public int id { get; private set; }

		private void Awake()
		{
			// Registered once, so every click reports the id that Set last stored.
			this.button.onClick.AddListener(this.OnClick);
		}

		public void Set(int id, Sprite sprite, string name, int cost, string color)
		{
			this.id = id;
			this.cubeImage.sprite = sprite;
			// color is an HTML-style string such as "#ff8000".
			this.cubeImage.color = Utility.ColorTranslator_FromHtml(color);
			this.button.GetComponentInChildren<Text>().text = name;
			this.costText.text = cost.ToString();
			this.FrameActive(false);
		}

		/// <summary>An owned cube shows no price.</summary>
		public void SetState(State state)
		{
			// Shows the enum name itself, for example "Buiable".
			this.stateText.text = state.ToString();
			// The price is hidden only for Buied; UnBuy and Buiable keep it visible.
			this.costText.gameObject.SetActive(state != State.Buied);
		}

		public void FrameActive(bool active)
		{
			this.selectFrame.SetActive(active);
		}

		public void OnClick()
		{
			this.onSelected(this.id);
		}
	}
}

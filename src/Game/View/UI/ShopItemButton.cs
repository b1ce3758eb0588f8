/*
 * One button in the shop list. The owner sets its index, thumbnail, texts and a single price, and
 * a click reports the index through onClicked.
 */
using System;
using Client.Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ショップの商品1つ分のボタンです。
	/// </summary>
	public class ShopItemButton : SystemBehaviour
	{
		[SerializeField] Image thumbnailImage = default;
		[SerializeField] Text nameText = default;
		[SerializeField] Text countText = default;
		[SerializeField] Text limitText = default;
		[SerializeField] Text commentText = default;
		[SerializeField] Text priceText = default;
		[SerializeField] GameObject gemIcon = default;
		[SerializeField] GameObject coinIcon = default;
		/// <summary>曜日限定の商品に付ける印</summary>
		[SerializeField] GameObject dayLimitedMark = default;

		/// <summary>
		/// A no-op by default, so clicks before a handler is set are ignored.
		/// </summary>
		public Action<int> onClicked = (int index) => {};
		private int index;

		public void SetIndex(int index)
		{
			this.index = index;
		}

		public void SetSprite(Sprite sprite)
		{
			this.thumbnailImage.sprite = sprite;
		}

		public void SetText(string itemName, int count, int buyCount, string comment, bool isAllToDay)
		{
			this.nameText.text = itemName;
			// The count gets an x prefix, so 5 becomes "x5".
			this.countText.text = "x" + count;
			// buyCount appears as a plain number in the limit text.
			this.limitText.text = buyCount.ToString();
			this.commentText.text = comment;
			// The day mark shows only when isAllToDay is false, meaning the item is not sold every
			// day.
			this.dayLimitedMark.SetActive(!isAllToDay);
		}

		public void SetGemPrice(int gem)
		{
			this._SetPrice(gem, true);
		}

		public void SetCoinPrice(int coin)
		{
			this._SetPrice(coin, false);
		}

		/// <summary>
		/// Sets the price and shows exactly one of the two icons. For example, SetGemPrice(30)
		/// shows 30 with the gem icon and hides the coin icon.
		/// </summary>
		private void _SetPrice(int price, bool gem)
		{
			this.priceText.text = price.ToString();
			this.gemIcon.SetActive(gem);
			this.coinIcon.SetActive(!gem);
		}

		public void OnClick()
		{
			this.onClicked(this.index);
		}
	}
}

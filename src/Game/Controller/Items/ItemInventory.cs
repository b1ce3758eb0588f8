/*
 * Keeps the unreceived and received item lists as JSON strings in PlayerPrefsEx, using the SaveKey
 * names as keys. Every call reloads and rewrites a whole list, so nothing is cached in the
 * instance. Recieve moves one entry from the unreceived list to the front of the received list. It
 * credits the count to GemManager for gems, CoinManager for coins, or otherwise the item master's
 * saveKey.
 */
using System;
using System.Collections.Generic;
using Client.Framework.Core;
using Client.Framework.Dao;
using Client.Framework.Server;
using Client.Game.Controller.Item;
using Client.Game.Model;
using Client.Game.Model.Master;
using LitJson;

namespace Client.Game.Controller.Items
{
	/// <summary>
	/// プレゼントボックス。未受取と受取済みのアイテムをPlayerPrefsExに保存します。
	/// </summary>
	public class ItemInventory : Singleton<ItemInventory>
	{
		enum SaveKey
		{
			ItemInventory,
			ItemInventoryRecieved
		}

		/// <summary>未受取のアイテム</summary>
		public List<ItemInventoryModel> GetItemInventryList()
		{
			return this._Load(SaveKey.ItemInventory);
		}

		/// <summary>受取済みのアイテム</summary>
		public List<ItemInventoryModel> GetRecievedInventryList()
		{
			return this._Load(SaveKey.ItemInventoryRecieved);
		}

		public void Add(int itemId, int count, string comment)
		{
			var list = this.GetItemInventryList();
			// createdAt stays empty until the item is received.
			list.Add(new ItemInventoryModel { itemId = itemId, count = count, comment = comment, createdAt = string.Empty });
			this._Save(SaveKey.ItemInventory, list, true);
		}

		/// <summary>
		/// 未受取のindex番目を受け取り、所持数に加えて受取済みに移します。
		/// </summary>
		public void Recieve(int index, bool save)
		{
			var list = this.GetItemInventryList();
			var recievedList = this.GetRecievedInventryList();
			// The index must lie within the unreceived list, or the indexer throws.
			var model = list[index];
			list.RemoveAt(index);
			model.createdAt = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
			// Inserting at position 0 keeps the newest receipt first.
			recievedList.Insert(0, model);

			var item = GameSingleton<MasterManager>.Instance.Get<ItemMaster>().Get(model.itemId);
			switch ((ItemConfig.ItemId)model.itemId)
			{
				case ItemConfig.ItemId.Gem:
					GameSingleton<GemManager>.Instance.Add(model.count, true, true);
					break;
				case ItemConfig.ItemId.Coin:
					GameSingleton<CoinManager>.Instance.Add(model.count, false);
					break;
				default:
					PlayerPrefsEx.AddInt(item.saveKey, model.count);
					break;
			}
			// The unreceived list is written without flushing. Only the second write passes the
			// caller's save flag.
			this._Save(SaveKey.ItemInventory, list, false);
			this._Save(SaveKey.ItemInventoryRecieved, recievedList, save);
		}

		public void AllRecieve()
		{
			var count = this.GetItemInventryList().Count;
			for (var i = 0; i < count; i++)
			{
				// Always takes index 0 because each call removes the head. The count is read once
				// before the loop, and only the last call passes save as true, so the data is
				// flushed once.
				this.Recieve(0, i == count - 1);
			}
		}

		private List<ItemInventoryModel> _Load(SaveKey key)
		{
			var json = PlayerPrefsEx.GetString(key.ToString());
			// No stored data yields an empty list.
			if (string.IsNullOrEmpty(json))
			{
				return new List<ItemInventoryModel>();
			}
			return JsonMapper.ToObject<List<ItemInventoryModel>>(json);
		}

		private void _Save(SaveKey key, List<ItemInventoryModel> list, bool save)
		{
			PlayerPrefsEx.SetString(key.ToString(), JsonMapper.ToJson(list), save);
		}
	}
}

/*
 * Drives dialogs that no scene holds by adding each one to the running title through the runner's
 * add command. Each is then worked with tap, click, type and pause commands, and the test reads
 * what the runner prints as the screen. One Runner per test instance is booted on a fresh data
 * path. The helpers fail the test on any printed error, fetch the newest added dialog, and list
 * active buttons in layout order. Most tests assert either the printed callback text or the saved
 * values, such as gems, coins and tickets, that a dialog changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Framework.Ad;
using Client.Framework.Core;
using Client.Framework.Server;
using Client.Game;
using Client.Game.Controller.Items;
using Client.Game.Dialog;
using Client.Game.View.Dialog;
using Client.Game.View.UI;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The dialogs that no scene holds, put into the scene as the host's `add` does.</summary>
	[Collection("Engine")]
	public class DialogTests
	{
		/// <summary>
		/// xUnit creates the class anew for each test, so every test gets a freshly booted title
		/// and save data.
		/// </summary>
		private readonly Runner runner = Title(NewDataPath());

		private T _Add<T>() where T : Component
		{
			// Last picks the newest root because a test may add the same dialog twice, as the
			// clear result test does. The parent check skips any nested object that shares the
			// type's name.
			this._Run("add " + typeof(T).Name);
			return EngineLoop.Objects.Last(root => root.name == typeof(T).Name && root.transform.parent == null).GetComponent<T>();
		}

		private string _Run(string command)
		{
			string printed = this.runner.Execute(command);
			// Any printed text containing "error" fails the test at the step that caused it,
			// rather than at a later assertion.
			Assert.DoesNotContain("error", printed);
			return printed;
		}

		private void _Answer(string key)
		{
			// The click command picks a button by its caption, so the text key is first turned
			// into the shown text.
			this._Run("click " + Text(key));
		}

		/// <summary>
		/// Takes the distinct parents of every active T, then each parent's T children in hierarchy
		/// order. The names therefore follow the row layout rather than the order FindObjectsOfType
		/// returns.
		/// </summary>
		private static string[] _Listed<T>() where T : Component
		{
			// in drawing order
			return UnityEngine.Object.FindObjectsOfType<T>().Where(button => button.gameObject.activeInHierarchy).Select(button => button.transform.parent).Distinct()
				.SelectMany(parent => parent.GetComponentsInChildren<T>()).Select(button => button.name).ToArray();
		}

		private static T _Child<T>(Component parent, string name) where T : Component
		{
			// Transform.Find looks only at direct children; a missing name gives null and the
			// GetComponent call then throws.
			return parent.transform.Find(name).GetComponent<T>();
		}

		[Fact]
		public void ShopListsTodaysPricedEntriesRefusesShortMoneyAndBuysThroughTheConfirmDialog()
		{
			this._Run("add ShopDialog");
			this._Run("tap ShopDialog.Show");
			// entry 3 costs nothing
			Assert.Equal(new[] { "ShopItemButton0", "ShopItemButton1" }, _Listed<ShopItemButton>());
			// No gems have been added yet, so tapping with argument 2 must bring up the shortage
			// message, which OK dismisses.
			this._Run("tap ShopDialog.OnClickButtons 2");
			Assert.Contains("ジェムが足りません", this.runner.Show());
			this._Answer("DIALOG_OK");
			this._Run("tap ShopDialog.OnClickCoinShopTab");
			var expected = new List<string> { "ShopItemButton3" };
			// Entries 4 and 5 appear only on Saturday and Sunday, so the expected coin tab follows
			// the machine clock.
			if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday)
			{
				expected.Add("ShopItemButton4");
			}
			if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
			{
				expected.Add("ShopItemButton5");
			}
			Assert.Equal(expected, _Listed<ShopItemButton>());
			this._Run("tap ShopDialog.OnClickButtons 4");
			Assert.Contains("コインが足りません", this.runner.Show());
			this._Answer("DIALOG_OK");

			// With 12 gems added, the purchase below leaves 2, so the product tapped with argument
			// 2 costs 10.
			GemManager.Instance.Add(12, true, false);
			this._Run("tap ShopDialog.OnClickGemShopTab");
			// the pooled rows come back in the order of the first build
			Assert.Equal(new[] { "ShopItemButton0", "ShopItemButton1" }, _Listed<ShopItemButton>());
			this._Run("tap ShopDialog.OnClickButtons 2");
			// a product without a name of its own is named after its item, as in the list
			Assert.Contains("nameText: コイン", this.runner.Show());
			this._Run("tap ShopConfirmDialog.OnClickDecide");
			Assert.Contains("gemText: 2", this.runner.Show());
			var box = ItemInventory.Instance.GetItemInventryList();
			// The first inventory entry now holds item 20 with a count of 100, the bought
			// product's contents.
			Assert.Equal(new[] { 20, 100 }, new[] { box[0].itemId, box[0].count });
			this._Answer("DIALOG_OK");
			// entry 2 sells its product once a day
			Assert.Equal(new[] { "ShopItemButton0" }, _Listed<ShopItemButton>());
		}

		[Fact]
		public void InventoryReceivesOneThenAll()
		{
			// The ticket count is read before receiving, so the check below is relative: one
			// received item adds 5 tickets.
			var tickets = PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString());
			// Products 2 and 3 are bought straight through the controller, giving two unreceived
			// inventory rows.
			Singleton<ProductController>.Instance.Buy(2);
			Singleton<ProductController>.Instance.Buy(3);
			this._Run("add InventoryDialog");
			this._Run("tap InventoryDialog.Show");
			Assert.Equal(2, _Listed<InventoryButtonList>().Length);
			// Receives row 0, with its item name passed along. YES confirms and OK dismisses the
			// result message.
			this._Run("tap InventoryDialog.OnClickButtons 0 スピードチケット");
			this._Answer("DIALOG_YES");
			this._Answer("DIALOG_OK");
			Assert.Equal(tickets + 5, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()));
			Assert.Single(_Listed<InventoryButtonList>());
			this._Run("tap InventoryDialog.OnClickRecievedTab");
			Assert.Single(_Listed<InventoryButtonList>());
			this._Run("tap InventoryDialog.OnClickNonRecieveTab");
			this._Run("tap InventoryDialog.OnClickAllRecieve");
			this._Answer("DIALOG_YES");
			this._Answer("DIALOG_OK");
			// The remaining row, taken by receive-all, gives 100 coins, and the unreceived tab is
			// left empty.
			Assert.Equal(100, CoinManager.Instance.Coins);
			Assert.Empty(_Listed<InventoryButtonList>());
			this._Run("tap InventoryDialog.OnClickRecievedTab");
			// Both received rows are now listed under the received tab.
			Assert.Equal(2, _Listed<InventoryButtonList>().Length);
		}

		[Fact]
		public void LoginBonusShowsTheThumbnailsOfItsBonusAndCloses()
		{
			var dialog = this._Add<LoginBonusDialog>();
			var closed = false;
			// The callback flips closed, so the close tap below can be shown to call it.
			dialog.Show(2, 1, () => closed = true);
			// Images without a sprite become empty names, so the suffix checks don't throw on
			// null.
			var sprites = dialog.GetComponentsInChildren<Image>().Select(image => image.sprite?.name ?? string.Empty).ToList();
			Assert.Contains(sprites, name => name.EndsWith("item_point"));
			Assert.Contains(sprites, name => name.EndsWith("product_ticket_pack"));
			this._Run("tap LoginBonusDialog.OnClickClose");
			Assert.True(closed);
			Assert.False(dialog.IsActive());
		}

		[Fact]
		public void EvaluateDialogAnswersTheChoice()
		{
			var dialog = this._Add<EvaluateDialog>();
			this._Run("tap EvaluateDialog.Show");
			// The rating callback prints the result as its integer value, so the expected text is
			// built from the cast of Result.Later.
			Assert.Equal("callback: onClosed(" + (int)EvaluateDialog.Result.Later + ")\n", this._Run("tap EvaluateDialog.OnClickLater"));
			Assert.False(dialog.IsActive());
		}

		[Fact]
		public void ClearResultShowsStarsAndCoinsThenAnswers()
		{
			var dialog = this._Add<ClearResultDialog>();
			var results = new List<ClearResultDialog.Result>();
			// results.Add collects every answer. An exit tap while the stars still play must
			// record nothing.
			dialog.Show(100, 2, results.Add);
			this._Run("tap ClearResultDialog.OnClickExit");
			Assert.Empty(results);
			// a pause halfway holds the stars where they are
			this.runner.Wait(1f);
			this._Run("pause 1");
			this._Run("pause 0");
			this.runner.Wait(1f);
			Assert.Contains("コイン100枚GET!", this.runner.Show());
			Assert.Equal(2, dialog.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("starList")));
			// Coins were earned and a video is ready, so the doubling button is interactable.
			Assert.True(GameSingleton<AdVideoManager>.Instance.IsReady());
			Assert.True(dialog.GetComponentInChildren<Button>().interactable);
			this._Run("tap ClearResultDialog.OnClickExit");
			Assert.Equal(new[] { ClearResultDialog.Result.OK }, results);

			// no coins: no video to double them
			var noCoins = this._Add<ClearResultDialog>();
			noCoins.Show(0, 3);
			Assert.False(noCoins.GetComponentInChildren<Button>().interactable);
		}

		[Fact]
		public void FailedDialogAnswersTheChoice()
		{
			this._Add<FailedDialog>();
			this._Run("tap FailedDialog.Show");
			Assert.Contains("callback: onClosed(Retry)", this._Run("tap FailedDialog.OnClickRetry"));
			// This second tap comes without a new Show and still answers Exit through the same
			// callback.
			Assert.Contains("callback: onClosed(Exit)", this._Run("tap FailedDialog.OnClickExit"));
		}

		[Fact]
		public void HeartHealWaitsOutTheVideoIntervalAndNeedsThreeGems()
		{
			// This is the analytics name of the heal video, appended to AdWatchedTime below.
			var key = GameConfig.AnalyticsVideoType.MovieHealHeart.ToString();
			var dialog = this._Add<HeartHealDialog>();
			this._Run("tap HeartHealDialog.Show");
			Assert.Contains("movieButtonText: 動画を見てハートを1つ回復", this.runner.Show());
			Assert.True(_Child<Button>(dialog, "movieButton").interactable);
			// There are no gems yet, so only the video button is on while no video has been
			// watched.
			Assert.False(_Child<Button>(dialog, "gemButton").interactable);

			// the time a video was last watched, as the game keeps it
			PlayerPrefsEx.SetLong("AdWatchedTime" + key, Utility.GetUnixTime());
			// Three gems, the price the test's name gives, turn the gem button on.
			GemManager.Instance.Add(3, true, false);
			this._Run("tap HeartHealDialog.Show");
			Assert.False(_Child<Button>(dialog, "movieButton").interactable);
			// A video watched just now leaves a ten-minute wait before the next one.
			Assert.Contains("動画回復まであと10:00", this.runner.Show());
			Assert.True(_Child<Button>(dialog, "gemButton").interactable);
			Assert.Contains("callback: onClosed(UseGem)", this._Run("tap HeartHealDialog.OnClickGem"));
		}

		[Fact]
		public void StartDialogShowsTheImageOfTheClearType()
		{
			var dialog = this._Add<StartDialog>();
			// Field reads the dialog's itemListPrefab member, here a list of sprites indexed by
			// ClearType value.
			var sprites = Field<List<Sprite>>(dialog, "itemListPrefab");
			foreach (PuzzleParam.ClearType clearType in Enum.GetValues(typeof(PuzzleParam.ClearType)))
			{
				this._Run("tap StartDialog.SetClearType " + clearType);
				// Assert.Same checks reference identity, so the exact sprite at that index must be
				// on itemImage.
				Assert.Same(sprites[(int)clearType], _Child<Image>(dialog, "itemImage").sprite);
			}
		}

		[Fact]
		public void DeviceChangeDialogsShowThePasswordAndReturnTheTypedOne()
		{
			var show = this._Add<DeviceChangeShowPasswordDialog>();
			var closed = false;
			show.Show("AB12CD", () => closed = true);
			Assert.Contains("passwordText: AB12CD", this.runner.Show());
			this._Run("tap DeviceChangeShowPasswordDialog.Close");
			Assert.True(closed);

			var input = this._Add<DeviceChangeInputPasswordDialog>();
			this._Run("tap DeviceChangeInputPasswordDialog.Show");
			// The typed text goes to the input field before the decide tap, which returns it
			// through onClickedDecide.
			this._Run("type XY34");
			Assert.Contains("callback: onClickedDecide(XY34)", this._Run("tap DeviceChangeInputPasswordDialog.OnClickDecideButton"));
			Assert.False(input.IsActive());
		}

		[Fact]
		public void FreePositionButtonFollowsTheDrag()
		{
			var button = this._Add<FreePositionButton>();
			button.transform.position = new Vector3(10, 20, 0);
			this._Run("tap FreePositionButton.OnBeginDrag 100,100");
			this._Run("tap FreePositionButton.OnDrag 130,60");
			this._Run("tap FreePositionButton.OnEndDrag 130,60");
			// The button moves by the drag delta: (130-100, 60-100) = (30, -40) added to (10, 20)
			// gives (40, -20).
			Assert.Equal(new Vector3(40, -20, 0), button.transform.position);
		}
	}
}

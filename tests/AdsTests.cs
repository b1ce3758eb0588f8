using System.Collections.Generic;
using System.Linq;
using Client;
using Client.Framework.Ad;
using Client.Framework.Core;
using Client.Framework.UI.Dialog;
using Client.Game;
using Client.Game.Controller;
using Client.Game.Dialog;
using Client.Game.Scene;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Tests.TestSupport;

namespace Tests
{
	/// <summary>The ads and the stage select's video ticket and purchase.</summary>
	[Collection("Engine")]
	public class AdsTests
	{
		/// <summary>A store where everything is paid: only these tests set it up, through OnInitialized.</summary>
		private class PaidStore : IStoreController, IExtensionProvider, IAppleExtensions
		{
			/// <summary>
			/// Purchases are reported back to this listener, which is the game's
			/// PurchaserController in the test that uses this store.
			/// </summary>
			private readonly IStoreListener listener;

			public PaidStore(IStoreListener listener)
			{
				this.listener = listener;
			}

			/// <summary>
			/// Empty, because the purchase path never looks a product up: InitiatePurchase builds a
			/// fresh product from the id it is given.
			/// </summary>
			public ProductCollection products { get; } = new ProductCollection(new Product[0]);

			/// <summary>
			/// Calls ProcessPurchase straight away within the call, so the grant is done before the
			/// click command returns. OnPurchaseFailed is never called.
			/// </summary>
			public void InitiatePurchase(string productId)
			{
				this.listener.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(productId), new ProductMetadata(string.Empty, productId))));
			}

			public void RestoreTransactions(System.Action<bool> callback)
			{
				callback(true);
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				// A hard cast that serves IAppleExtensions, the one store extension this class
				// implements. Asking for any other extension type throws InvalidCastException.
				return (T)(object)this;
			}
		}

		/// <summary>
		/// Product id of the five-ticket pack. The purchase dialog shows it as a button's text, so
		/// the tests click the button by this id.
		/// </summary>
		private const string Ticket5 = "com.obvotix.infection.ticket5";
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own save folder.
		/// </summary>
		private readonly string dataPath = TestSupport.NewDataPath();

		/// <summary>
		/// Ticket count as saved under the FastItemCount key; the movie reward and the ticket
		/// purchase add to it.
		/// </summary>
		private static int _Tickets()
		{
			return PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString());
		}

		/// <summary>
		/// A set flag is stored as the key's own name and a cleared one as the empty string. The
		/// purchase test reads that name back as "RemoveAd".
		/// </summary>
		private static void _SetRemoveAd(bool removed)
		{
			PlayerPrefsEx.SetString(GameConfig.SaveKey.RemoveAd.ToString(), removed ? GameConfig.SaveKey.RemoveAd.ToString() : string.Empty);
		}

		[Fact]
		public void BannerShowsAndHidesButNeverWithRemoveAd()
		{
			var runner = Title(this.dataPath);
			const string banner = "[AD] YOUR_BANNER_AD_UNIT_ID";

			AdMob.Instance.ShowBanner(true);
			Assert.Contains(banner, runner.Show());
			AdMob.Instance.ShowBanner(false);
			Assert.DoesNotContain(banner, runner.Show());

			// Once the remove-ad flag is saved, a show request leaves the banner off the screen.
			_SetRemoveAd(true);
			AdMob.Instance.ShowBanner(true);
			Assert.DoesNotContain(banner, runner.Show());
		}

		[Fact]
		public void InterstitialShowsClosesAndReloadsWithItsCooldown()
		{
			var runner = Title(this.dataPath);
			var admob = AdMob.Instance;
			int closed = 0;
			// With ads removed, the interstitial is skipped and the close callback runs at once,
			// inside ShowInterstitial.
			_SetRemoveAd(true);
			admob.ShowInterstitial(() => closed++);
			Assert.Equal(1, closed);
			Assert.False(admob.IsInterstitialShow());

			_SetRemoveAd(false);
			admob.ShowInterstitial(() => closed++);
			Assert.True(admob.IsInterstitialShow());
			Assert.Contains("[AD] YOUR_INTERSTITIAL_AD_UNIT_ID", runner.Show());
			Assert.Equal(1, closed);
			// 1.5 seconds of game time are enough for the shown ad to close itself. Closing calls
			// the callback once and leaves the next ad loaded.
			runner.Wait(1.5f);
			Assert.Equal(2, closed);
			Assert.Equal(AdMob.InterstitialState.Loaded, admob.interstitialState);

			// Within the cooldown the caller is let go at once and nothing shows.
			admob.ShowInterstitial(() => closed++);
			Assert.Equal(3, closed);
			Assert.False(admob.IsInterstitialShow());

			// After it, an ad shows again; a resume while it shows closes it, and the destroyed ad leaves the screen.
			runner.Wait(150f);
			admob.ShowInterstitial(() => closed++);
			Assert.True(admob.IsInterstitialShow());
			runner.Execute("pause 1");
			runner.Execute("pause 0");
			Assert.Equal(4, closed);
			Assert.DoesNotContain("[AD] YOUR_INTERSTITIAL_AD_UNIT_ID", runner.Show());
		}

		[Fact]
		public void RewardedVideoSucceedsOnceAndFailsWithNothingLoaded()
		{
			var runner = Title(this.dataPath);
			var manager = AdVideoManager.Instance;
			var results = new List<bool>();
			Assert.True(manager.IsReady());

			manager.Show(results.Add);
			Assert.True(manager.playing);
			// Steps at most 120 frames and stops on the first result, so the test cannot hang if
			// the video never reports.
			for (int frame = 0; frame < 120 && results.Count == 0; frame++)
			{
				runner.Step();
			}
			// The next video is still loading: showing now reports failure.
			manager.Show(results.Add);
			// By the end of this wait, the refused request has reported false and the next video
			// has finished loading.
			runner.Wait(1f);
			Assert.Equal(new[] { true, false }, results);
			Assert.False(manager.playing);
			Assert.True(manager.IsReady());
		}

		[Fact]
		public void NativeAdFillsTheLayoutAsAppInstallOrContent()
		{
			var runner = Title(this.dataPath);
			runner.Execute("add AdmobNativeAdvanceObserver");
			var observer = runner.Find<AdmobNativeAdvanceObserver>();
			var kinds = new HashSet<string>();
			for (int i = 0; i < 2; i++)
			{
				AdMob.Instance.RequestNativeAd();
				// Right after a request nothing is loaded yet; the 0.2 s wait lets the load
				// finish.
				Assert.Null(AdMob.Instance.GetNativeAppInstall());
				runner.Wait(0.2f);
				var appInstall = AdMob.Instance.GetNativeAppInstall();
				var content = AdMob.Instance.GetNativeContent();
				// Each load fills exactly one of the two kinds.
				Assert.True((appInstall == null) != (content == null));
				if (appInstall != null)
				{
					observer.SetNativeAppInstall(appInstall);
					Assert.Contains(": " + appInstall.GetCallToActionText(), runner.Show());
					kinds.Add("appInstall");
				}
				else
				{
					observer.SetNativeContent(content);
					Assert.Contains(": " + content.GetAdvertiserText(), runner.Show());
					kinds.Add("content");
				}
				Assert.Contains(": " + (appInstall != null ? appInstall.GetHeadlineText() : content.GetHeadlineText()), runner.Show());
			}
			// Passes only if the two loads gave different kinds, so both layouts get filled once.
			Assert.Equal(2, kinds.Count);

			// A content ad after an app install ad shows its choices logo again.
			observer.SetNativeAppInstall(new NativeAppInstallAd("install"));
			observer.SetNativeContent(new NativeContentAd("content"));
			Assert.True(Field<RawImage>(observer, "choicesLogo").gameObject.activeSelf);
		}

		[Fact]
		public void IntervalControllerShowsOnceTheIntervalHasPassed()
		{
			var runner = Title(this.dataPath);
			// The last interstitial was 100 s ago, against the 60 s interval set below, so the
			// interval counts as passed.
			PlayerPrefsEx.SetLong("InterstitialShowedTime", Utility.GetUnixTime() - 100);
			var controller = new GameObject("Interstitial").AddComponent<AdInterstitialController>();
			controller.Initialize(60);
			int completed = 0;

			SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, "dialog", () => { });
			// An open dialog holds the interstitial back: nothing shows until the OK click closes
			// the dialog.
			controller.InterstitialShow(() => completed++);
			Assert.False(AdMob.Instance.IsInterstitialShow());
			runner.Execute("click " + Text("DIALOG_OK"));

			controller.InterstitialShow(() => completed++);
			Assert.True(AdMob.Instance.IsInterstitialShow());
			runner.Wait(1.5f);
			Assert.Equal(1, completed);

			// Just after an ad the interval has not passed again, so the caller is completed at
			// once without an ad.
			controller.InterstitialShow(() => completed++);
			Assert.False(AdMob.Instance.IsInterstitialShow());
			Assert.Equal(2, completed);

			runner.Execute("add AdStirPlugin");
			// The AdStir plugin is never ready here, and showing it finishes at once with False.
			Assert.Contains("returned: False", runner.Execute("tap AdStirPlugin.IsReady"));
			Assert.Contains("callback: onFinished(False)", runner.Execute("tap AdStirPlugin.Show"));
		}

		[Fact]
		public void MovieGivesOneTicket()
		{
			var runner = Title(this.dataPath);
			OpenStageSelect(runner);
			int tickets = _Tickets();
			runner.Execute("tap StageSelectScene.OnClickMovie");
			runner.Execute("click " + Text("DIALOG_YES"));
			// The reward arrives only after the video, so the test polls for up to 3 seconds for
			// the extra ticket.
			Assert.True(WaitUntil(runner, () => _Tickets() == tickets + 1, 3f));
			Assert.Contains(Text("STAGE_SELECT_DIALOG_GETTED_ITEM"), runner.Show());
			Assert.Contains(": x" + (tickets + 1), runner.Show());
		}

		[Fact]
		public void PurchaseAndRestoreAreAnsweredUnpaidAndGrantNothing()
		{
			var runner = Title(this.dataPath);
			OpenStageSelect(runner);
			int tickets = _Tickets();
			runner.Execute("tap StageSelectScene.OnClickBuy");
			// the scene's own dialog, which its _IsActive() checks
			Assert.True(Field<PurchaseDialog>(runner.Find<StageSelectScene>(), "purchaseDialog").IsActive());
			// The opened dialog lists the products, the first non-consumable among them.
			Assert.Contains(": " + PurchaserController.NonConsumableItemList[0], runner.Show());
			runner.Execute("click " + Ticket5);
			Assert.Contains(": " + PurchaseFailureReason.PurchasingUnavailable, runner.Show());
			runner.Execute("click " + Text("DIALOG_OK"));
			runner.Execute("click " + Text("PURCHASE_DIALOG_BTN_RESTORE"));
			Assert.Contains(Text("DIALOG_PURCHASE_RESTORE_FAILED"), runner.Show());
			runner.Execute("click " + Text("DIALOG_OK"));
			// Neither the failed purchase nor the failed restore changed the ticket count.
			Assert.Equal(tickets, _Tickets());
		}

		[Fact]
		public void APaidStoreReachesEachBranchOfTheBuySuccess()
		{
			var runner = Title(this.dataPath);
			OpenStageSelect(runner);
			int tickets = _Tickets();
			runner.Execute("tap StageSelectScene.OnClickBuy");
			var purchaser = SceneSingleton<PurchaserController>.Instance;
			var store = new PaidStore(purchaser);
			purchaser.OnInitialized(store, store);
			runner.Execute("click " + Ticket5);
			// PaidStore processes the purchase within the click, so the five tickets are already
			// saved.
			Assert.Equal(tickets + 5, _Tickets());
			runner.Execute("click " + Text("DIALOG_OK"));
			Assert.Contains(": x" + (tickets + 5), runner.Show());

			// Buying the first non-consumable shows the remove-ad success text and saves the
			// remove-ad flag.
			runner.Execute("click " + PurchaserController.NonConsumableItemList[0]);
			Assert.Contains(Text("PURCHASE_DIALOG_SUCCESS_REMOVE_AD"), runner.Show());
			Assert.Equal("RemoveAd", PlayerPrefsEx.GetString(GameConfig.SaveKey.RemoveAd.ToString()));
			runner.Execute("click " + Text("DIALOG_OK"));

			// The flag is cleared first, so only the restore can set it back.
			_SetRemoveAd(false);
			runner.Execute("click " + Text("PURCHASE_DIALOG_BTN_RESTORE"));
			Assert.Contains(Text("DIALOG_PURCHASE_RESTORE_SUCCESS"), runner.Show());
			Assert.Equal("RemoveAd", PlayerPrefsEx.GetString(GameConfig.SaveKey.RemoveAd.ToString()));
		}
	}
}

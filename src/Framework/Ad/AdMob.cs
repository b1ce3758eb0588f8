/*
 * Singleton wrapper over Google Mobile Ads that owns a bottom banner, a reusable interstitial and
 * a native-ad loader. Initialize runs once and starts the banner and interstitial loads; the other
 * calls do nothing or report back at once until it has run. Interstitials move through
 * InterstitialState, and a cooldown timer that counts only while no interstitial is showing limits
 * how often they appear. Native ads are loaded on request and handed out through getters that
 * return null until their load callback has fired.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using Client.Game;
using Client.Framework.Core;
using UnityEngine.UI;

namespace Client.Framework.Ad
{
    public class AdMob : GameSingleton<AdMob>
    {
        bool initilaized;

        #region
        [SerializeField]
        private string AppID = "YOUR_ADMOB_APP_ID";
        [SerializeField]
        private string BannerID = "YOUR_BANNER_AD_UNIT_ID";
        [SerializeField]
        private string InterstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        [SerializeField]
        private string NativeID = "YOUR_NATIVE_AD_UNIT_ID";
        #endregion

        /// <summary>
        /// Set by the interstitial callbacks and by ShowInterstitial; Showing is what blocks new
        /// shows and pauses the cooldown.
        /// </summary>
        public InterstitialState interstitialState;
        /// <summary>
        /// Cooldown in seconds, applied after each interstitial actually shown.
        /// </summary>
        const float InterstitialInterval = 150f;
        float interstitialTimer;

        /// <summary>
        /// Holds the callback of the current ShowInterstitial call until the ad closes; cleared
        /// once it runs.
        /// </summary>
        Action onInterstitialClosed = () => {};

        #region Native Ads
        private BannerView banner;
        private InterstitialAd interstitial;
        private AdRequest request;
        
        private NativeAppInstallAd appInstallAd;
        private NativeContentAd contentAd;
        public bool appInstallAdLoaded;
        public bool contentAdLoaded;

        #endregion

        #region Interstital
        float inttt;

        public bool IsInterstitialShow()
        {
            return interstitialState == InterstitialState.Showing;
        }
        #endregion

        #region Native Controller
        /// <summary>
        /// Returns null until HandleNativeAppInstallAdLoaded has run for the latest RequestNativeAd
        /// call.
        /// </summary>
        public NativeAppInstallAd GetNativeAppInstall()
        {
            if (!appInstallAdLoaded) return null;
            return appInstallAd;
        }

        public NativeContentAd GetNativeContent()
        {
            if (!contentAdLoaded) return null;
            return contentAd;
        }
        #endregion
		public override void Initialize()
		{
            Debug.Log("AdMob.Initialize");
            // A second call only logs, so the SDK initialization and the first ad requests happen
            // once.
            if (initilaized) return;

			MobileAds.Initialize(AppID);
            RequestBanner();
            RequestInterstitial();

            initilaized = true;
		}

        IEnumerator GetNetworkImage(RawImage img)
        {
            string url = "http://images.example/test/sample_test/img/noimage.jpg";

            WWW www = new WWW(url);

            yield return www;

            img.texture = www.textureNonReadable;
        }

		public void ShowBanner(bool active)
		{
            if (!initilaized) return;

            Debug.Log("AdMob.ShowBanner:"+active);
            if (active)
            {
                // The ad-free setting is kept as a string equal to the key's own name; when it
                // matches, the banner is not shown, while hiding still works.
                if (PlayerPrefsEx.GetString(GameConfig.SaveKey.RemoveAd.ToString()) == GameConfig.SaveKey.RemoveAd.ToString()) return;
                Debug.Log("banner.Show()");
                banner.Show();
            }
            else
            {
                banner.Hide();
            }
        }

        private void RequestBanner()
        {
            Debug.Log("RequestBanner");
            // The banner is created at the bottom once per Initialize and is then only shown or
            // hidden.
            banner = new BannerView(BannerID, AdSize.Banner, AdPosition.Bottom);

			AdRequest request = null;

			if (Debug.isDebugBuild)
			{
				request = new AdRequest.Builder().Build();
			}
			else
			{
				request = new AdRequest.Builder().Build();
			}
			
			banner.LoadAd(request);
			// These handlers only log; they do not change any state.
			banner.OnAdLoaded += (object sender, EventArgs e) =>
            {
                Debug.Log("banner.OnAdLoaded");
			};

            banner.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) =>
            {
                Debug.Log("banner.OnAdFailedToLoad:"+e.Message);
            };

        }

        public void ShowInterstitial(Action onClosed)
        {
            Debug.Log("ShowInterstitial:"+ interstitialState.ToString() +" / timer:"+interstitialTimer);

            // Already showing: returns without calling onClosed, since the running ad's close will
            // call the stored callback.
            if (interstitialState == InterstitialState.Showing) return;
            // Each of these early exits calls onClosed at once, so the caller always continues.
            if (interstitialTimer > 0) { onClosed(); return; }
            if (!initilaized) { onClosed(); return; }
            if (PlayerPrefsEx.GetString(GameConfig.SaveKey.RemoveAd.ToString()) == GameConfig.SaveKey.RemoveAd.ToString())
            {
                Debug.Log("ShowInterstitial : removeAds");
                onClosed();
                return;
            }

            // Stored before the load check, so ReLoadAdMobInterstitial can call it when this ad
            // closes.
            onInterstitialClosed = onClosed;
            if (interstitial.IsLoaded())
            {
                interstitialState = InterstitialState.Showing;
                // For example, an ad closed at time T cannot be shown again until about T + 150
                // seconds of frames, because Update only counts down while the state is not
                // Showing.
                interstitialTimer = InterstitialInterval;
                interstitial.Show();
            }
            else
            {
                onClosed();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus == false)
            {
                // Returning to the app while the state is still Showing is treated as the
                // interstitial having closed.
                if (interstitialState == InterstitialState.Showing)
                {
                    ReLoadAdMobInterstitial();
                }
            }
        }

        void Update()
        {
            if (interstitialState != InterstitialState.Showing)
            {
                // The timer keeps going below zero; any value at or below 0 allows a show.
                interstitialTimer -= Time.deltaTime;
            }
        }

        void ReLoadAdMobInterstitial()
        {
            Debug.Log("ReLoadAdMobInterstitial");
            // Each interstitial object is destroyed after one show and replaced, with handlers
            // attached to the new one.
            interstitial.Destroy();
            interstitial = null;
            
            RequestInterstitial();
            
            if (onInterstitialClosed != null)
            {
                // The callback is cleared after one call so it cannot run again for the same show.
                onInterstitialClosed();
                onInterstitialClosed = null;
            }
        }

        private void RequestInterstitial()
        {
            Debug.Log("AdMob.RequestInterstitial");
            interstitial = new InterstitialAd(InterstitialID);

            // Called when an ad request failed to load.
            interstitial.OnAdFailedToLoad += (sender, e) =>
            {
                Debug.Log("OnAdFailedToLoad:" + e.Message);
                // A failed load leaves the state LoadFailed with no retry; a new request is made
                // only after a show closes.
                interstitialState = InterstitialState.LoadFailed;
            };
            // Called when an ad request has successfully loaded.
            interstitial.OnAdLoaded += (sender, e) =>
            {
                Debug.Log("OnAdLoaded:");
                interstitialState = InterstitialState.Loaded;
            };
            // Called when the ad is closed.
            interstitial.OnAdClosed += (sender, e) =>
            {
                Debug.Log("AdMob Close Interstitial!!!!");
                ReLoadAdMobInterstitial();
            };

            AdRequest request = null;

            if (Debug.isDebugBuild)
            {
                request = new AdRequest.Builder().Build();
            }
            else
            {
                request = new AdRequest.Builder().Build();
            }

            // Set before LoadAd, so a load callback that fires later can overwrite it with Loaded
            // or LoadFailed.
            interstitialState = InterstitialState.Loading;
            interstitial.LoadAd(request);
        }

        /// <summary>
        /// ネイティブ広告ロード要求
        /// </summary>
        public void RequestNativeAd()
        {
            // Any earlier native ads are dropped, so the getters return null until the new load
            // completes.
            this.appInstallAd = null;
            this.contentAd = null;
            appInstallAdLoaded = false;
            contentAdLoaded = false;

            // One loader requests both formats, and either or both load handlers may fire.
            var adLoader = new AdLoader.Builder( NativeID ).ForNativeAppInstallAd().ForNativeContentAd().Build();

            AdRequest request = null;

			if (Debug.isDebugBuild)
			{
				request = new AdRequest.Builder().Build();
			}
			else
			{
				request = new AdRequest.Builder().Build();
			}
			
			adLoader.OnNativeAppInstallAdLoaded += HandleNativeAppInstallAdLoaded;
            adLoader.OnNativeContentAdLoaded += HandleNativeContentAdLoaded;
            adLoader.OnAdFailedToLoad += HandleNativeAdFailedToLoad;

            adLoader.LoadAd(request);
        }

        private void HandleNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // Failure only logs; the loaded flags stay false, so the getters keep returning null.
            print("AdMob NativeAd: Native ad failed to load: " + args.Message);
        }

        private void HandleNativeAppInstallAdLoaded(object sender, NativeAppInstallAdEventArgs args)
        {
            print("AdMob NativeAd:App install ad loaded.");
            appInstallAd = args.nativeAd;
            appInstallAdLoaded = true;
        }

        private void HandleNativeContentAdLoaded(object sender, NativeContentAdEventArgs args)
        {
            print("AdMob NativeAd:Content ad loaded.");
            contentAd = args.nativeAd;
            contentAdLoaded = true;
        }

        public enum InterstitialState
        {
            None,
            Loading,
            Loaded,
            Showing,
            LoadFailed
        }
   }
}

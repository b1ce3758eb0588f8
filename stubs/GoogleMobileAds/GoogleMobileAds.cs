// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api), an ad service: no network is reached.
// A load succeeds a moment later; a shown ad puts a Text "[AD] unit id" on screen, and a shown interstitial or
// rewarded video closes itself a second later (the video rewards first); native ads carry blank textures and short texts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GoogleMobileAds.Api
{
    /// <summary>The ad network's side: raises each answer a moment after the call, and draws the ads.</summary>
    internal sealed class AdNetwork : MonoBehaviour
    {
        /// <summary>
        /// In this stub every load succeeds 0.1 s later in unscaled time, so the OnAdFailedToLoad
        /// events below are never raised, unlike the real plug-in, which raises them when a request
        /// fails.
        /// </summary>
        public const float LoadSeconds = 0.1f;
        const float ShowSeconds = 1f;

        class Pending
        {
            public float rest;
            public Action action;
        }

        static AdNetwork instance;
        readonly List<Pending> answers = new List<Pending>();

        public static void Connect()
        {
            if (instance != null)
            {
                return;
            }
            var holder = new GameObject("GoogleMobileAds");
            DontDestroyOnLoad(holder);
            instance = holder.AddComponent<AdNetwork>();
        }

        public static void Answer(float seconds, Action action)
        {
            Connect();
            instance.answers.Add(new Pending { rest = seconds, action = action });
        }

        /// <summary>An inactive full-width ad view kept across scene loads.</summary>
        public static GameObject CreateView(string adUnitId)
        {
            var view = new GameObject("AdView");
            DontDestroyOnLoad(view);
            view.AddComponent<Text>().text = "[AD] " + adUnitId;
            view.SetActive(false);
            return view;
        }

        /// <summary>Shows a full-screen ad that closes itself ShowSeconds later; returns its view.</summary>
        public static GameObject ShowFullScreen(string adUnitId, Action onClosed)
        {
            var view = CreateView(adUnitId);
            view.SetActive(true);
            Answer(ShowSeconds, () =>
            {
                Destroy(view);
                onClosed();
            });
            return view;
        }

        void Update()
        {
            foreach (var answer in this.answers.ToArray())
            {
                answer.rest -= Time.unscaledDeltaTime;
                if (answer.rest <= 0)
                {
                    this.answers.Remove(answer);
                    answer.action();
                }
            }
        }
    }

    public static class MobileAds
    {
        /// <summary>
        /// The app id is ignored in this stub; the call only creates the hidden object that runs
        /// the delayed answers.
        /// </summary>
        public static void Initialize(string appId) => AdNetwork.Connect();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Unlike the real Reward, this one carries no type or amount.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    /// <summary>A banner is on screen once loaded, until hidden.</summary>
    public class BannerView
    {
        readonly GameObject view;
        bool loaded;
        bool shown = true;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.view = AdNetwork.CreateView(adUnitId);
            this.view.name = "AdBanner" + position;
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Answer(AdNetwork.LoadSeconds, () =>
            {
                this.loaded = true;
                this._Refresh();
                this.OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            this.shown = true;
            this._Refresh();
        }

        public void Hide()
        {
            this.shown = false;
            this._Refresh();
        }

        void _Refresh()
        {
            if (this.view != null)
            {
                this.view.SetActive(this.loaded && this.shown);
            }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        bool destroyed;
        GameObject view;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Answer(AdNetwork.LoadSeconds, () =>
            {
                if (this.destroyed) return;
                this.loaded = true;
                this.OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => this.loaded;

        public void Show()
        {
            this.loaded = false;
            this.view = AdNetwork.ShowFullScreen(this.adUnitId, () =>
            {
                if (this.destroyed) return;
                this.OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>A destroyed ad raises nothing more and shows nothing.</summary>
        public void Destroy()
        {
            this.destroyed = true;
            if (this.view != null)
            {
                UnityEngine.Object.Destroy(this.view);
            }
        }
    }

    /// <summary>The one rewarded video of the app: a shown video opens, starts, rewards and closes.</summary>
    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string adUnitId;
        bool loaded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            AdNetwork.Answer(AdNetwork.LoadSeconds, () =>
            {
                this.loaded = true;
                this.OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => this.loaded;

        public void Show()
        {
            this.loaded = false;
            this.OnAdOpening?.Invoke(this, EventArgs.Empty);
            this.OnAdStarted?.Invoke(this, EventArgs.Empty);
            AdNetwork.ShowFullScreen(this.adUnitId, () =>
            {
                // This stub rewards on every show, just before closing, unlike the real plug-in,
                // which rewards only a user who watches the video; OnAdLeavingApplication is never
                // raised here.
                this.OnAdRewarded?.Invoke(this, new Reward());
                this.OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}

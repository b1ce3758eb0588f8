// Stand-in for the native ads of the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api, native advanced ads):
// a loader answers one of the asked formats, app install and content ads in turn, with blank textures and short texts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdLoader
    {
        static int loadCount;
        readonly string adUnitId;
        readonly bool appInstall;
        readonly bool content;

        public event EventHandler<NativeAppInstallAdEventArgs> OnNativeAppInstallAdLoaded;
        public event EventHandler<NativeContentAdEventArgs> OnNativeContentAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        AdLoader(Builder builder)
        {
            this.adUnitId = builder.adUnitId;
            this.appInstall = builder.appInstall;
            this.content = builder.content;
        }

        public void LoadAd(AdRequest request)
        {
            // When both formats are asked for, one static counter shared by every loader
            // alternates them, app install first (count 0 gives app install, 1 gives content); the
            // real loader returns whichever format the network serves, and here a load never
            // fails.
            bool answerAppInstall = this.appInstall && (!this.content || loadCount++ % 2 == 0);
            AdNetwork.Answer(AdNetwork.LoadSeconds, () =>
            {
                if (answerAppInstall)
                {
                    this.OnNativeAppInstallAdLoaded?.Invoke(this, new NativeAppInstallAdEventArgs { nativeAd = new NativeAppInstallAd(this.adUnitId) });
                }
                else if (this.OnNativeContentAdLoaded != null)
                {
                    this.OnNativeContentAdLoaded(this, new NativeContentAdEventArgs { nativeAd = new NativeContentAd(this.adUnitId) });
                }
            });
        }

        public class Builder
        {
            internal readonly string adUnitId;
            internal bool appInstall;
            internal bool content;

            public Builder(string adUnitId) => this.adUnitId = adUnitId;

            public Builder ForNativeAppInstallAd()
            {
                this.appInstall = true;
                return this;
            }

            public Builder ForNativeContentAd()
            {
                this.content = true;
                return this;
            }

            public AdLoader Build() => new AdLoader(this);
        }
    }

    public class NativeAppInstallAdEventArgs : EventArgs
    {
        public NativeAppInstallAd nativeAd;
    }

    public class NativeContentAdEventArgs : EventArgs
    {
        public NativeContentAd nativeAd;
    }

    /// <summary>What both native formats share: image, texts, and the views registered as the ad's (clickable) parts.</summary>
    public abstract class NativeAd
    {
        protected readonly string adUnitId;

        protected NativeAd(string adUnitId) => this.adUnitId = adUnitId;

        /// <summary>
        /// Each call gives a new blank texture, where the real ad gives its downloaded images.
        /// </summary>
        public List<Texture2D> GetImageTextures() => new List<Texture2D> { new Texture2D() };

        public string GetHeadlineText() => "Sample ad " + this.adUnitId;

        public string GetBodyText() => "A test ad from the stand-in network.";

        public bool RegisterImageGameObjects(List<GameObject> gameObjects) => gameObjects.TrueForAll(this.Register);

        public bool RegisterHeadlineTextGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterBodyTextGameObject(GameObject gameObject) => this.Register(gameObject);

        /// <summary>No clicks reach the stand-in: a view registers when there is one.</summary>
        protected bool Register(GameObject gameObject) => gameObject != null;
    }

    public class NativeAppInstallAd : NativeAd
    {
        public NativeAppInstallAd(string adUnitId) : base(adUnitId)
        {
        }

        public Texture2D GetIconTexture() => new Texture2D();

        public string GetPrice() => "Free";

        public string GetStore() => "Google Play";

        public string GetCallToActionText() => "Install";

        public bool RegisterIconImageGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterPriceGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterStoreGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterCallToActionGameObject(GameObject gameObject) => this.Register(gameObject);
    }

    public class NativeContentAd : NativeAd
    {
        public NativeContentAd(string adUnitId) : base(adUnitId)
        {
        }

        public Texture2D GetLogoTexture() => new Texture2D();

        public Texture2D GetAdChoicesLogoTexture() => new Texture2D();

        public string GetAdvertiserText() => "Sample advertiser";

        public string GetCallToActionText() => "Open";

        public bool RegisterLogoImageGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterAdChoicesLogoGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterAdvertiserTextGameObject(GameObject gameObject) => this.Register(gameObject);

        public bool RegisterCallToActionTextGameObject(GameObject gameObject) => this.Register(gameObject);
    }
}

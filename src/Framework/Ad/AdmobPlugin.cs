/*
 * Rewarded-video plugin built on the shared RewardBasedVideoAd instance. SDK events drive the
 * inherited State, and Update polls that state each frame to retry failed loads and to deliver the
 * result after a video closes. A video counts as a success only when the rewarded event arrives
 * before the close event; both finish callbacks then receive true, otherwise false, and a new load
 * starts right away.
 */
using UnityEngine;
using GoogleMobileAds.Api;

using Client.Game;
using Client.Framework.Core;
using UnityEngine.UI;

namespace Client.Framework.Ad
{
    public class AdMobPlugin : AdPlugin
    {
        [SerializeField]
        string android_Movie = "YOUR_REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Seconds to wait in None or LoadFailed before Update requests a video again.
        /// </summary>
        const float ReloadInterval = 20f;
        float interval;

        float logTimer;
        #region MovieOverride

        public override void Initialize(System.Action<bool> onFinishedForController)
        {
            // Runs only from None; Update itself moves a None plugin to Loading after
            // ReloadInterval, so Initialize has to be called before that happens.
            if (state != State.None) return;

            base.Initialize(onFinishedForController);

            RegistHandler();

            // リワードビデオを読み込む
            RequestRewardBasedVideo();
        }

        public override bool IsReady()
        {
            var rewardBasedVideo = RewardBasedVideoAd.Instance;
            if (rewardBasedVideo == null) return false;
            // Ready means the shared instance reports a loaded video, whatever the local state
            // says.
            return rewardBasedVideo.IsLoaded();
        }
  
        // 再生できるビデオの有無をチェック
        public override void Show(System.Action<bool> onFinished)
        {
            this.onFinished = onFinished;
            var rewardBasedVideo = RewardBasedVideoAd.Instance;
            
            if (rewardBasedVideo.IsLoaded())
            {
                state = State.Playing;
                Debug.Log("AdmobPlugin: Show");
                rewardBasedVideo.Show();
            }
            else
            {
                // With nothing loaded this goes through the close handler, which sets FailedClose
                // because the state is not PlaySuccess; Update then reports false to both
                // callbacks on the next frame.
                HandleRewardBasedVideoClosed(null, null);
              
            }
        }

        #endregion

        private void RequestRewardBasedVideo()
        {
            string adUnitId = android_Movie;
            
            var rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();

            // Loading is neither a retry state nor a finish state, so Update waits until an SDK
            // event changes it.
            state = State.Loading;
            // Load the rewarded video ad with the request.
            Debug.Log("AdmobPlugin: RequestRewardBasedVideo");
            rewardBasedVideo.LoadAd(request, adUnitId);
        }

        /// <summary>
        /// Admobコールバック登録
        /// </summary>
        private void RegistHandler()
        {
            var rewardBasedVideo = RewardBasedVideoAd.Instance;

          
            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        }

        private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoLoaded event received");
            state = State.Loaded;
         
        }

        private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            print(
                "AdmobPlugin: HandleRewardBasedVideoFailedToLoad event received with message: "
                + args.Message);
            state = State.LoadFailed;

        }

        private void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoOpened event received");
        }

        private void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoStarted event received");
            state = State.Playing;
        }

        private void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoRewarded event received");
            // PlaySuccess is only a mark here; the result is decided when the close event follows.
            state = State.PlaySuccess;
        }

        public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoClosed event received");
            
            // For example, Rewarded then Closed gives SuccessClose, while Closed without a reward
            // gives FailedClose.
            if (state == State.PlaySuccess)
            {
                state = State.SuccessClose;
            }
            else
            {
                state = State.FailedClose;

            }

        }

        private void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
        {
            print("AdmobPlugin: HandleRewardBasedVideoLeftApplication event received");
        }

        private void Update()
        {
            logTimer += Time.deltaTime;
            // Logs the current state about every 10 seconds.
            if (logTimer > 10)
            {
                logTimer = 0;
                Debug.Log("AdmobPlugin State:"+state.ToString());
            }

            if (state == State.None || state == State.LoadFailed)
            {
                // Load 待ち機のタイマー処理
                interval += Time.deltaTime;

                // For example, after a failed load, about 20 seconds of frames pass before the
                // next request.
                if (interval < ReloadInterval) return;

                interval = 0f;
                // リロード
                RequestRewardBasedVideo();
            }
            else if (state == State.SuccessClose || state == State.FailedClose)
            {
                if (onFinishedForController != null)
                {
                    // The controller callback runs before the per-show callback, and both get the
                    // same result.
                    onFinishedForController(state == State.SuccessClose);
                }

                this.onFinished(state == State.SuccessClose);
                //再リロード
                RequestRewardBasedVideo();
            }
        }
    }
}

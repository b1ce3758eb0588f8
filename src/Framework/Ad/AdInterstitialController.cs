/*
 * Gates interstitial ads so that at least interstisialInterval time units pass between shows,
 * measured with Utility.GetUnixTime and stored through PlayerPrefsEx so the gap holds across app
 * restarts. Initialize loads the saved time, InterstitialShow checks and stamps it, and resuming
 * the app resets it to the current time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Client;
using Client.Framework.Behaviours;
using Client.Framework.Core;
using Client.Framework.UI.Dialog;
using Client.Game;

namespace Client.Framework.Ad
{
    public class AdInterstitialController : MonoBehaviour
    {
        enum SaveKey
        {
            InterstitialShowedTime
        }

        public int countDown;
        
        private long adCheckTime;
        private long adShowedTime;
        private int adShowedCount;

        private int interstisialInterval;

        public Action onCompleted = () => {};

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus == false)
            {
                // On resume, the last-shown time becomes now, so a full interval must pass after
                // returning from the background before the next interstitial.
                adShowedTime = Utility.GetUnixTime();

                PlayerPrefsEx.SetLong(SaveKey.InterstitialShowedTime.ToString(), adShowedTime);
            }
        }

        public void Initialize(int interstisialInterval)
        {
            this.interstisialInterval = interstisialInterval;

            // Must be called before InterstitialShow; until then the interval is 0, so every check
            // passes.
            this.adShowedTime = PlayerPrefsEx.GetLong(SaveKey.InterstitialShowedTime.ToString());
        }

        public void InterstitialShow(Action onCompleted)
        {
            // In these three cases the method returns without calling onCompleted, so the caller
            // gets no callback at all.
            if (SceneSingleton<DialogManager>.Instance.IsActive()) return;
            if (GameSingleton<AdVideoManager>.Instance.playing) return;
            if (GameSingleton<AdMob>.Instance.IsInterstitialShow()) return;

            var now = Utility.GetUnixTime();
        
            // For example, with an interval of 180, a last show at 1000 and now at 1150, elapsed
            // is 150, so no ad is shown and onCompleted runs at once.
            var elapsed = (int)(now - adShowedTime);

            if (elapsed >= interstisialInterval)
            {
                adShowedCount++;
                
                // The time is stamped before AdMob decides whether it can actually show, so a
                // refused ad still starts a new interval.
                adShowedTime = now;

                PlayerPrefsEx.SetLong(SaveKey.InterstitialShowedTime.ToString(), adShowedTime);

                GameSingleton<AdMob>.Instance.ShowInterstitial(() => 
                {
                    // AdMob calls this back in every case except when an interstitial is already
                    // showing.
                    onCompleted();
                });
            }
            else
            {
                onCompleted();
            }
        }
    }
}

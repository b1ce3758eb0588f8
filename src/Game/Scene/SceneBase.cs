/*
 * Base behaviour for game scenes. On Start it asks Boot to initialize with the bundle id, and in
 * the callback it bumps a startup counter, runs the one-time global setup, calls the overridable
 * Initialize and marks the scene started. Update forwards to OnUpdate only after both the static
 * process-wide flag and the per-instance started flag are set. When the application pauses, all
 * tweens stop and OnSuspend runs. On resume, tweens restart and either the setup path reruns or
 * Boot resumes before OnResume.
 */
using UnityEngine;
using DG.Tweening;
using Client.Framework.Core;

namespace Client.Game.Scene
{
    using Framework.Scene;
    using Framework.DebugSystem;
    using Framework.Sounds;
    using Framework.Localization;
    using Framework.Ad;
    using Framework.Server;

    /// <summary>
    /// シーンの基底クラス
    /// </summary>
    public abstract class SceneBase : SystemBehaviour
    {
        /// <summary>初期化フラグ（Bootで済んでたら）</summary>
        private static bool initalized = false;

        /// <summary>初期化フラグ</summary>
        private bool started = false;

        /// <summary>シーンの初期化</summary>
        public new virtual void Initialize()
        {
            Debug.Log("SceneBase.Initalize");
            base.Initialize();
        }

        /// <summary>毎フレームの更新</summary>
        public virtual void OnUpdate()
        {
        }

        /// <summary>一時停止時の処理</summary>
        protected virtual void OnSuspend()
        {
        }

        /// <summary>復帰時の処理</summary>
        protected virtual void OnResume()
        {
        }

        /// <summary>アプリケーションがポーズしたタイミングで呼ばれる関数</summary>
        /// <param name="pauseStatus">bool</param>
        void OnApplicationPause(bool pauseStatus)
        {
            // A true status means the app is going to the background. A false status before the
            // Boot callback has set started is ignored, so resume handling only applies to a scene
            // that has finished its own initialization.
            if (pauseStatus)
            {
                //一時停止
                DOTween.PauseAll();
                OnSuspend();
                return;
            }

            //起動のタイミングではなく復帰した場合
            if (!started)
                return;

            //Tween復帰
            DOTween.PlayAll();

            //復帰
            if (!initalized)
            {
                // If the static flag is still false, the one-time setup never completed, so the
                // full Boot initialization path runs instead of a resume.
                _Initalize();
            }
            else
            {
                // Otherwise Boot does its resume work first, and the scene's OnResume runs only in
                // its completion callback.
                Boot.Instance.Resume(() => {
                    OnResume();
                });
            }
        }

        /// <summary>開始時の自動実行</summary>
        private void Start()
        {
            // _Initalize completes through Boot's callback, so _DebugMenu can run before
            // Initialize and the started flag are set.
            _Initalize();
            _DebugMenu();
        }

        /// <summary>アップデートの自動実行</summary>
        private void Update()
        {
            // Both flags are required. initalized is static and may already be true from an
            // earlier scene, while started is per instance and is set only at the end of the Boot
            // callback, so OnUpdate never runs before the subclass Initialize.
            if (!initalized || !started)
                return;
            OnUpdate();
        }

        /// <summary>シーン初期化に先駆けて初期化</summary>
        private void _Initalize()
        {
            // Order inside the callback matters: the startup counter and first-run defaults come
            // first, then the process-wide setup, then the subclass Initialize. started is set
            // last, so Update and resume handling stay idle until everything above has run.
            Boot.Instance.Initialize(GameConfig.BundleId, () => {
                BootFirstInitalize();
                BootInitalize();
                Debug.Log("SceneBase [Initialized]");
                Initialize();
                started = true;
            });
        }

        /// <summary>デバッグメニュー追加</summary>
        private void _DebugMenu()
        {
            DebugMenuBase debugMenu = GetComponent<DebugMenuBase>();
            if (debugMenu != null && Debug.isDebugBuild)
            {
            }
        }

        private void BootFirstInitalize()
        {
            // The StartUp counter is incremented every time any scene derived from this class runs
            // its Boot callback. The defaults below apply only when the new count is exactly 1: a
            // stored 0 becomes 1 and applies them, while a stored 1 becomes 2 and returns early.
            int bootCount = PlayerPrefsEx.GetInt(GameConfig.SaveKey.StartUp.ToString());
            bootCount++;
            PlayerPrefsEx.SetInt(GameConfig.SaveKey.StartUp.ToString(), bootCount);

            //初回のみ実施
            if (bootCount > 1)
                return;

            // First-run sound defaults: BGM, SE and voice at half volume, unmuted.
            SoundManager.Instance.volume.BGM = 0.5f;
            SoundManager.Instance.volume.SE = 0.5f;
            SoundManager.Instance.volume.Voice = 0.5f;
            SoundManager.Instance.volume.Mute = false;

            // 高速切り込み３
            PlayerPrefsEx.AddInt(GameConfig.SaveKey.FastItemCount.ToString(), 3);
            // 流血エフェクトOFF
            PlayerPrefsEx.SetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 1);
            // 次のステージを進行中
            PlayerPrefsEx.SetInt(GameConfig.SaveKey.NewStageProgress.ToString(), 1);
        }

        /// <summary>シーンの初期化一回のみ実行</summary>
        private void BootInitalize()
        {
            // Guarded by the static flag, so frame rate, tween, localization, ad and progress
            // setup happen once per process even though every scene's Boot callback calls this.
            if (initalized)
                return;

            // 60 fps 確定
            Application.targetFrameRate = 60;

            // DOTween初期化
            DOTween.Init();
            // 言語初期化
            LocalizeManager.Instance.Initialize();
            // アドモブ初期化
            GameSingleton<AdMob>.Instance.Initialize();
            // アドビデオ初期化
            GameSingleton<AdVideoManager>.Instance.Initialize();
            // プログレスマネージャ初期化（クラウドとのやりとり）
            GameSingleton<StageProgressManager>.Instance.Initialize(GameConfig.BundleId);

            // User data is set up inside the same one-time block, before the flag is raised.
            InitalizeUserData();

            // 初期化フラグ
            initalized = true;
        }

        /// <summary>ユーザーデータの初期化</summary>
        private void InitalizeUserData()
        {
            // ボリューム初期化
            SoundManager.Instance.volume.Initialize();

            // The key is BuiedCubeItem with the suffix "1". While that value is 0, it is set to 1
            // and the current background sheet index is set to 1, so this default is written only
            // once.
            if (PlayerPrefsEx.GetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + "1") == 0)
            {
                PlayerPrefsEx.SetInt(GameConfig.SaveKey.BuiedCubeItem.ToString() + "1" ,1);
                PlayerPrefsEx.SetInt(GameConfig.SaveKey.CurrentBgSheetIndex.ToString(),1);
            }
        }
    }
}

/*
 * Stage selection screen built on the scene base. Initialize registers the back-key handler, shows
 * the ad banner and loads sounds. Once resources are loaded it sets up the script engine, purchase
 * callbacks and labels, counts the playable stages, builds one pooled page of up to 30 stage
 * frames per page, and fades in. Paging is driven by targetPage: the left and right handlers
 * change it, OnUpdate slides the pages toward it, and _SetPage snaps positions and button
 * visibility. Button handlers share _IsActive so that input is ignored while an overlay is open,
 * and stage launches go through _StartStage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Client.Game.Scene
{
    using Framework.Ad;
    using Framework.Core;
    using Framework.Dao;
    using Framework.Localization;
    using Framework.Native;
    using Framework.Pools;
    using Framework.Scene;
    using Framework.Scripts;
    using Framework.Server;
    using Framework.Sounds;
    using Framework.Behaviours.UI;
    using Dialog;

    using View.UI;
    using View.Scripts;
    using View.Dialog;
    using Framework.UI.Dialog;
    using Model.Master;
    using Controller;
    using Controller.Infection;
    using Dialog = Game.Dialog;

    /// <summary>
    /// ステージ選択シーン
    /// </summary>
    public partial class StageSelectScene : SceneBase
    {
        /// <summary>セーブキー</summary>
        enum SaveKey
        {
            /// <summary>現在のページ</summary>
            CurrentPageIndex
        }

        /// <summary>
        /// Parent for the generated page objects.
        /// </summary>
        [SerializeField]
        /// <summary>選択されるシート</summary>
        private Transform contentRoot;

        /// <summary>
        /// Pooled once per page.
        /// </summary>
        [SerializeField]
        /// <summary>選択されるシート</summary>
        private GameObject stageSheetPrefab;

        /// <summary>
        /// Pooled once per stage frame on a page.
        /// </summary>
        [SerializeField]
        /// <summary>枠のプレファブ</summary>
        private GameObject framePrefab;
        
        [SerializeField]
        /// <summary>ScriptEngineイベントコンテナ</summary>
        public StageSelectSceneScriptEngineContainer scriptContainer;

        /// <summary>
        /// Shown only while an earlier page exists; toggled by _SetPage.
        /// </summary>
        [SerializeField]
        /// <summary>左ボタン</summary>
        private GameObject leftButton;

        /// <summary>
        /// Shown only while a later page exists; toggled by _SetPage.
        /// </summary>
        [SerializeField]
        /// <summary>右ボタン</summary>
        private GameObject rightButton;

        [SerializeField]
        /// <summary>購入ボタン</summary>
        private ButtonInteractObserver purchaseButton;

        [SerializeField]
        /// <summary>コレクションボタン</summary>
        private ButtonInteractObserver collectionButton;

        [SerializeField]
        /// <summary>高速コンテニューアイテム数表示テキスト</summary>
        private Text fastItemCountText;

        [SerializeField]
        /// <summary>インフォメーションテキスト（UserIDとバージョン表記に使用）</summary>
        private Text infomationText;

        [SerializeField]
        /// <summary>ポイントカウント</summary>
        private Text pointCounttext;

        [SerializeField]
        /// <summary>ステージダイアログ</summary>
        private StageStartDialog stageStartDialog;

        [SerializeField]
        /// <summary>購入ダイアログ</summary>
        private PurchaseDialog purchaseDialog;

        [SerializeField]
        /// <summary>コレクションダイアログ</summary>
        private Dialog.CollectionDialog collectionDialog;

        [SerializeField]
        /// <summary>アドビデオ表示ボタン</summary>
        private AdVideoTimerButton adVideoTimerButton;

        [SerializeField]
        /// <summary>ステージ選択メニュー</summary>
        private StageSelectMenuContainer stageSelectMenuContainer;

        /// <summary>SEのリスト</summary>
        private string[] seList = new string[] {
            "se2_dead1",
            "horror_pianochord1",
            "click"
        };

        /// <summary>
        /// Needs at least three entries. Index 1 is the anchor where the current page sits, and the
        /// x distance between entries 0 and 2 becomes the page spacing.
        /// </summary>
        [SerializeField]
        /// <summary>ページの座標</summary>
        private List<Transform> pivotList;

        /// <summary>用意するページの数</summary>
        private const int PageCount = 30;

        /// <summary>枠の幅</summary>
        private const int FrameWidth = 125;

        /// <summary>枠の高さ</summary>
        private const int FrameHeight = 105;

        /// <summary>画面の幅</summary>
        private float screenWidth;

        /// <summary>現在のページ</summary>
        private int currentPage = 0;
        /// <summary>ターゲットページ</summary>
        private int targetPage = 0;

        /// <summary>ページのリスト</summary>
        private List<Transform> pageList = new List<Transform>();

        /// <summary>最大ページ</summary>
        private int maxPage;

        /// <summary>初期化</summary>
        public override void Initialize()
        {
            Debug.Log("TitleScene.Initalize");

            Screen.fullScreen = false;

            // Androidのバックキー設定
            SceneSingleton<AndroidBackKey>.Instance.Set(() => {
                // While a managed dialog is open the back key does nothing. Otherwise it closes
                // the menu if the menu is shown, or opens it if not.
                if (SceneSingleton<DialogManager>.Instance.IsActive(true))
                    return;

                if (stageSelectMenuContainer.IsActive())
                {
                    stageSelectMenuContainer.OnCancel();
                }
                else
                {
                    OnClickMenu();
                }
            });

            // バナー表示
            GameSingleton<AdMob>.Instance.ShowBanner(true);

            // Sounds are only requested here. They are assigned and the BGM is played inside the
            // ResourcesLoaded callback, once loading finishes.
            SoundManager.Instance.Initialize();
            SoundManager.Instance.LoadSE(seList);
            SoundManager.Instance.LoadBGM(
                "death_sound1"
            );

            // Everything below needs loaded resources and master data, so it runs in this callback
            // rather than directly in Initialize.
            ResourceManager.Instance.ResourcesLoaded(() =>
            {
                // 音楽セット
                SoundManager.Instance.SetSE(seList);
                SoundManager.Instance.SetBGM(
                    "death_sound1"
                );
                SoundManager.Instance.PlayBGM("death_sound1", false);

                // スクリプトエンジン設定
                SceneSingleton<ScriptEngine>.Instance.Initialize(scriptContainer, MasterManager.Instance.Get<ScriptCommandMaster>(), MasterManager.Instance.Get<ScriptVarMaster>());
                // The container receives the collection dialog after the engine has been
                // initialized with it.
                scriptContainer.Initialize(collectionDialog);

                // 入金通知コールバック
                SceneSingleton<PurchaserController>.Instance.onBuySuccess = OnBuySuccess;
                // Together with the onBuySuccess assignment above, this makes purchases made
                // through the controller report back to this scene and use its dialog.
                SceneSingleton<PurchaserController>.Instance.purchaseDialog = purchaseDialog;

                infomationText.text = LocalizeManager.Instance.GetText("STAGE_SELECT_MENU_USERID", UserIdManager.Instance.userId , NativeManager.Instance.GetVersion());

                fastItemCountText.text = "x" + PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()).ToString();
                pointCounttext.text = ":" + PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentPoint.ToString()).ToString();

                // 遊べるステージ数
                int forwordStage = StageInfo.Instance.GetForwordStage();
                // A stored value of 0 means no progress yet, so stage 1 is made playable and
                // saved.
                if (forwordStage == 0)
                {
                    forwordStage = 1;
                    StageInfo.Instance.SetForwordStage(1);
                }
                else
                {
                    // When _CheckOpenDialog unlocks a newly added stage, it saves the next stage
                    // itself. The local count is raised by one to match.
                    if(_CheckOpenDialog(forwordStage))
                    {
                        forwordStage++;
                    }
                }
                // Pages needed at 30 stages per page: 30 stages gives 29/30 + 1 = 1 page, and 31
                // gives 30/30 + 1 = 2. The view starts on the last page, which holds the newest
                // stage.
                maxPage = (forwordStage - 1) / PageCount + 1;
                currentPage = maxPage - 1;

                //最大横幅指定
                screenWidth = Mathf.Abs (pivotList [0].transform.localPosition.x - pivotList [2].transform.localPosition.x);

                // ページ作成
                for (int page = 0; page < maxPage; page++)
                {
                    // Each page is placed one screenWidth further right of the anchor than the
                    // previous page; _SetPage repositions all of them afterwards.
                    SystemBehaviour pageObj = SceneSingleton<ObjectPool>.Instance.CreateGameObject<SystemBehaviour>(stageSheetPrefab);
                    pageObj.cachedTransform.SetParent(contentRoot);
                    pageObj.InitializeTransform();
                    RectTransform rectTransform = pageObj.GetComponent<RectTransform>();
                    rectTransform.sizeDelta = new Vector2(640, 700);
                    pageObj.cachedTransform.localPosition = pivotList[1].transform.localPosition + Vector3.right * (page * screenWidth);
                    pageList.Add(pageObj.cachedTransform);

                    // Stage range of this page. For example, with 45 stages, page 1 covers 31 to
                    // min(60, 45) = 45.
                    int start = page * PageCount + 1;
                    int end = Mathf.Min((page + 1) * PageCount, forwordStage);
                    int count = 0;
                    for (int stage = start; stage <= end; stage++)
                    {
                        StageFrameContainer frameContainer = SceneSingleton<ObjectPool>.Instance.CreateGameObject<StageFrameContainer>(framePrefab);
                        frameContainer.transform.SetParent(pageObj.cachedTransform);
                        frameContainer.InitializeTransform();
                        // Five frames per row. Count 7 is column 2, row 1, which gives x = 5 +
                        // 125·2 = 255 and y = -15 - 105 = -120.
                        frameContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(5 + FrameWidth * (count % 5), -15 - FrameHeight * (count / 5));
                        int score = StageInfo.Instance.GetScore(stage);
                        StageInfo.Result result = StageInfo.Instance.GetResult(stage);
                        frameContainer.SetData(stage, score, result);
                        // Only the last frame of the last page, the highest playable stage, is
                        // marked as the forward stage.
                        if (stage == end && page == maxPage - 1)
                        {
                            frameContainer.SetForword();
                        }
                        frameContainer.onClicked = OnClick;
                        count++;
                    }
                }
                // Snaps to the starting page and syncs targetPage, so OnUpdate does not start a
                // slide.
                _SetPage(currentPage);

                // シーン読み込み (ScriptEngineのLoad後にしないと余計にフリーズする!!!)
                GameSingleton<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");

                // The collection button appears from stage 10 on. If the script engine defines
                // this label, the scenario plays with the banner hidden.
                string scenarioLabel = "StageSelectSceneStage10";
                if (forwordStage >= 10)
                {
                    collectionButton.SetActive(true);
                    if(SceneSingleton<ScriptEngine>.Instance.IsExistLabel(scenarioLabel))
                    {
                        GameSingleton<AdMob>.Instance.ShowBanner(false);
                        SceneSingleton<ScriptEngine>.Instance.Play(scenarioLabel, () => {});
                    }
                }
                else
                {
                    collectionButton.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Returns true only when forwardStage is in the updated-stage list, is cleared, and its
        /// notice flag is unset. In that case it saves forwardStage + 1 as the forward stage, shows
        /// the unlock notice, and sets the notice flag for every list entry from forwardStage's
        /// position onward. For example, with list [20, 25] and stage 20 cleared, it saves 21 and
        /// sets the flags for 20 and 25.
        /// </summary>
        private bool _CheckOpenDialog(int forwardStage)
        {
            if (StageInfo.UpdateStageList.Count == 0)
                return false;

            if (!StageInfo.UpdateStageList.Contains(forwardStage))
                return false;

            if (StageInfo.Instance.GetResult(forwardStage) != StageInfo.Result.Clear)
                return false;

            if (PlayerPrefsEx.GetInt(GameConfig.SaveKey.OpenInfoDialog.ToString() + forwardStage.ToString()) > 0)
                return false;

            forwardStage++;
            StageInfo.Instance.SetForwordStage(forwardStage);
            SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("STAGE_SELECT_DIALOG_OPEN_NEW_STAGE", forwardStage), () => {});

            // Looks up the original value, since forwardStage was incremented above.
            int index = StageInfo.UpdateStageList.IndexOf(forwardStage - 1);
            for (int i = index; i < StageInfo.UpdateStageList.Count; i++)
            {
                PlayerPrefsEx.SetInt(GameConfig.SaveKey.OpenInfoDialog.ToString() + StageInfo.UpdateStageList[i].ToString(), 1);
            }

            return true;
        }

        /// <summary>ステージ開始ボタン</summary>
        /// <param name="stage">ステージ番号</param>
        public void _StartStage(int stage)
        {
            StageInfo.Instance.SetCurrentStage(stage);

            //ムービー間隔を減らす
            int movieInterval = PlayerPrefsEx.GetInt(GameConfig.SaveKey.MovieInterval.ToString());
            // Each launch counts the movie interval down by one and stops at 0; a movie-based fast
            // start sets it back to 3.
            if (movieInterval > 0)
            {
                PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(), movieInterval - 1);
            }

            GameSingleton<SceneManager>.Instance.Load("ZombieScene", 0.5f, "ColorFadeTransition");
        }

        /// <summary>クリック処理</summary>
        private void OnClick(int stage)
        {
            // Before the start dialog opens, only the dialog manager and the menu are checked.
            if (SceneSingleton<DialogManager>.Instance.IsActive(true))
                return;

            if (stageSelectMenuContainer.IsActive())
                return;

            // ステージスタートオブジェクト表示
            stageStartDialog.Show(stage,PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()),result => {
                // A normal result starts the stage directly. Both fast options ask for
                // confirmation first and mark the fast start by storing FastEnable under its own
                // name.
                if (result == StageStartDialog.Result.Normal)
                {
                    _StartStage(stage);
                }
                else if (result == StageStartDialog.Result.ItemFast)
                {
                    SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(string.Empty, LocalizeManager.Instance.GetText("MAIN_DIALOG_ITEM_FAST_START"), selected =>{
                        if (selected ==  1)
                        {
                            // 高速切り込みチケット　
                            int itemCount = Mathf.Max(0,PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()) - 1);
                            PlayerPrefsEx.SetInt(GameConfig.SaveKey.FastItemCount.ToString(),itemCount);
                            PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString());

                            _StartStage(stage);
                        }
                    });
                }
                else if (result == StageStartDialog.Result.MovieFast)
                {
                    SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(string.Empty, LocalizeManager.Instance.GetText("STAGE_SELECT_DIALOG_MOVIE_ITEM_START"), selected =>{
                        if (selected ==  1)
                        {
                            // The movie-based fast start proceeds only when the video reports
                            // success. On failure an error notice is shown and no stage starts.
                            GameSingleton<AdVideoManager>.Instance.Show(videoresult => {
                                if (videoresult)
                                {
                                    PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString());
                                    PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(),3);
                                    _StartStage(stage);
                                }
                                else
                                {
                                    SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("DIALOG_MOVIE_ERROR"), () => {});
                                }
                            });
                        }
                    });
                }
            });
        }

        /// <summary>Updateの自動実行</summary>
        public override void OnUpdate()
        {
            // While targetPage differs from currentPage the pages slide every frame, and _MovePage
            // ends the slide by snapping.
            if (targetPage != currentPage)
            {
                _MovePage(targetPage);
            }
        }

        /// <summary>
        /// Puts page i at the anchor plus (i - page) screen widths, so the chosen page sits on the
        /// anchor. For example, with 3 pages and page 2, the offsets are -2, -1 and 0 widths.
        /// </summary>
        private void _SetPage(int page)
        {
            for (int count = 0; count < maxPage; count++)
            {
                pageList[count].localPosition = pivotList[1].transform.localPosition + (Vector3.right * ((count - page) * screenWidth));
            }
            targetPage = page;
            currentPage = page;
            leftButton.SetActive(page > 0);
            rightButton.SetActive(page < maxPage - 1);
        }

        private void _MovePage(int page)
        {
            for (int count = 0; count < maxPage; count++)
            {
                Vector3 target = pivotList[1].transform.localPosition + (Vector3.right * ((count - page) * screenWidth));
                Vector3 velocity = target - pageList[count].localPosition;
                // Each frame a page covers deltaTime·10 of its remaining distance, about a sixth
                // at 60 fps, which gives an easing slide.
                pageList[count].localPosition += velocity * Time.deltaTime * 10f;
                // Once a page is within 1 unit of its target, all pages snap through _SetPage.
                if (velocity.magnitude <= 1)
                {
                    _SetPage(targetPage);
                    currentPage = targetPage;
                }
            }
        }

        /// <summary>操作オブジェクトから処理</summary>
        private bool _IsActive()
        {
            // True when any overlay is open. The public button handlers return early on true.
            if (SceneSingleton<DialogManager>.Instance.IsActive(true))
                return true;

            if (stageStartDialog.IsActive())
                return true;

            if (purchaseDialog.IsActive())
                return true;

            if (stageSelectMenuContainer.IsActive())
                return true;

            if (collectionDialog.IsActive())
                return true;

            return false;
        }

        /// <summary>購入成功</summary>
        private void OnBuySuccess(string key)
        {
            // The first non-consumable product removes ads. The flag is stored as its own name,
            // the banner is hidden and a notice is shown.
            if (key == PurchaserController.NonConsumableItemList[0])
            {
                // 買い切りのみ 広告削除
                PlayerPrefsEx.SetString(GameConfig.SaveKey.RemoveAd.ToString(), GameConfig.SaveKey.RemoveAd.ToString());

                // バナー隠す
                GameSingleton<AdMob>.Instance.ShowBanner(false);

                SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("PURCHASE_DIALOG_SUCCESS_REMOVE_AD"), () => {});

                return;
            }
            // A successful restore arrives through this same callback under a fixed key and also
            // sets the ad-removal flag.
            if (key == "com.obvotix.infection.restore.success")
            {
                PlayerPrefsEx.SetString(GameConfig.SaveKey.RemoveAd.ToString(), GameConfig.SaveKey.RemoveAd.ToString());
                // バナー隠す
                GameSingleton<AdMob>.Instance.ShowBanner(false);
                SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("DIALOG_PURCHASE_RESTORE_SUCCESS"), () => {});
                return;
            }

            // A failed restore only shows a notice.
            if (key == "com.obvotix.infection.restore.failed")
            {
                SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("DIALOG_PURCHASE_RESTORE_FAILED"), () => {});
                return;
            }

            // Any other key is looked up as an item. A positive count is added to the fast item
            // total, and the labels refresh after the notice is closed.
            var itemData = SceneSingleton<PurchaserController>.Instance.GetItemData(key);
            if (itemData.count > 0)
            {
                // 加算
                PlayerPrefsEx.AddInt(GameConfig.SaveKey.FastItemCount.ToString(), itemData.count);

                SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("PURCHASE_DIALOG_SUCCESS_ITEM" ,itemData.count), () => {
                    infomationText.text = LocalizeManager.Instance.GetText("STAGE_SELECT_MENU_USERID", UserIdManager.Instance.userId , NativeManager.Instance.GetVersion());
                    fastItemCountText.text = "x" + PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()).ToString();
                });
            }
        }
    }

    /// <summary>UI用</summary>
    public partial class StageSelectScene
    {
        /// <summary>ストアページ表示</summary>
        public void OnClickBuy()
        {
            if (_IsActive())
                return;

            SceneSingleton<PurchaserController>.Instance.ShowItemDialog(() => {
            });
        }
        /// <summary>ムービー切り込み入手</summary>
        public void OnClickMovie()
        {
            if (_IsActive())
                return;

            // もっと切り込みを入手
            SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(string.Empty, LocalizeManager.Instance.GetText("STAGE_SELECT_DIALOG_MOVIE_ITEM"), result =>{
                if (result == 1)
                {
                    // ムービー再生
                    adVideoTimerButton.ShowMovie(moveresult => {
                        if (moveresult)
                        {
                            // The movie reward adds one fast item and refreshes the count label.
                            PlayerPrefsEx.SetInt(GameConfig.SaveKey.FastItemCount.ToString(),PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()) + 1);
                            fastItemCountText.text = "x" + PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString()).ToString();
                            SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("STAGE_SELECT_DIALOG_GETTED_ITEM"), () => {});
                        }
                        else
                        {
                            SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, LocalizeManager.Instance.GetText("DIALOG_MOVIE_ERROR"), () => {});
                        }
                    });
                }
            });
        }

        /// <summary>コレクションページ</summary>
        public void OnClickCollection()
        {
            if (_IsActive())
                return;

            collectionDialog.Show(()=>
            {
            });
        }

        /// <summary>左ボタン</summary>
        public void OnClickLeft()
        {
            if (_IsActive())
                return;

            // Clamped at 0; the slide itself happens in OnUpdate.
            targetPage--;
            if (targetPage <= 0)
            {
                targetPage = 0;
            }
        }

        /// <summary>右ボタン</summary>
        public void OnClickRight()
        {
            if (_IsActive())
                return;

            // Clamped at the last page, maxPage - 1.
            targetPage++;
            if (targetPage >= maxPage)
            {
                targetPage = maxPage - 1;
            }
        }

        /// <summary>メニューボタン</summary>
        public void OnClickMenu()
        {
            if (_IsActive())
                return;

            stageSelectMenuContainer.SetActive(true);
        }
    }
}

/*
 * Runs one zombie stage. Initialize wires the menu, back key, ads, script engine, actor-manager
 * callbacks and a state machine, then enters the Scenario state. CreateWorld queues assets and,
 * once they are loaded, builds the tile map, floor effects and every actor from a Tiled stage file
 * before calling its callback. Each frame OnUpdate drives the camera, arrow highlights, the arrow
 * tutorial, the route controller, the throttled state machine and the countdown timer. UI buttons
 * reach game logic through OnTouched on the current state, tagged with a TouchType code, and
 * public fields such as pause, restTime, clearFlag and initCamera carry state between these paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;
using Client.Framework.Core;
using Client.Framework.Colliders;
using Client.Framework.Ad;
using Client.Framework.Scripts;
using Client.Framework.Behaviours;
using Client.Framework.Behaviours.UI;
using Client.Framework.Pools;
using Client.Framework.Native;
using Client.Framework.Dao;
using Client.Framework.Localization;
using Client.Framework.UI.Dialog;
using Client.Framework.InputDevice;
using Client.Framework.Scene;
using Client.Framework.Vender;
using Client.Game.Controller.Actors;
using Client.Game.Controller.Dungeon;
using Client.Game.Controller.Route;
using Client.Game.View.Tiled;
using Client.Game.View.Map;
using Client.Game.Model.Master;
using Client.Game.View.UI;
using Client.Game.View.Dialog;
using Client.Game.Dialog;
using Client.Game.View.Scripts;
using Client.Framework.Tiled;
using Client.Game.Controller.Infection;

namespace Client.Game.Scene.Zombie
{
    /// <summary>
    /// Scene controller for a stage. Initialize must run before OnUpdate, because OnUpdate
    /// dereferences fsmController and routeController, which are only created there.
    /// </summary>
    public class ZombieScene : SceneBase
    {
        [SerializeField]
        public GameObject gameCanvas;
        [SerializeField]
        public Transform effectRoot;
        [SerializeField]
        public MapContainer mapContainer;
        [SerializeField]
        public ScenarioContainer scenarioContainer;
        [SerializeField]
        public ResultContainer resultContainer;
        [SerializeField]
        public StartTelop startTelop;
        [SerializeField]
        public StartTelop failedTelop;
        [SerializeField]
        public StartTelop clearTelop;
        [SerializeField]
        public GameSceneScriptEngineContainer scriptContainer;
        [SerializeField]
        public CounterGaugeContainer gaugeContainer;
        [SerializeField]
        public UnityEngine.UI.Text timerText;
        [SerializeField]
        public TextBlur timerBlur;
        [SerializeField]
        public MenuContainer menuContainer;
        [SerializeField]
        public GameObject uiCanvas;
        [SerializeField]
        public ToggleObserver viewToggle;
        [SerializeField]
        ToggleObserver speedUpToggle;
        [SerializeField]
        GameObject pinchObject;
        [SerializeField]
        Transform pinchButton;
        [SerializeField]
        public ReviewDialog reviewDialog;
        [SerializeField]
        public GameObject worldButton;
        [SerializeField]
        public GameObject groupButton;
        [SerializeField]
        public GameObject speedButton;
        [SerializeField]
        public StageStartDialog itemDialog;
        [SerializeField]
        public GameObject itemButton;
        [HideInInspector]
        public RouteController routeController;

        /// <summary>
        /// Debug throttle read from the DebugSlowSpeed preference. OnUpdate advances the state
        /// machine once every slowSpeed + 1 frames, so 0 updates it every frame and 2 updates it
        /// every third frame; the camera, arrows and timer still run every frame.
        /// </summary>
        [HideInInspector]
        public int slowSpeed = 0;

        /// <summary>
        /// Payload handed to ChangeState when entering the Telop state; ScriptMessageReciever fills
        /// a Start telop whose nextState names the Idle state.
        /// </summary>
        public class TelopData
        {
            public enum TelopType
            {
                Start = 0,
                Infected,
                Failed
            }
            public TelopType telopType;
            public string title;
            public string mission;
            public string nextState;
            public string nextScene;
        }

        public enum SaveKey
        {
            SelectPlayer = 0,
            WorldButtonPosition,
            WindUpButtonPosition,
        }

        /// <summary>
        /// States are registered and switched by the ToString() of these members, so renaming a
        /// member changes the key that ChangeState and the stateName comparisons in OnUpdate and
        /// OnClickItemDialog use.
        /// </summary>
        public enum State
        {
            Init = 0,
            Scenario,
            Idle,
            Telop,
            Result,
            Script,
        }

        /// <summary>
        /// First argument of OnTouched. For WindUp and ViewAll the second argument is 1 on press
        /// and 0 on release; for Menu it is the MenuContainer.State value chosen in the menu.
        /// </summary>
        public enum TouchType
        {
            WindUp = 0,
            ViewAll = 1,
            Menu = 2,
        };

        /// <summary>
        /// Created in Initialize, where all five states are registered before the first
        /// ChangeState.
        /// </summary>
        [HideInInspector]
        public SceneFSMController<ZombieScene> fsmController { get; private set; }

        /// <summary>
        /// Set by opening the item dialog and by the menu's Open value. While true in the Idle
        /// state, OnUpdate stops decrementing restTime and stops adding to the actor manager's
        /// elapsedTime.
        /// </summary>
        public bool pause = false;
        public int step = 0;
        public float time = 0f;
        public float windUpInterval = 0.0f;
        public bool exitCoroutine = false;
        public bool onWindUpPress = false;
        /// <summary>
        /// Read by _CameraAction; when true, and no higher-priority camera case applies, the camera
        /// frames the whole area and the input actor's isAllView is set.
        /// </summary>
        public bool onViewAll = false;

        [SerializeField]
        public Transform charaRoot;

        [SerializeField]
        public GameObject zombiePrefab;

        [SerializeField]
        public GameObject effectExitPrefab;

        [SerializeField]
        public GameObject effectWarpPrefab;

        [SerializeField]
        public GameObject effectArrowPrefab;

        [SerializeField]
        public GameObject effectStopPrefab;

        [SerializeField]
        public GameObject effectCounterPrefab;

        [SerializeField]
        public GameObject inputHumanArrowPrefab;

        [SerializeField]
        public Camera camera;

        /// <summary>
        /// Holds both exit effects and portal warp effects, so HideObjectForBlackFall hides them
        /// together.
        /// </summary>
        [HideInInspector]
        public List<GameObject> exitEffectList = new List<GameObject>();

        /// <summary>
        /// Tiles that carry an arrow sprite, not the sprites themselves; OnUpdate recolours each
        /// tile's arrowSprite from here.
        /// </summary>
        [HideInInspector]
        public List<Tile> effectArrowList = new List<Tile>();

        /// <summary>
        /// Floor-colour objects made by _CreateFloorColor, one per tile at most.
        /// </summary>
        [HideInInspector]
        public List<GameObject> effectStopList = new List<GameObject>();

        [HideInInspector]
        public List<EffectCounter> effectCounterList = new List<EffectCounter>();

        /// <summary>
        /// Set to the player actor in CreateWorld. _CameraAction zooms on it when clearFlag is 1
        /// and returns early without moving the camera while it is null in the follow case.
        /// </summary>
        [HideInInspector]
        public HumanActor cameraTargetActor;

        /// <summary>
        /// Camera orthographic size that _CameraAction eases toward; it keeps its last value in
        /// cases that do not assign it.
        /// </summary>
        float targetScale = 5.0f;
        public int humanTotalCount = 0;     //合計人員
        public int firstWhiteCount = 0;     //グループ1の白人人数
        public int clearBlackCount = 0;     //クリア条件のゾンビ人数
        /// <summary>
        /// Only counts down in the Idle state while not paused, and is clamped to 0; the ZeroReset
        /// menu value sets it to 0 directly.
        /// </summary>
        public float restTime = 0.0f;     //ゲーム終了までの時間
        public string bgSheetName = string.Empty;   //推定された背景のbgSheet
        public Color bgSheetColor = Color.white;    //推定された背景のbgSheet
        /// <summary>
        /// When 1, _CameraAction ignores every other case and zooms to size 2 on cameraTargetActor.
        /// </summary>
        public int clearFlag = 0;             //クリアフラグ
        public StageInfo.Result stageClearStatus;

        /// <summary>
        /// Loaded before the resource wait in CreateWorld and registered with SetSE after it, so
        /// each name here must exist as a loadable sound.
        /// </summary>
        string[] seList = new string[] { "se1_attack", "se2_dead1", "se3_panic", "se4_escape", "se5_clear", "se6_failed",
                                         "se_etc_zombie", "decision18", "zombie-voice3", "click", "warp", "cancel5" };
        public static string BGMName = "audiostock_148727";
        /// <summary>
        /// While false, the camera keeps framing the whole area regardless of other actors.
        /// </summary>
        public bool initCamera;
        public bool gameend;
        public int firstLife = 0;     //初期ライフ
        /// <summary>
        /// Recomputed in the onExitActor callback as firstLife minus the reported count, never
        /// below 0; with firstLife 3 and a count of 5 it becomes 0.
        /// </summary>
        public int currentLife = 0;   //残りライフ

        /// <summary>
        /// On this stage number CreateWorld turns on the arrow tutorial.
        /// </summary>
        public const int TutorialArrowStage = 12;
        /// <summary>
        /// Stages up to and including this number have the item button hidden in Initialize, after
        /// _FastItemInitialize has run.
        /// </summary>
        public const int TutorialItemDisp = 5;
        public const int InterstitialMinStage = 6;
        bool tutorialArrow;
        bool tutorialStart;
        /// <summary>
        /// Seconds left of the tutorial focus on the first actor to reach an arrow; 0 means no
        /// focus has started yet.
        /// </summary>
        float tutorialArrowTime;

        /// <summary>
        /// Multiplier written into every actor's fastSpeed while fast mode is on; 1 is used
        /// otherwise.
        /// </summary>
        const float FastSpeed = 1.5f;
        bool fastMode = false;

        /// <summary>
        /// Pinch zoom offset added to the follow-camera size, accumulated across pinches and
        /// clamped to the range -3 to 3.
        /// </summary>
        float pinchAddScale;

        public int currentStage = 1;
        /// <summary>
        /// Side length of the tile grid; it sizes the collision area and the map container, and
        /// bounds the cell loop in CreateWorld.
        /// </summary>
        public const int MapMaxSize = 32;
        public int debugResult = 0;

        /// <summary>
        /// Order matters here: routeController must exist before it is handed to menuContainer, the
        /// fast-item flag is read before the stage-5 item-button override, and every state is
        /// registered before the state machine enters Scenario.
        /// </summary>
        public override void Initialize()
        {
            Debug.Log("DungeonScene.Initalize");
            currentStage = Singleton<StageInfo>.Instance.GetCurrentStage();
            Screen.fullScreen = true;
            // Restores normal time in case an earlier scene left Time.timeScale changed.
            Time.timeScale = 1f;
            menuContainer.gameCanvas = this.gameCanvas;

            // Back key. It is ignored while the menu container is hidden and opens the menu when
            // it is closed. With the menu open, it does nothing while a dialog shows; otherwise it
            // presses Cancel.
            SceneSingleton<AndroidBackKey>.Instance.Set(() =>
            {
                if (!menuContainer.gameObject.activeSelf)
                {
                    return;
                }

                if (!menuContainer.IsActive())
                {
                    menuContainer.OnMenuButton();
                }
                else
                {
                    if (SceneSingleton<DialogManager>.Instance.IsActive())
                    {
                        return;
                    }
                    menuContainer.OnClick((int)MenuContainer.ButtonType.Cancel);
                }
            });

            //デバッグ用
            slowSpeed = PlayerPrefsEx.GetInt("DebugSlowSpeed");

            GameSingleton<AdMob>.Instance.ShowBanner(false);
            GameSingleton<AdMob>.Instance.RequestNativeAd();

            Singleton<StageInfo>.Instance.Initialize();

            routeController = new RouteController();
            // The blood effect is on unless the BloodEffectOff preference is non-zero; a missing
            // preference reads as 0 and keeps it on.
            routeController.SetBloodEffect(PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0) == 0);

            menuContainer.onClicked = OnClickMenu;
            menuContainer.routeController = routeController;

            groupButton.SetActive(false);
            menuContainer.SetActive(false);
            _FastItemInitialize();
            // Runs after _FastItemInitialize, so on early stages the item button stays hidden even
            // when that method has just shown it.
            if (currentStage <= TutorialItemDisp)
            {
                itemButton.SetActive(false);
            }

            SceneSingleton<ScriptEngine>.Instance.Initialize(scriptContainer,
                GameSingleton<MasterManager>.Instance.Get<ScriptCommandMaster>(),
                GameSingleton<MasterManager>.Instance.Get<ScriptVarMaster>());
            scriptContainer.Initialize(itemDialog);

            // count is the value the actor manager reports for exited actors; it feeds both
            // remaining life and the white gauge.
            SceneSingleton<HumanActorManager>.Instance.onExitActor = (count) =>
            {
                currentLife = Mathf.Max(firstLife - count, 0);
                gaugeContainer.SetWhite(count);
            };
            SceneSingleton<HumanActorManager>.Instance.onBlackActor = (count) =>
            {
                gaugeContainer.SetBlack(count);
            };
            // Recording runs in replay mode only when the ReplayMode preference equals 1.
            SceneSingleton<RecordManager>.Instance.Initialize(PlayerPrefsEx.GetInt(GameConfig.SaveKey.ReplayMode.ToString(), 0) == 1);
            fsmController = new SceneFSMController<ZombieScene>(this);
            fsmController.RegisterState(ZombieScene.State.Scenario.ToString(), new Client.Game.Scene.Zombie.State.SceneScenario());
            fsmController.RegisterState(ZombieScene.State.Idle.ToString(), new Client.Game.Scene.Zombie.State.SceneIdle());
            fsmController.RegisterState(ZombieScene.State.Telop.ToString(), new Client.Game.Scene.Zombie.State.SceneTelop());
            fsmController.RegisterState(ZombieScene.State.Script.ToString(), new Client.Game.Scene.Zombie.State.SceneScript());
            fsmController.RegisterState(ZombieScene.State.Result.ToString(), new Client.Game.Scene.Zombie.State.SceneResult());
            fsmController.ChangeState(ZombieScene.State.Scenario.ToString());
        }

        /// <summary>
        /// Grants the speed-up for this stage and shows the opening telop. Writing the FastEnable
        /// marker and then calling _FastItemInitialize shows the speed button and clears the marker
        /// again; _UpdateFastSpeed then applies 1.5 to the actors already spawned. The state
        /// machine then moves to Telop, which is told to continue to Idle.
        /// </summary>
        public void ScriptMessageReciever()
        {
            PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString(), true);
            _FastItemInitialize();
            _UpdateFastSpeed(FastSpeed);

            var telopData = new TelopData();
            telopData.telopType = TelopData.TelopType.Start;
            // Title is the literal prefix plus the stage number, so stage 3 gives "Infect3".
            telopData.title = string.Format("Infect{0}", this.currentStage);
            var stageModel = Singleton<StageInfo>.Instance.GetStageModel(currentStage);
            // A stage needing 100 percent uses the all-infected mission text; any other percentage
            // uses the text formatted with clearBlackCount.
            if (stageModel.clearPercent == 100)
            {
                telopData.mission = GameSingleton<LocalizeManager>.Instance.GetText("MAIN_TELOP_MISSION_ALL");
            }
            else
            {
                telopData.mission = GameSingleton<LocalizeManager>.Instance.GetText("MAIN_TELOP_MISSION_PER", this.clearBlackCount);
            }
            telopData.nextState = ZombieScene.State.Idle.ToString();
            this.fsmController.ChangeState(ZombieScene.State.Telop.ToString(), telopData);
        }

        /// <summary>
        /// Treats the FastEnable preference as a one-shot marker whose value equals its own key
        /// name. When present it is erased, the speed button is shown with its toggle pressed,
        /// fastMode is set and the item button hidden; otherwise the speed button is hidden and the
        /// item button shown. It does not change actor speeds, so callers follow it with
        /// _UpdateFastSpeed.
        /// </summary>
        void _FastItemInitialize()
        {
            //高速化アイテムが有効か
            if (PlayerPrefsEx.GetString(GameConfig.SaveKey.FastEnable.ToString()) == GameConfig.SaveKey.FastEnable.ToString())
            {
                // Erasing the marker here means the next call takes the else branch unless the
                // marker is written again.
                PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), string.Empty, true);
                speedButton.SetActive(true);
                speedUpToggle.Toggle(true);
                fastMode = true;
                itemButton.SetActive(false);
            }
            else
            {
                speedButton.SetActive(false);
                itemButton.SetActive(true);
            }
        }

        void OnFileSaved(int id, string filepath)
        {
            Debug.Log("OnFaileSaved:" + id + " / file:" + filepath);
        }

        /// <summary>
        /// Latch: once more than four black actors exist, the group button is shown and OnUpdate
        /// never checks again.
        /// </summary>
        bool groupButtonDisp = false;

        int beforeWhiteCount = 0;

        /// <summary>
        /// Frames since the state machine last updated, compared with slowSpeed.
        /// </summary>
        int skipCount = 0;
        /// <summary>
        /// Per-frame driver. The camera is updated before the state machine, so camera targets
        /// reflect the previous frame's state; the timer text is refreshed every frame even while
        /// paused.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (!groupButtonDisp)
            {
                if (SceneSingleton<HumanActorManager>.Instance.blackActorList.Count > 4)
                {
                    groupButtonDisp = true;
                    groupButton.SetActive(true);
                }
            }

            _CameraAction();

            //矢印の処理
            for (int j = 0; j < effectArrowList.Count; ++j)
            {
                Tile tile = effectArrowList[j];
                if (tile.charaWhiteList.Count > 0)
                {
                    for (int i = 0; i < tile.charaWhiteList.Count; ++i)
                    {
                        if (tile.charaWhiteList[i].beforeTile == tile.beforeArrowTile)
                        {
                            tile.updateArrowColor = true;
                            tile.arrowSprite.color = TileConfig.ArrowColor;

                            // On the tutorial stage, the first arrival starts a 6-second camera
                            // focus on that actor through firstExitActor, which _CameraAction
                            // follows with a faster ease.
                            if (tutorialArrow && this.tutorialArrowTime == 0f)
                            {
                                this.tutorialStart = true;
                                this.tutorialArrowTime = 6f;
                                SceneSingleton<HumanActorManager>.Instance.firstExitActor = tile.charaWhiteList[i];
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (tile.updateArrowColor)
                    {
                        tile.updateArrowColor = false;
                        tile.arrowSprite.color = Color.white;
                    }
                }
            }

            // The countdown only runs while firstExitActor is set. When it reaches 0 the tutorial
            // is switched off for the rest of the stage and the focus is cleared, returning the
            // camera to its other cases.
            if (tutorialArrow)
            {
                if (SceneSingleton<HumanActorManager>.Instance.firstExitActor != null)
                {
                    this.tutorialArrowTime -= Time.deltaTime;
                    if (this.tutorialArrowTime <= 0 && this.tutorialStart)
                    {
                        this.tutorialStart = false;
                        this.tutorialArrow = false;
                        this.tutorialArrowTime = 0f;
                        SceneSingleton<HumanActorManager>.Instance.firstExitActor = null;
                    }
                }
            }

            if (routeController != null)
            {
                routeController.OnUpdate();
            }

            // With slowSpeed 1, skipCount goes 1, 2 and the update fires on the second frame, then
            // resets to 0.
            skipCount += 1;
            if (skipCount > slowSpeed)
            {
                skipCount = 0;
                fsmController.OnUpdate();
            }
            // Time only passes in the Idle state and not while paused; telops, scripts, results
            // and open dialogs freeze it.
            if (fsmController.CurrentState.stateName == ZombieScene.State.Idle.ToString() && !pause)
            {
                SceneSingleton<HumanActorManager>.Instance.elapsedTime += Time.deltaTime;
                this.restTime -= Time.deltaTime;
                if (this.restTime <= 0)
                {
                    this.restTime = 0;
                }
            }

            // The casts truncate before dividing, so restTime 75.456 gives 1 minute, 15 seconds
            // and 45 for the third field, shown as "01:15:45"; the third field is hundredths of a
            // second.
            int min = (int)this.restTime / 60;
            int sec = (int)this.restTime % 60;
            int milli = (int)((this.restTime - (int)this.restTime) * 100) % 100;
            this.timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", min, sec, milli);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Picks one camera goal by priority: clear focus, initial whole-area view, tutorial focus,
        /// a room from routeController, the view-all button, and finally following the input actor.
        /// The chosen position and size are then eased toward, not jumped to.
        /// </summary>
        void _CameraAction()
        {
            Vector3 targetPosition = Vector3.zero;
            bool bAllView = false;
            float speed = 1f;
            if (this.clearFlag == 1)
            {
                // The actor's offsetY is subtracted so the camera centres on the actor's base, and
                // z is kept at -10.
                targetPosition = new Vector3(cameraTargetActor.cachedTransform.position.x,
                                                   cameraTargetActor.cachedTransform.position.y - cameraTargetActor.offsetY,
                                                   -10f);
                targetScale = 2f;
            }
            else if (!this.initCamera)
            {
                targetPosition = routeController.areaDrawCenterPosition;
                targetScale = routeController.areaDrawMaxSize;
            }
            else if (SceneSingleton<HumanActorManager>.Instance.firstExitActor != null)
            {
                var actor = SceneSingleton<HumanActorManager>.Instance.firstExitActor;
                targetPosition = new Vector3(actor.cachedTransform.position.x, actor.cachedTransform.position.y, -10f);
                targetScale = 2f;
                // A speed of 5 makes the ease about five times faster, so the tutorial focus snaps
                // onto the actor quickly.
                speed = 5f;
            }
            else if (routeController.parfectRoomTime > 0f && routeController.parfectRoom != null)
            {
                // Centres on the room's rect in data space and converts that to the quarter-view
                // position. The room size plus half a tile is rotated by -45 degrees and half its
                // x becomes the size; a 3 by 3 room gives (3.5 + 3.5) / √2 ≈ 4.95, so the size is
                // about 2.47.
                var x = routeController.parfectRoom.rect.position.x + routeController.parfectRoom.rect.width * 0.5f;
                var y = routeController.parfectRoom.rect.position.y + routeController.parfectRoom.rect.height * 0.5f;
                targetPosition = QuarterView.Instance.DataToQuarterPosition(new Vector3(x, y, 0f));
                var roomPosition = new Vector3(routeController.parfectRoom.rect.width + 0.5f, routeController.parfectRoom.rect.height + 0.5f, 0f);
                roomPosition = Quaternion.Euler(new Vector3(0f, 0f, -45f)) * roomPosition;
                targetScale = Mathf.Abs(roomPosition.x) * 0.5f;
            }
            else if (onViewAll)
            {
                targetPosition = routeController.areaDrawCenterPosition;
                targetScale = routeController.areaDrawMaxSize;
                bAllView = true;
            }
            else
            {
                // Returning here skips the easing, so the camera stays exactly where it is and
                // isAllView is not updated.
                if (cameraTargetActor == null)
                {
                    return;
                }
                // Without an input actor, targetPosition stays at the origin and targetScale keeps
                // its previous value, and the easing below moves toward those.
                if (SceneSingleton<HumanActorManager>.Instance.inputActor != null)
                {
                    if (GameSingleton<InputManager>.Instance.pinchPhase != InputManager.Phase.Off)
                    {
                        pinchObject.SetActive(true);

                        // Each unit of pinch distance adds 0.0075 to the offset, clamped to ±3.
                        // The slider handle moves 250 / 3 ≈ 83.3 units per unit of offset in the
                        // opposite direction, so an offset of 3 puts it at -250 and -3 at +250.
                        float max = 3f;
                        pinchAddScale += GameSingleton<InputManager>.Instance.pinchDeltaDistance * 0.0075f;
                        pinchAddScale = AMath.Range(-max, pinchAddScale, max);
                        float add = (250f / max);
                        pinchButton.localPosition = new Vector3(0f, add * -pinchAddScale, 0f);
                    }
                    else
                    {
                        pinchObject.SetActive(false);
                    }


                    //１〜３０上限
                    int zombieCount = Mathf.Min(SceneSingleton<HumanActorManager>.Instance.blackActorList.Count, 30);
                    //最大値
                    float maxScale = Mathf.Min(5f, routeController.areaDrawMaxSize);
                    // Zombie count, capped at 30, and a ceiling of at most 5 are passed to
                    // AMath.Liner with the bounds 1, 30 and 2, and the pinch offset is added to
                    // its result.
                    targetScale = AMath.Liner(zombieCount, 1f, 30f, 2f, maxScale) + pinchAddScale;
                    // During an attack the size is halved and a 0.4-second hold is restarted;
                    // after the attack ends the size stays halved until that hold runs out.
                    if (SceneSingleton<HumanActorManager>.Instance.inputActor.currentState == HumanActor.State.Attack)
                    {
                        targetScale *= 0.5f;
                        cameraZoomInterval = 0.4f;
                    }
                    else
                    {
                        cameraZoomInterval -= Time.deltaTime;
                        if (cameraZoomInterval > 0f)
                        {
                            targetScale *= 0.5f;
                        }
                    }

                    // The size is clamped to between 1 and the area's full size, and the followed
                    // position is clamped so the view stays inside the area. With an area size of
                    // 8, a size of 4 and a centre x of 10, dw is 2 and x is kept between 8 and 12.
                    targetScale = AMath.Range(1f, targetScale, routeController.areaDrawMaxSize);
                    var dw = (routeController.areaDrawMaxSize - targetScale) * 0.5f;
                    var dataBasePositionX = routeController.areaDrawCenterPosition.x;
                    var dataBasePositionY = routeController.areaDrawCenterPosition.y;
                    targetPosition = new Vector3(AMath.Range(dataBasePositionX - dw, SceneSingleton<HumanActorManager>.Instance.inputActor.cachedTransform.position.x, dataBasePositionX + dw),
                        AMath.Range(dataBasePositionY - dw, SceneSingleton<HumanActorManager>.Instance.inputActor.cachedTransform.position.y, dataBasePositionY + dw),
                        0f);
                }
            }

            // Easing factor, capped at 1. At 60 frames per second and speed 1 it is about 0.167,
            // so the position closes about 8.3 percent of the remaining gap each frame and the
            // size the same share; at speed 5 the factor is about 0.83 and each closes about 42
            // percent.
            float deltaTime = Mathf.Min(Time.deltaTime * 10f * speed, 1f);

            //カメラのポジション
            Vector3 dp = (targetPosition - this.camera.transform.position) * 0.5f * deltaTime;
            this.camera.transform.position += dp;

            //カメラの拡大縮小
            float ds = (targetScale - camera.orthographicSize) / 2f * deltaTime;
            camera.orthographicSize += ds;

            // isAllView is only true when the view-all branch was taken this frame.
            if (SceneSingleton<HumanActorManager>.Instance.inputActor != null)
            {
                SceneSingleton<HumanActorManager>.Instance.inputActor.isAllView = bAllView;
            }
        }

        /// <summary>
        /// Seconds left of the halved zoom after an attack; it keeps decreasing below 0 when no
        /// attack occurs, which leaves the halving off.
        /// </summary>
        float cameraZoomInterval = 0f;

        void OnTouchedLevelUpButton(int uniqId, int addLevel)
        {
        }

        /// <summary>
        /// The requested mode is the inverse of the toggle's pressed value as read at pointer-down.
        /// If it already matches fastMode nothing happens; otherwise every actor's speed becomes
        /// 1.5 or 1.
        /// </summary>
        public void OnSpeedUpButtonPointerDown()
        {
            var up = !speedUpToggle.pressed;
            Debug.Log("SpeedUp:" + up);
            if (up == fastMode)
            {
                return;
            }
            fastMode = up;
            _UpdateFastSpeed(fastMode ? FastSpeed : 1f);
        }

        /// <summary>
        /// Only actors in actorList at the time of the call are changed; actors spawned later keep
        /// their own value, which is why CreateWorld calls this again after spawning.
        /// </summary>
        void _UpdateFastSpeed(float speed)
        {
            var list = SceneSingleton<HumanActorManager>.Instance.actorList;
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].fastSpeed = speed;
            }
        }

        /// <summary>
        /// Button handlers forward presses as 1 and releases as 0 to the current state, and are
        /// ignored before the state machine has a state.
        /// </summary>
        public void OnWindUpButtonPointerDown()
        {
            if (fsmController.CurrentState == null)
            {
                return;
            }
            fsmController.CurrentState.OnTouched((int)TouchType.WindUp, 1);
        }

        public void OnWindUpButtonPointerUp()
        {
            if (fsmController.CurrentState == null)
            {
                return;
            }
            fsmController.CurrentState.OnTouched((int)TouchType.WindUp, 0);
        }

        public void OnViewButtonPointerDown()
        {
            if (fsmController.CurrentState == null)
            {
                return;
            }
            fsmController.CurrentState.OnTouched((int)TouchType.ViewAll, 1);
        }

        public void OnViewButtonPointerUp()
        {
            if (fsmController.CurrentState == null)
            {
                return;
            }
            fsmController.CurrentState.OnTouched((int)TouchType.ViewAll, 0);
        }

        /// <summary>
        /// Item dialog actions, accepted only when no dialog is showing, the menu is closed and the
        /// state is Idle. Index 0 opens, 1 closes, 2 grants the speed-up after a video ad, and 3
        /// spends one owned speed-up item.
        /// </summary>
        public void OnClickItemDialog(int index)
        {
            if (SceneSingleton<DialogManager>.Instance.IsActive())
            {
                return;
            }
            if (menuContainer.IsActive())
            {
                return;
            }
            if (this.fsmController.CurrentState.stateName != State.Idle.ToString())
            {
                return;
            }
            switch (index)
            {
                //開く
                case 0:
                    if (this.itemDialog.IsActive())
                    {
                        return;
                    }
                    // Pausing the scene and the recorder here is undone by _OnClickCloseDialog.
                    // The UI canvas is hidden and the dialog shown one frame later, and the
                    // dialog's result callback does nothing.
                    pause = true;
                    SceneSingleton<RecordManager>.Instance.Pause();
                    CoroutineCommon.CallWaitForOneFrame(() =>
                    {
                        uiCanvas.SetActive(false);
                        this.itemDialog.Show(this.currentStage, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString(), 0), (result) =>
                        {

                        });
                    });
                    break;
                case 1:
                    _OnClickCloseDialog();
                    break;
                case 2:
                    // Declining the prompt leaves the item dialog open and the scene paused. A
                    // watched video writes the FastEnable marker, sets the MovieInterval
                    // preference to 3, enables fast mode and closes the dialog; a failed video
                    // shows an error and closes it after OK.
                    SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(
                        string.Empty,
                        GameSingleton<LocalizeManager>.Instance.GetText("STAGE_SELECT_DIALOG_MOVIE_ITEM_START"),
                        (selected) =>
                        {
                            if (selected == 1)
                            {
                                //高速化アイテム
                                GameSingleton<AdVideoManager>.Instance.Show((videoresult) =>
                                {
                                    if (videoresult)
                                    {
                                        PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString(), true);
                                        //広告処理
                                        PlayerPrefsEx.SetInt(GameConfig.SaveKey.MovieInterval.ToString(), 3, true);
                                        //高速化
                                        _FastItemInitialize();
                                        _UpdateFastSpeed(FastSpeed);
                                        _OnClickCloseDialog();
                                    }
                                    else
                                    {
                                        SceneSingleton<DialogManager>.Instance.ShowOkDialog(
                                            string.Empty,
                                            GameSingleton<LocalizeManager>.Instance.GetText("DIALOG_MOVIE_ERROR"),
                                        () =>
                                        {
                                            _OnClickCloseDialog();
                                        });
                                    }
                                });
                            }
                        }
                    );
                    break;
                case 3:
                    SceneSingleton<DialogManager>.Instance.ShowYesNoDialog(
                        string.Empty,
                        GameSingleton<LocalizeManager>.Instance.GetText("MAIN_DIALOG_ITEM_FAST_START"),
                        (selected) =>
                        {
                            if (selected == 1)
                            {
                                _OnClickCloseDialog();
                                //カウントをへらす
                                int count = Mathf.Max(0, PlayerPrefsEx.GetInt(GameConfig.SaveKey.FastItemCount.ToString(), 0) - 1);
                                PlayerPrefsEx.SetInt(GameConfig.SaveKey.FastItemCount.ToString(), count, true);
                                PlayerPrefsEx.SetString(GameConfig.SaveKey.FastEnable.ToString(), GameConfig.SaveKey.FastEnable.ToString(), true);
                                _FastItemInitialize();
                                //高速化
                                _UpdateFastSpeed(FastSpeed);
                            }
                        }
                    );
                    break;
            }
        }

        /// <summary>
        /// Reverses what opening the item dialog did: unpauses the scene and the recorder, shows
        /// the UI canvas and hides the dialog.
        /// </summary>
        void _OnClickCloseDialog()
        {
            pause = false;
            SceneSingleton<RecordManager>.Instance.Resume();

            uiCanvas.SetActive(true);
            this.itemDialog.Hide(() => { });
        }

        /// <summary>
        /// Called by menuContainer through onClicked, which Initialize wires up.
        /// </summary>
        public void OnClickMenu(int select)
        {
            if (this.fsmController.CurrentState == null)
            {
                return;
            }

            // ZeroReset empties the timer and returns without changing pause or telling the state.
            if (select == (int)MenuContainer.State.ZeroReset)
            {
                //タイマー停止
                this.restTime = 0f;
                return;
            }
            // Only Open pauses; any other value resumes. The value is then forwarded to the current
            // state.
            pause = select == (int)MenuContainer.State.Open;
            if (pause)
            {
                SceneSingleton<RecordManager>.Instance.Pause();
            }
            else
            {
                SceneSingleton<RecordManager>.Instance.Resume();
            }
            this.fsmController.CurrentState.OnTouched((int)TouchType.Menu, select);
        }

        /// <summary>
        /// Each call starts its own coroutine, so tiles can fall in a stagger: with i = 3 and
        /// interval 0.1 the tile falls after 0.3 seconds.
        /// </summary>
        public void StartFall(Tile tile, int i, float interval)
        {
            StartCoroutine(_TileFall(tile, i, interval));
        }

        IEnumerator _TileFall(Tile tile, int i, float interval)
        {
            yield return new WaitForSeconds(i * interval);
            tile.StartFall();
        }

        /// <summary>
        /// The coroutine is started by name, so the string must match the method name exactly; a
        /// renamed method would not be found and the coroutine would not run.
        /// </summary>
        public void HideObjectForBlackFall()
        {
            StartCoroutine("_HideObjectForBlackFall");
        }

        /// <summary>
        /// Hides everything except black and invincible actors, group by group, waiting one frame
        /// after each group that had any entry so the work is spread over several frames; empty
        /// groups add no wait. Non-black actors are paused as well as hidden.
        /// </summary>
        IEnumerator _HideObjectForBlackFall()
        {
            bool erace = false;
            foreach (var human in SceneSingleton<HumanActorManager>.Instance.actorList)
            {
                if (human.color != HumanActor.Color.Black && !human.invincible)
                {
                    human.pause = true;
                    human.SetActive(false);
                    erace = true;
                }
            }
            if (erace)
            {
                yield return null;
            }
            erace = false;
            foreach (var obj in exitEffectList)
            {
                obj.SetActive(false);
                erace = true;
            }
            if (erace)
            {
                yield return null;
            }
            erace = false;
            foreach (var obj in effectArrowList)
            {
                obj.arrowSprite.gameObject.SetActive(false);
                erace = true;
            }
            if (erace)
            {
                yield return null;
            }
            erace = false;
            foreach (var obj in effectStopList)
            {
                obj.SetActive(false);
                erace = true;
            }
            if (erace)
            {
                yield return null;
            }
            erace = false;
            foreach (var obj in effectCounterList)
            {
                obj.SetActive(false);
                erace = true;
            }
            if (erace)
            {
                yield return null;
            }
            erace = false;
            foreach (var obj in routeController.effectBloodList)
            {
                obj.SetActive(false);
                erace = true;
            }
            if (erace)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The parameter hides the pause field, so only the actors' pause flags change and the
        /// scene's own pause stays as it was.
        /// </summary>
        public void SetPause(bool pause)
        {
            for (int i = 0; i < SceneSingleton<HumanActorManager>.Instance.actorList.Count; ++i)
            {
                SceneSingleton<HumanActorManager>.Instance.actorList[i].pause = pause;
            }
        }

        /// <summary>
        /// Queues sounds, prefabs, sprite sheets and the stage text, then builds the world inside
        /// the ResourcesLoaded callback. onComplete runs at the end of that callback, after tiles,
        /// effects and actors exist, so callers should wait for it rather than use the world as
        /// soon as CreateWorld returns.
        /// </summary>
        public void CreateWorld(Action onComplete)
        {
            //文字
            int selectedSprite = PlayerPrefsEx.GetInt(GameConfig.SaveKey.CurrentBgSheetIndex.ToString(), 0);
            var sprites = GameSingleton<MasterManager>.Instance.Get<CubeItemMaster>();
            var info = sprites.Get(selectedSprite);
            this.bgSheetName = info.spriteSheetName;
            // This local hides the bgSheetColor field, which keeps its value; the local colour is
            // what reaches CreateWorldFromTiledMap.
            Color bgSheetColor = Utility.ColorTranslator_FromHtml(info.color);
            // The background sheet comes from the item selected by the CurrentBgSheetIndex
            // preference, defaulting to index 0.
            var sheets = new List<string>()
            {
                "Sprites/Bg/" + this.bgSheetName,
                "Sprites/Effects/effectSheet",
                "Sprites/Actors/robotSheet",
                "Sprites/Actors/human0Sheet",
                "Sprites/Actors/human1Sheet",
            };

            //リソースの読み込み
            GameSingleton<Client.Framework.Sounds.SoundManager>.Instance.LoadSE(seList);
            GameSingleton<Client.Framework.Sounds.SoundManager>.Instance.LoadBGM(BGMName);

            GameSingleton<ResourceManager>.Instance.Loads<GameObject>("Prefabs/Objects/TapEffect",
                "Prefabs/RoutePin");
            GameSingleton<ResourceManager>.Instance.LoadSpriteSheets(sheets.ToArray());
            GameSingleton<ResourceManager>.Instance.LoadTextAssets("Texts/Tiled/Stage/stage" + Singleton<StageInfo>.Instance.GetCurrentStage().ToString());
            GameSingleton<ResourceManager>.Instance.ResourcesLoaded(() =>
            {
                if (Singleton<StageInfo>.Instance.GetCurrentStage() == TutorialArrowStage)
                {
                    tutorialArrow = true;
                }
                GameSingleton<Client.Framework.Sounds.SoundManager>.Instance.SetSE(seList);
                GameSingleton<Client.Framework.Sounds.SoundManager>.Instance.SetBGM(BGMName);

                //コリジョン設定
                SceneSingleton<CollisionManager>.Instance.Initialize(4, new Rect(0, 0, MapMaxSize, MapMaxSize));

                //１の属性つまりhumanはs
                SceneSingleton<CollisionManager>.Instance.SetAttribute(CollisionConfig.AttributeType.White, CollisionConfig.AttributeType.White, true);

                // Collision is enabled for White with White, Black with White, Black with Black
                // and Robot with Black; no other pairs are set here.
                SceneSingleton<CollisionManager>.Instance.SetAttribute(CollisionConfig.AttributeType.Black, CollisionConfig.AttributeType.White, true);
                SceneSingleton<CollisionManager>.Instance.SetAttribute(CollisionConfig.AttributeType.Black, CollisionConfig.AttributeType.Black, true);
                SceneSingleton<CollisionManager>.Instance.SetAttribute(CollisionConfig.AttributeType.Robot, CollisionConfig.AttributeType.Black, true);

                //背景マップを作る
                mapContainer.Initialze(MapMaxSize, MapMaxSize, 64f, 32f);
                mapContainer.SetSpriteSheet(0, "Sprites/Bg/" + bgSheetName);
                mapContainer.SetChipPixelSize(Vector2.one);

                //タイルマップデータの読み込み
                var stageNo = Singleton<StageInfo>.Instance.GetCurrentStage();
                // Stage 0 is treated as stage 1 and written back to StageInfo so later lookups
                // agree.
                if (stageNo == 0)
                {
                    stageNo = 1;
                    Singleton<StageInfo>.Instance.SetCurrentStage(stageNo);
                }
                var stageName = "stage" + stageNo;
                TextAsset asset = GameSingleton<ResourceManager>.Instance.Get<TextAsset>("Texts/Tiled/Stage/" + stageName);

                var map = TiledBase.Load<TiledMap>(asset);

                {
                    Layer layerParam = map.GetLayer("bg");
                    // The bg layer's time and clear properties are parsed with int.Parse, which
                    // throws if either is not an integer string.
                    Singleton<StageInfo>.Instance.SetParam(stageNo, int.Parse(layerParam.properties.GetString("time")), int.Parse(layerParam.properties.GetString("clear")));
                }

                Layer layer = map.GetLayer("bg");
                Tileset tileset = map.GetTileset("bg");

                //0の属性はRouteManager
                List<int> moveAttribute = new List<int>();
                // Builds the walkability input row by row, shifting ids so the bg tileset's first
                // tile becomes 1; each row is also logged.
                for (int y = 0; y < layer.height; ++y)
                {
                    string debug = string.Empty;
                    for (int x = 0; x < layer.width; ++x)
                    {
                        var serial = layer.GetSerialtileId(x, y) - tileset.firstgid + 1;
                        moveAttribute.Add(serial);
                        debug += serial + ",";
                    }
                    Debug.Log(debug);
                }

                //新しいルートマネージャを作る
                routeController.CreateWorld(layer.width, layer.height, 1, 0, 1, 4, 3, 5, 2, 6);
                routeController.CreateFloor(moveAttribute, 0, RouteController.RouteType.Right);

                //bgのspriteAssetを設定しなおす
                Tileset tileBg = new Tileset(map.GetTileset("bg"));
                tileBg.SetSpriteName(1, "cube0URDL");
                tileBg.SetSpriteName(2, "cube1RDL");
                tileBg.SetSpriteName(3, "cube1UDL");
                tileBg.SetSpriteName(4, "cube1URD");
                tileBg.SetSpriteName(5, "cube1URL");
                tileBg.SetSpriteName(6, "cube2DL");
                tileBg.SetSpriteName(7, "cube2RD");
                tileBg.SetSpriteName(8, "cube2RL");
                tileBg.SetSpriteName(9, "cube2UD");
                tileBg.SetSpriteName(10, "cube2UL");
                tileBg.SetSpriteName(11, "cube2UR");
                tileBg.SetSpriteName(12, "cube3D");
                tileBg.SetSpriteName(13, "cube3L");
                tileBg.SetSpriteName(14, "cube3R");
                tileBg.SetSpriteName(15, "cube3U");
                tileBg.SetSpriteName(16, "cube4");

                //チップidに変換
                var chipIds = new int[] { 2, 3, 4, 7, 6, 9, 11, 14, 5, 8, 10, 13, 12, 15, 16, 17 };

                Tileset tileChara = new Tileset(map.GetTileset("chara"));

                map.SetTileset("bg", tileBg);
                map.SetTileset("chara", tileChara);

                //地面データ作成
                Layer layerBG = map.GetLayer("bg");

                // Visits every cell of the 32 by 32 grid, skipping non-walkable tiles, and sets
                // bit dir in move for each walkable neighbour. Walkable neighbours in directions 0
                // and 2 give move = 1 | 4 = 5, so the cell gets chipIds[5] = 9.
                for (int y = 0; y < MapMaxSize; ++y)
                {
                    for (int x = 0; x < MapMaxSize; ++x)
                    {
                        // Row-major index that assumes the bg layer is MapMaxSize cells wide.
                        int i = y * MapMaxSize + x;
                        Tile tile = routeController.GetTile(x, y, 0);
                        if (!tile.isMove)
                        {
                            continue;
                        }
                        int move = 0;

                        for (int dir = 0; dir < 4; ++dir)
                        {
                            var nextTile = tile.GetNextTile(dir);
                            if (nextTile == null)
                            {
                                continue;
                            }
                            if (!nextTile.isMove)
                            {
                                continue;
                            }
                            move |= (1 << dir);
                        }

                        layerBG.data[i] = chipIds[move];

                        // Exit effects are scaled by 1.25 and kept in exitEffectList so
                        // HideObjectForBlackFall can hide them.
                        if (Utility.IsBit(tile.flag, Tile.FlagExit))
                        {
                            var go = SceneSingleton<ObjectPool>.Instance.CreateGameObject<EffectExit>(effectExitPrefab);
                            go.cachedTransform.SetParent(effectRoot);
                            go.InitializeTransform();
                            go.SetPosition(tile.position);
                            go.cachedTransform.localScale = Vector3.one * 1.25f;
                            exitEffectList.Add(go.gameObject);
                        }

                        //カウンター
                        if (Utility.IsBit(tile.flag, Tile.FlagCounter))
                        {
                            // The counter is linked to its tile and shows the tile's count. A fall
                            // marker is made once per tile, nudged by -0.025 on both data axes and
                            // pulled forward 0.01 so it draws above the floor.
                            var counter = SceneSingleton<ObjectPool>.Instance.CreateGameObject<EffectCounter>(effectCounterPrefab);
                            counter.cachedTransform.SetParent(effectRoot);
                            counter.InitializeTransform();
                            counter.SetPosition(tile.position);
                            tile.counter = counter;
                            counter.SetCount(tile.count);
                            this.effectCounterList.Add(counter);

                            if (tile.fallObject == null)
                            {
                                //対象オブジェクト
                                var fallObject = SceneSingleton<ObjectPool>.Instance.CreateGameObject(effectStopPrefab);
                                fallObject.GetComponent<SpriteRenderer>().sprite = GameSingleton<ResourceManager>.Instance.GetSprite("Sprites/Effects/effectSheet", "tileFall");
                                fallObject.transform.SetParent(effectRoot);
                                fallObject.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(tile.position + new Vector3(-0.25f / 10f, -0.25f / 10f, 0f)) + Vector3.forward * -0.01f;
                                fallObject.transform.localScale = Vector3.one * 0.5f;
                                tile.fallObject = fallObject;
                            }
                        }

                        //stop
                        if (Utility.IsBit(tile.flag, Tile.FlagStop))
                        {
                            // Stop tiles are coloured before floor and room tiles; because
                            // _CreateFloorColor does nothing when a stop object exists, a tile
                            // with both flags keeps EscapeColor and stays visible.
                            _CreateFloorColor(tile, TileConfig.EscapeColor);
                            tile.stopObject.SetActive(true);
                        }

                        //arrow
                        if (Utility.IsBit(tile.flag, Tile.FlagArrow))
                        {
                            //矢印
                            int fromDir = -1;
                            string spriteName = string.Empty;
                            // Only tiles with exactly three walkable neighbours get an arrow: 7
                            // lacks direction 3, 11 lacks 2, 13 lacks 1 and 14 lacks 0. No arrow
                            // is made when the neighbour checked carries FlagExit, the same flag
                            // that places an exit effect.
                            if (move == 7)
                            {
                                // The neighbour checked is one whose bit is set in move, so
                                // GetNextTile returns a walkable tile here and not null.
                                if (!Utility.IsBit(tile.GetNextTile(1).flag, Tile.FlagExit))
                                {
                                    fromDir = 3;//RU or UR
                                    spriteName = "tileArrowRU";
                                }
                            }
                            if (move == 11)
                            {
                                if (!Utility.IsBit(tile.GetNextTile(0).flag, Tile.FlagExit))
                                {
                                    fromDir = 2;//UL or LU
                                    spriteName = "tileArrowUL";
                                }
                            }
                            if (move == 13)
                            {
                                if (!Utility.IsBit(tile.GetNextTile(3).flag, Tile.FlagExit))
                                {
                                    fromDir = 1;//DL or LD
                                    spriteName = "tileArrowLD";
                                }
                            }
                            if (move == 14)
                            {
                                if (!Utility.IsBit(tile.GetNextTile(2).flag, Tile.FlagExit))
                                {
                                    fromDir = 0;//DR or RD
                                    spriteName = "tileArrowDR";
                                }
                            }
                            if (!string.IsNullOrEmpty(spriteName))
                            {
                                // The arrow goes on the neighbour in dirs[3]. If that tile already
                                // has an arrow, its sprite is swapped for a crossing, DU for
                                // fromDir 0 or 2 and LR otherwise. Otherwise a new arrow is made,
                                // the tile is added to effectArrowList, and beforeArrowTile is set
                                // to its own dirs[3] neighbour, which OnUpdate compares with each
                                // white actor's beforeTile.
                                var dirs = Dir.GetDirs(fromDir);
                                var posTile = tile.GetNextTile(dirs[3]);
                                if (posTile.arrowSprite != null)
                                {
                                    string crossSpriteName = "tileArrow";
                                    if (fromDir == 0 || fromDir == 2)
                                    {
                                        crossSpriteName += "DU";
                                    }
                                    else
                                    {
                                        crossSpriteName += "LR";
                                    }
                                    posTile.arrowSprite.sprite = GameSingleton<ResourceManager>.Instance.GetSprite("Sprites/Effects/effectSheet", crossSpriteName);
                                }
                                else
                                {
                                    var arrow = SceneSingleton<ObjectPool>.Instance.CreateGameObject(effectArrowPrefab);
                                    arrow.transform.SetParent(effectRoot);
                                    arrow.transform.localScale = Vector3.one * 0.5f;
                                    arrow.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(posTile.position) + Vector3.forward * -0.02f;
                                    arrow.GetComponent<SpriteRenderer>().sprite = GameSingleton<ResourceManager>.Instance.GetSprite("Sprites/Effects/effectSheet", spriteName);
                                    this.effectArrowList.Add(posTile);
                                    posTile.arrowSprite = arrow.GetComponent<SpriteRenderer>();
                                    posTile.beforeArrowTile = posTile.GetNextTile(dirs[3]);
                                }
                            }
                        }
                        //町人の色
                        if (Utility.IsBit(tile.flag, Tile.FlagFloor | Tile.FlagRoom))
                        {
                            // Floor and room tiles get a hidden AttackColor object, unless a stop
                            // object was already made for this tile.
                            _CreateFloorColor(tile, TileConfig.AttackColor);
                        }

                        //portal
                        if (Utility.IsBit(tile.flag, Tile.FlagPortal))
                        {
                            // Warp effects share exitEffectList with exits so they are hidden
                            // together.
                            var warp = SceneSingleton<ObjectPool>.Instance.CreateGameObject(effectWarpPrefab);
                            warp.transform.SetParent(effectRoot);
                            warp.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(tile.position);
                            this.exitEffectList.Add(warp.gameObject);
                        }
                    }
                }

                //背景から作る
                mapContainer.CreateWorldFromTiledMap(map, bgSheetColor);

                //背景のコリジョンデータ作成
                Map2DLayer bgMap = mapContainer.GetLayer("bg");
                // Links each walkable tile to the chip with the same data position. This is a
                // nested scan over all chips for every tile, and if several chips match, the last
                // one wins.
                foreach (var tile in routeController.tiles)
                {
                    if (tile == null)
                    {
                        continue;
                    }
                    if (!tile.isMove)
                    {
                        continue;
                    }

                    foreach (var chip in bgMap.GetTileChipList())
                    {
                        if (chip == null)
                        {
                            continue;
                        }
                        if (tile.position == chip.dataPosition)
                        {
                            tile.tileView = chip;
                        }
                    }
                }

                //キャラクター作成
                SceneSingleton<HumanActorManager>.Instance.Initialize();
                SceneSingleton<HumanActorManager>.Instance.objectRoot = charaRoot;

                //キャラ
                Layer layerChara = map.GetLayer("chara");
                Tileset tilesetChara = map.GetTileset("chara");

                // Quarter-tile offsets toward the four corners, indexed by how many white actors
                // the start tile already lists, so actors sharing a cell spread apart.
                Vector3[] cornerOffsets = new Vector3[4] { new Vector3(0.25f, 0.25f, 0f), new Vector3(0.25f, -0.25f, 0f),
                                                               new Vector3(-0.25f, 0.25f, 0f), new Vector3(-0.25f, -0.25f, 0f),
                                                              };

                for (int y = 0; y < layerChara.height; ++y)
                {
                    for (int x = 0; x < layerChara.width; ++x)
                    {
                        // Negative values, below the chara tileset's first id, mark cells without
                        // characters.
                        int serial = layerChara.GetSerialtileId(x, y) - tilesetChara.firstgid + 1;
                        if (serial < 0)
                        {
                            continue;
                        }

                        // The decoded count sets how many actors spawn in this cell; the type and
                        // direction come from the same value.
                        for (int i = 0; i < _CharaCount(serial); ++i)
                        {
                            HumanActor act = SceneSingleton<ObjectPool>.Instance.CreateGameObject<HumanActor>(zombiePrefab);
                            act.currentAnimationDir = _CharaDir(serial);
                            act.direction = Dir.Dir2Vector(act.currentAnimationDir);
                            act.SetActive(true);
                            Tile startTile = routeController.GetTile(x, y, 0);

                            Vector3 pos = routeController.GetTile(x, y, 0).position;
                            if (_CharaType(serial) == 1)
                            {
                                //アクターの設定
                                int random = AMath.Rand(0, 1000) % 3;
                                var spriteSheetPath = string.Format("Sprites/Actors/human{0}Sheet", random / 2);
                                act.pause = false;
                                act.Initialize(charaRoot, routeController, HumanActor.Color.White, random, spriteSheetPath);
                                act.ChangeState(HumanActor.State.Init);
                                if (_CharaCount(serial) == 4)
                                {
                                    // When AMath.Rand(0, 100) exceeds 30 the actor goes to the
                                    // next free corner; otherwise it gets up to ±0.25 of jitter on
                                    // each axis.
                                    if (AMath.Rand(0, 100) > 30)
                                    {
                                        pos += cornerOffsets[startTile.charaWhiteList.Count];
                                    }
                                    else
                                    {
                                        pos += new Vector3(AMath.FRand(-0.25f, 0.25f), AMath.FRand(-0.25f, 0.25f));
                                    }
                                }
                                else if (_CharaCount(serial) > 1)
                                {
                                    if (AMath.Rand(0, 100) > 30)
                                    {
                                        pos += cornerOffsets[startTile.charaWhiteList.Count];
                                    }
                                    else
                                    {
                                        pos += new Vector3(AMath.FRand(-0.25f, 0.25f), AMath.FRand(-0.25f, 0.25f));
                                    }
                                }

                                act.startPosition = pos;
                                // The tile is looked up from the offset position, so the actor is
                                // registered on the tile it actually stands on.
                                act.currentTile = routeController.GetTile(pos);
                                act.currentTile.AddChara(act);
                                act.SetDataPosition(pos);
                                SceneSingleton<HumanActorManager>.Instance.AddActor(act);
                            }
                            else if (_CharaType(serial) == 4)
                            {
                                //ロボットの設定
                                var spriteSheetPath = "Sprites/Actors/robotSheet";
                                // Robots are paused, start idle and are added to the manager as
                                // robots; they are not added to a tile's character list.
                                act.InitializeRobot(charaRoot, routeController, spriteSheetPath);
                                act.currentTile = routeController.GetTile(pos);
                                act.SetDataPosition(pos);
                                act.ChangeState(HumanActor.State.RobotIdle);
                                SceneSingleton<HumanActorManager>.Instance.AddRobot(act);
                                act.pause = true;
                            }
                            else
                            {
                                //アクターの設定
                                act.Initialize(charaRoot, routeController, HumanActor.Color.Black, -1,
                                    "Sprites/Actors/human1Sheet");
                                act.ChangeState(HumanActor.State.Init);

                                //現在のタイルに乗る
                                act.currentTile = routeController.GetTile(pos);
                                act.currentTile.AddChara(act);
                                act.SetDataPosition(pos);

                                // The player becomes the input actor and camera target, gets an
                                // arrow marker parented to it, starts paused and gets an empty
                                // record list.
                                if (_CharaType(serial) == 2)
                                {
                                    //プレイヤー
                                    //入力
                                    act.inputUser = true;

                                    //入力キャラに追加
                                    SceneSingleton<HumanActorManager>.Instance.AddInputActor(act);
                                    act.blackIndex = 0;
                                    //カメラのターゲットにする
                                    cameraTargetActor = act;

                                    //矢印マーカー
                                    GameObject go = SceneSingleton<ObjectPool>.Instance.CreateGameObject(inputHumanArrowPrefab);
                                    go.transform.SetParent(act.cachedTransform);
                                    go.transform.localScale = Vector3.one;
                                    go.transform.localPosition = Vector3.zero;
                                    act.arrowObject = go;
                                    act.arrowTime = 0f;
                                    act.arrowObject.SetActive(false);
                                    act.pause = true;

                                    act.recordTimeList = new List<int>();

                                    // Transform.Find returns null when a child is missing, so the
                                    // marker prefab must contain Position/ArrowSprite or this line
                                    // throws.
                                    act.arrowSprite = go.transform.Find("Position").Find("ArrowSprite").gameObject;
                                }
                                else
                                {
                                    //NPC
                                    //ゾンビに追加
                                    SceneSingleton<HumanActorManager>.Instance.AddBlackActor(act);
                                }
                            }
                        }
                    }
                }

                // Applies the current toggle speed to every actor just spawned, since actors
                // created above start without it.
                _UpdateFastSpeed(speedUpToggle.pressed ? FastSpeed : 1f);

                //アニメ終了
                onComplete();
            });
        }

        /// <summary>
        /// Makes at most one coloured floor object per tile. It starts hidden with stopPoint
        /// cleared and is kept in effectStopList; a second call for the same tile returns without
        /// changing the colour.
        /// </summary>
        void _CreateFloorColor(Tile tile, UnityEngine.Color color)
        {
            if (tile.stopObject != null)
            {
                return;
            }

            //効果音タイル作る
            GameObject stop = SceneSingleton<ObjectPool>.Instance.CreateGameObject(effectStopPrefab);
            stop.transform.SetParent(effectRoot);
            stop.transform.localPosition = QuarterView.Instance.DataToQuarterPosition(tile.position) + Vector3.forward * -0.01f;
            stop.GetComponent<SpriteRenderer>().color = color;
            tile.stopPoint = false;
            tile.stopObject = stop;//set
            tile.stopObject.SetActive(false);
            this.effectStopList.Add(stop);
        }

        /// <summary>
        /// Decodes a chara-layer value: 65 and above is a robot (4); otherwise value mod 8 of 0 to
        /// 4 is white (1), 5 is the player (2), and 6 or 7 is a black NPC (3). For example, 13
        /// gives 2 and 46 gives 3.
        /// </summary>
        int _CharaType(int data)
        {
            if (data >= 65)
            {
                return 4;
            }
            if (data % 8 <= 4)
            {
                return 1;
            }
            if (data % 8 == 5)
            {
                return 2;
            }
            return 3;
        }


        /// <summary>
        /// Number of actors for a value. White uses value mod 8, so 3 spawns three and 8 spawns
        /// none. The player and robots spawn one each; black NPCs spawn four for mod 6, three for
        /// mod 7 and otherwise one, so 46 spawns four.
        /// </summary>
        int _CharaCount(int data)
        {
            if (_CharaType(data) == 1)
            {
                return data % 8;
            }
            if (_CharaType(data) == 2)
            {
                return 1;
            }
            if (_CharaType(data) == 4)
            {
                return 1;
            }
            switch (data % 8)
            {
                case 6:
                    return 4;
                case 7:
                    return 3;
                case 0:
                    return 2;
            }

            return 1;
        }

        //状態
        int _CharaState(int data)
        {
            // Returns 0 for values up to MapMaxSize and 1 for anything larger; _CharaDir uses this
            // to choose between its two direction formulas.
            if (data <= MapMaxSize)
            {
                return 0;//floor
            }
            if (data >= 65)
            {
                return 1;//robot
            }

            return 1;//human
        }

        //向いている方向
        int _CharaDir(int data)
        {
            // Robots use (value - 64) / 8, so 70 gives 0. Values up to 32 use value / 8, so 13
            // gives 1 and 3 gives 0. Larger values use value / 8 - 5, so 46 gives 0.
            if (_CharaType(data) == 4)
            {
                return (data - 64) / 8;
            }
            if (_CharaState(data) == 0)
            {
                return data / 8;
            }
            return data / 8 - 5;
        }
    }
}

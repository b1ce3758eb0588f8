/*
 * Debug menu for the stage select scene. Each entry writes save values directly and then reloads a
 * scene so that the change is picked up. The two input fields set points and the forward stage and
 * reload stage select. The three buttons clear script flags, stage data or the master update flag,
 * and restart from the boot scene.
 */
using UnityEngine;

namespace Client.Game.Scene.Zombie
{
    using Framework.UI.Dialog;
    using Framework.Core;
    using Framework.DebugSystem;
    using Framework.Scene;
    using Controller.Infection;

    public class StageSelectSceneDebug : CommonSceneDebug
    {
        /// <summary>デバッグメニューを設定</summary>
        protected override void SetupDebugMenu()
        {
            base.SetupDebugMenu();

            // Parses the input as the new point total and reloads stage select so the label shows
            // it.
            AddInputField("ポイント", input => {
                var score = int.Parse(input);
                PlayerPrefsEx.SetInt(GameConfig.SaveKey.CurrentPoint.ToString(),score);
                GameSingleton<SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
            });

            // Writes the forward stage straight under the "ForwordStage" key, makes it the current
            // stage with result Open, and reloads so the pages are rebuilt.
            AddInputField("forwardStage", input => {
                var forwardStage = int.Parse(input);
                PlayerPrefsEx.SetInt("ForwordStage", forwardStage);
                Singleton<StageInfo>.Instance.SetCurrentStage(forwardStage);
                Singleton<StageInfo>.Instance.SetResult(forwardStage, StageInfo.Result.Open);
                GameSingleton<SceneManager>.Instance.Load("StageSelectScene", 0.5f, "ColorFadeTransition");
            });


            // Zeroes two stored script-label flags, then restarts from the boot scene.
            AddButton("チュートリReset", () => {
                PlayerPrefsEx.SetInt("GameSceneStage6",0);
                PlayerPrefsEx.SetInt("StageSelectSceneStage15",0);
                GameSingleton<SceneManager>.Instance.Load("BootScene", 0.5f, "ColorFadeTransition");
            });

            AddButton("StageReset", () => {
                Singleton<StageInfo>.Instance.DebugClear();
                GameSingleton<SceneManager>.Instance.Load("BootScene", 0.5f, "ColorFadeTransition");
            });

            // Zeroes the "MaterForceUpdated" value and restarts from the boot scene.
            AddButton("MasterReload", () => {
                PlayerPrefsEx.SetInt("MaterForceUpdated",0);
                GameSingleton<SceneManager>.Instance.Load("BootScene", 0.5f, "ColorFadeTransition");
            });
        }
    }
}

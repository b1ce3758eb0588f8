/*
 * Stores stage progress in PlayerPrefsEx under fixed keys. The result and score of each stage use
 * the key plus the stage number, for example "StageResult3". Stage conditions come from the Tiled
 * map text assets and are loaded on first use through _GetStageModelList. SetForwordStage treats
 * the number of loaded stages as the last stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Tiled;

namespace Client.Game.Controller.Infection
{
    /// <summary>
    /// ステージの進み具合(今のステージ、一番先のステージ、結果、スコア)とステージの条件
    /// </summary>
    public class StageInfo : Singleton<StageInfo>
    {
        public enum Result
        {
            None,
            Open,
            Clear,
        }

        /// <summary>ステージの条件(bgレイヤーのtimeとclear)</summary>
        public class StageModel
        {
            public int stage;
            public int time;
            public int clearPercent;
        }

        /// <summary>以前のリリースの最後のステージ。クリア済みなら次のステージを開ける</summary>
        public static List<int> UpdateStageList = new List<int>() { 10 };

        const string StageFolder = "Texts/Tiled/Stage";
        const string CurrentStageKey = "CurrentStage";
        const string ForwordStageKey = "ForwordStage";
        const string ResultKey = "StageResult";
        const string ScoreKey = "StageScore";

        List<StageModel> stageModelList;

        /// <summary>ステージのマップを全部読み、ステージ数と条件を決める</summary>
        public void Initialize()
        {
            this.stageModelList = new List<StageModel>();
            // Each TextAsset in the folder becomes one stage, so the stage count equals the asset
            // count. Each asset name must be "stage" followed by an integer, or int.Parse throws.
            foreach (var asset in Resources.LoadAll<TextAsset>(StageFolder))
            {
                var layer = TiledBase.Load<TiledMap>(asset).GetLayer("bg");
                var model = new StageModel();
                model.stage = int.Parse(asset.name.Substring("stage".Length));
                // The time and clear properties of the bg layer must hold integer text.
                model.time = int.Parse(layer.properties.GetString("time"));
                model.clearPercent = int.Parse(layer.properties.GetString("clear"));
                this.stageModelList.Add(model);
            }
        }

        List<StageModel> _GetStageModelList()
        {
            // Initialize can also be called directly. Doing so rebuilds the list and drops any
            // values written by SetParam.
            if (this.stageModelList == null)
            {
                Initialize();
            }
            return this.stageModelList;
        }

        public int GetCurrentStage()
        {
            return PlayerPrefsEx.GetInt(CurrentStageKey, 0);
        }

        public void SetCurrentStage(int stage)
        {
            PlayerPrefsEx.SetInt(CurrentStageKey, stage, true);
        }

        public int GetForwordStage()
        {
            return PlayerPrefsEx.GetInt(ForwordStageKey, 0);
        }

        /// <summary>
        /// 一番先のステージを進めて開ける。最後のステージを越えたときは最後のままでtrue(エンディング)
        /// </summary>
        public bool SetForwordStage(int stage)
        {
            int stageMax = _GetStageModelList().Count;
            // For example, with 20 stages, passing 21 stores 20 and returns true without touching
            // any result.
            PlayerPrefsEx.SetInt(ForwordStageKey, Mathf.Min(stage, stageMax), true);
            if (stage > stageMax)
            {
                return true;
            }
            // Only an unplayed stage becomes Open, so a Clear result is never downgraded.
            if (GetResult(stage) == Result.None)
            {
                SetResult(stage, Result.Open);
            }
            return false;
        }

        public Result GetResult(int stage)
        {
            // A stage that was never written reads as None.
            return (Result)PlayerPrefsEx.GetInt(ResultKey + stage, (int)Result.None);
        }

        public void SetResult(int stage, Result result)
        {
            PlayerPrefsEx.SetInt(ResultKey + stage, (int)result, true);
        }

        public int GetScore(int stage)
        {
            return PlayerPrefsEx.GetInt(ScoreKey + stage, 0);
        }

        public void SetScore(int stage, int score)
        {
            PlayerPrefsEx.SetInt(ScoreKey + stage, score, true);
        }

        public StageModel GetStageModel(int stage)
        {
            // Find returns null when no loaded stage has that number.
            return _GetStageModelList().Find(model => model.stage == stage);
        }

        /// <summary>読み込んだマップの条件に合わせる</summary>
        public void SetParam(int stage, int time, int clear)
        {
            var model = GetStageModel(stage);
            model.time = time;
            model.clearPercent = clear;
        }

        /// <summary>進み具合を消す(今のステージ0は未プレイ)</summary>
        public void DebugClear()
        {
            foreach (var model in _GetStageModelList())
            {
                SetResult(model.stage, Result.None);
                SetScore(model.stage, 0);
            }
            SetCurrentStage(0);
            // Written directly, bypassing the clamp and the Open marking in SetForwordStage.
            PlayerPrefsEx.SetInt(ForwordStageKey, 0, true);
        }
    }
}

/*
 * Makes sure the master data files on the device are current before the game goes on. Initialize
 * and Resume both lead to _UpdateMasters, which either calls onDone at once or first copies the
 * bundled masters through MasterManager's loader, empties its cache and records the flag. bundleId
 * is only logged.
 */
using System;
using UnityEngine;
using Client.Framework.Dao;
using Client.Game;

namespace Client.Framework.Core
{
    /// <summary>起動処理です。マスタデータをデバイスに用意してからシーンを始めます。</summary>
    public class Boot : GameSingleton<Boot>
    {
        /// <summary>このプロセスでマスタを用意したか</summary>
        private bool mastersReady = false;

        /// <summary>起動処理を行います。初回、またはMaterForceUpdatedが0の時はマスタを保存し直してからonDoneを呼びます。</summary>
        public void Initialize(string bundleId, Action onDone)
        {
            Debug.Log("Boot.Initialize " + bundleId);
            this._UpdateMasters(onDone);
        }

        /// <summary>バックグラウンドからの復帰処理です。マスタの更新が要求されていれば行ってからonDoneを呼びます。</summary>
        public void Resume(Action onDone)
        {
            this._UpdateMasters(onDone);
        }

        private void _UpdateMasters(Action onDone)
        {
            string key = GameConfig.SaveKey.MaterForceUpdated.ToString();
            // The copy is skipped only when this process has already copied the masters and the
            // saved flag is nonzero. A first start, or the flag set back to 0, forces a fresh
            // copy.
            if (this.mastersReady && PlayerPrefsEx.GetInt(key) != 0)
            {
                onDone();
                return;
            }
            GameSingleton<MasterManager>.Instance.loader.SaveRootMaster(result => {
                // Emptying the cache after the copy makes the next MasterManager.Get read the
                // newly written files instead of objects cached earlier.
                GameSingleton<MasterManager>.Instance.Clear();
                PlayerPrefsEx.SetInt(key, 1, true);
                this.mastersReady = true;
                onDone();
            });
        }
    }
}

/*
 * Plays script labels from ScriptCommandMaster as a coroutine. Each command's argument may be
 * replaced through ScriptVarMaster; then "text" shows a localized OK dialog and waits for it to
 * close, "wait" pauses, and "call" sends a message to the container. A finished label is saved
 * under its own name with value 1, which IsExistLabel then treats as played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Framework.UI.Dialog;
using Client.Game.Model;
using Client.Game.Model.Master;

namespace Client.Framework.Scripts
{
    /// <summary>
    /// チュートリアルなどのスクリプトをラベル単位で再生する。
    /// 再生し終えたラベルはその名前で保存し、二度目は再生しない。
    /// </summary>
    public class ScriptEngine : SceneSingleton<ScriptEngine>
    {
        /// <summary>"call" でメッセージを送る先</summary>
        private Component container;
        private ScriptCommandMaster commandMaster;
        private ScriptVarMaster varMaster;

        public void Initialize(Component container, ScriptCommandMaster commandMaster, ScriptVarMaster varMaster)
        {
            this.container = container;
            this.commandMaster = commandMaster;
            this.varMaster = varMaster;
        }

        /// <summary>マスタにラベルがあり、まだ再生していないか</summary>
        public bool IsExistLabel(string label)
        {
            // The label name itself is the PlayerPrefs key, so a label is available only while
            // that key is unset or 0 and the master has at least one command for it.
            return PlayerPrefsEx.GetInt(label, 0) == 0 && this.commandMaster.GetList(label).Count > 0;
        }

        /// <summary>ラベルの命令を順に実行し、終わったら記録して onEnd を呼ぶ</summary>
        public void Play(string label, Action onEnd)
        {
            // Play does not check the saved flag, so a label that was already played runs again if
            // passed here.
            this.StartCoroutine(this._Play(label, this.commandMaster.GetList(label), onEnd));
        }

        private IEnumerator _Play(string label, List<ScriptCommandModel> commands, Action onEnd)
        {
            foreach (ScriptCommandModel model in commands)
            {
                ScriptVarModel variable = this.varMaster.Get(model.arg);
                // If the argument names a script variable its value is used; otherwise the
                // argument is taken literally.
                string arg = variable != null ? variable.value : model.arg;
                // Commands other than these three are skipped.
                switch (model.command)
                {
                    case "text":
                        bool closed = false;
                        SceneSingleton<DialogManager>.Instance.ShowOkDialog(string.Empty, GameSingleton<LocalizeManager>.Instance.GetText(arg), () => closed = true);
                        // Polls once per frame until the dialog's callback sets closed.
                        while (!closed)
                        {
                            yield return null;
                        }
                        break;
                    case "wait":
                        // Parsed with the invariant culture, so "1.5" means 1.5 seconds whatever
                        // the device locale.
                        yield return new WaitForSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
                        break;
                    case "call":
                        // SendMessage calls the method named by arg on the components of the
                        // container's GameObject.
                        this.container.SendMessage(arg);
                        break;
                }
            }
            // Reached only after every command has finished; if the coroutine stops earlier, the
            // label is not marked.
            PlayerPrefsEx.SetInt(label, 1, true);
            onEnd();
        }
    }
}

/*
 * Builds a debug menu in code, only in debug builds. Start creates a root object and calls the
 * subclass's SetupDebugMenu, whose AddButton and AddInputField calls add children stacked
 * downward. Input buttons share one input field, created on first use, and receive its text when
 * they are pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client.Framework.DebugSystem
{
    /// <summary>
    /// デバッグメニュー。デバッグビルドでは開始時にボタンをコードで並べる。
    /// 入力付きの項目は共通の入力欄を一つ使い、ボタンを押すとその文字列を渡す。
    /// </summary>
    public abstract class DebugMenuBase : MonoBehaviour
    {
        /// <summary>項目の間隔</summary>
        private const float EntryHeight = 60f;

        private GameObject menuRoot;
        private InputField inputField;
        /// <summary>
        /// Counts every child created, including the root, button labels and the input field, and
        /// sets each one's vertical offset.
        /// </summary>
        private int entryCount;

        private void Start()
        {
            if (Debug.isDebugBuild)
            {
                this.menuRoot = this._CreateChild(this.gameObject, "DebugMenu");
                this.SetupDebugMenu();
            }
        }

        /// <summary>項目を追加する</summary>
        protected abstract void SetupDebugMenu();

        /// <summary>ラベル付きのボタンを追加</summary>
        protected void AddButton(string label, Action action)
        {
            GameObject obj = this._CreateChild(this.menuRoot, label);
            // The Action is wrapped in a lambda because onClick takes a UnityAction rather than a
            // System Action.
            obj.AddComponent<Button>().onClick.AddListener(() => action());
            this._CreateChild(obj, "Label").AddComponent<Text>().text = label;
        }

        /// <summary>入力欄の文字列を渡すボタンを追加</summary>
        protected void AddInputField(string label, Action<string> action)
        {
            if (this.inputField == null)
            {
                this.inputField = this._CreateChild(this.menuRoot, "InputField").AddComponent<InputField>();
                this.inputField.text = string.Empty;
            }
            // The text is read on click, not when the button is added, so the current contents are
            // passed.
            this.AddButton(label, () => action(this.inputField.text));
        }

        private GameObject _CreateChild(GameObject parent, string name)
        {
            GameObject obj = new GameObject(name);
            obj.transform.SetParent(parent.transform, false);
            // The offset is -60 times the count before the increment, so counts 0, 1 and 2 give y
            // 0, -60 and -120, each relative to its own parent.
            obj.transform.localPosition = new Vector3(0f, -EntryHeight * this.entryCount++, 0f);
            return obj;
        }
    }
}

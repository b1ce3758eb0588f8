using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Framework.Sounds;

namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// ボタンを見張り、押されたらタッチ音を鳴らす。表示の切り替えは SetActive。
    /// </summary>
    public class ButtonObserver : SystemBehaviour
    {
        [SerializeField]
        protected Button button;

        [SerializeField]
        private string touchSE = "click";

        private void Start()
        {
            this.button.onClick.AddListener(() => GameSingleton<SoundManager>.Instance.PlaySE(this.touchSE));
        }
    }
}

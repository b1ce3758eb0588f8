using Client.Framework.Core;

namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// ボタン。表示の切り替えは SetActive。
    /// </summary>
    public class ButtonObserver : SystemBehaviour
    {
    }
}

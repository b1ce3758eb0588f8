namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// ボタン。呼び出し側は表示の切り替え（SetActive）だけを使う
    /// </summary>
    public class ButtonInteractObserver : ButtonObserver
    {
    }
}

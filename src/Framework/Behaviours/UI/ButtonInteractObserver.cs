namespace Client.Framework.Behaviours.UI
{
    /// <summary>
    /// 押せるかどうかも切り替えられるボタン
    /// </summary>
    public class ButtonInteractObserver : ButtonObserver
    {
        /// <summary>ボタンが押せるか</summary>
        public bool interactable
        {
            get { return this.button.interactable; }
            set { this.button.interactable = value; }
        }
    }
}

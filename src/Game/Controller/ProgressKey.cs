namespace Client.Game.Controller
{
    /// <summary>進行管理用キー情報</summary>
    public enum ProgressKey
    {
        /// <summary>対象キャラ</summary>
        Chara,
    }
}

using Client.Framework.Core;
using Client.Framework.DebugSystem;

namespace Client.Framework.Scene
{
    /// <summary>
    /// どのシーンにも共通のデバッグ項目
    /// </summary>
    public class CommonSceneDebug : DebugMenuBase
    {
        protected override void SetupDebugMenu()
        {
            // ZombieScene reads this on load and then updates its states once every value + 1 frames.
            this.AddInputField("DebugSlowSpeed", input =>
            {
                PlayerPrefsEx.SetInt("DebugSlowSpeed", int.Parse(input), true);
            });
        }
    }
}

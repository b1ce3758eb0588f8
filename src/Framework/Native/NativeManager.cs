/*
 * Forwards device calls to an INativeHelper. The field initializer fixes that helper to
 * StandaloneNativeHelper, so GetVersion returns Application.version.
 */
using Client.Framework.Core;
using Client.Framework.Native.Platform;

namespace Client.Framework.Native
{
    /// <summary>端末固有の機能をプラットフォームのヘルパー経由で呼び出します。</summary>
    public class NativeManager : Singleton<NativeManager>
    {
        private INativeHelper helper = new StandaloneNativeHelper();

        /// <summary>アプリケーションバージョンを取得します。</summary>
        public string GetVersion()
        {
            return this.helper.GetVersion();
        }
    }
}

/*
 * Provides a per-device user ID that is created on first read and then stored, so later reads and
 * later launches return the same value.
 */
using System;
using Client.Framework.Core;

namespace Client.Framework.Server
{
    /// <summary>ユーザーIDを管理します。初回に作成してデバイスに保存します。</summary>
    public class UserIdManager : Singleton<UserIdManager>
    {
        private const string SaveKey = "UserId";

        /// <summary>ユーザーID</summary>
        public string userId
        {
            get
            {
                string id = PlayerPrefsEx.GetString(SaveKey);
                // An empty or absent stored value counts as no ID yet.
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    PlayerPrefsEx.SetString(SaveKey, id, true);
                }
                return id;
            }
        }
    }
}

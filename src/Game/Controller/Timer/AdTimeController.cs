/*
 * Works out how long until a video can be watched again, from a saved Unix time per key plus an
 * interval in seconds. GetRestTime remembers the interval for its key, and GetRestTimeString
 * reuses the interval last passed for that key.
 */
using System.Collections.Generic;
using Client.Framework.Core;

namespace Client.Game.Controller.Timer
{
	/// <summary>
	/// 動画を最後に見た時刻から、次に見られるまでの残り時間を求めます。
	/// </summary>
	public static class AdTimeController
	{
		enum SaveKey
		{
			AdWatchedTime
		}

		private static Dictionary<string, int> intervalList = new Dictionary<string, int>();

		/// <summary>
		/// 最後に見てからinterval秒経つまでの残り秒数(過ぎていれば0)。
		/// </summary>
		public static int GetRestTime(string key, int interval)
		{
			intervalList[key] = interval;
			// The saved time is read under the enum name followed by key. For example, saved 1000,
			// interval 300 and now 1200 leave 100 seconds; a negative result becomes 0.
			var rest = PlayerPrefsEx.GetLong(SaveKey.AdWatchedTime.ToString() + key) + interval - Utility.GetUnixTime();
			return rest > 0 ? (int)rest : 0;
		}

		/// <summary>
		/// 直前にGetRestTimeで使った間隔での残り時間を"分:秒"で返します。
		/// </summary>
		public static string GetRestTimeString(string key)
		{
			int interval;
			// If GetRestTime was never called for this key, interval stays 0, so the result is
			// 0:00 unless the saved time lies in the future.
			intervalList.TryGetValue(key, out interval);
			var rest = GetRestTime(key, interval);
			return string.Format("{0}:{1:00}", rest / 60, rest % 60);
		}
	}
}

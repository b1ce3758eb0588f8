using System;

namespace Client.Framework.Core
{
    /// <summary>日時に関する判定です。</summary>
    public static class DateTimeEx
    {
        /// <summary>今日が指定の曜日（"Monday" などの英語名、大文字小文字は問わない）かを返します。</summary>
        public static bool IsDayOfWeek(string dayOfWeek)
        {
            return string.Equals(DateTime.Now.DayOfWeek.ToString(), dayOfWeek, StringComparison.OrdinalIgnoreCase);
        }
    }
}

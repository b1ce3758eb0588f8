/*
 * Compares the name of today's local weekday with a string, so "Monday" matches on a Monday; the
 * comparison is case-sensitive.
 */
using System;

namespace Client.Framework.Core
{
    /// <summary>日時に関する判定です。</summary>
    public static class DateTimeEx
    {
        /// <summary>今日が指定の曜日（"Monday" などの英語名）かを返します。</summary>
        public static bool IsDayOfWeek(string dayOfWeek)
        {
            return DateTime.Now.DayOfWeek.ToString() == dayOfWeek;
        }
    }
}

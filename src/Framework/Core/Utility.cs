/*
 * Small static helpers: the current Unix time in seconds, a conversion from a hex string to an
 * opaque Color, and a test that all bits of a mask are set.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>汎用の便利機能です。</summary>
    public static class Utility
    {
        /// <summary>現在のUNIX時間（秒）を取得します。</summary>
        public static long GetUnixTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>"#rrggbb" 形式の文字列を色に変換します。</summary>
        public static Color ColorTranslator_FromHtml(string html)
        {
            string hex = html.TrimStart('#');
            // Each pair of hex digits becomes a 0..1 channel, so "#ff8000" gives r 1, g about
            // 0.502, b 0 and alpha 1. At least six hex digits must follow the '#'.
            return new Color(_HexByte(hex, 0), _HexByte(hex, 2), _HexByte(hex, 4));
        }

        /// <summary>flagにmaskのビットが全て立っているかを返します。</summary>
        public static bool IsBit(int flag, int mask)
        {
            // For example, flag 11 (1011) with mask 3 (0011) returns true, and a mask of 0 always
            // returns true.
            return (flag & mask) == mask;
        }

        private static float _HexByte(string hex, int index)
        {
            return int.Parse(hex.Substring(index, 2), NumberStyles.HexNumber) / 255f;
        }
    }
}

/*
 * Small math helpers that share one static Random: integer and stepped float random values,
 * clamping, and a clamped linear mapping.
 */
using System;

namespace Client.Framework.Core
{
    /// <summary>乱数や範囲計算の数学関数です。</summary>
    public static class AMath
    {
        private static readonly Random random = new Random();

        /// <summary>min以上max未満の整数乱数を返します。</summary>
        public static int Rand(int min, int max)
        {
            return random.Next(min, max);
        }

        /// <summary>min以上max以下の実数乱数を1/precision刻みで返します。</summary>
        public static float FRand(float min, float max, int precision = 1000)
        {
            // Example: FRand(0.5, 1.5) calls Rand(500, 1501), giving 500 to 1500, so the result is
            // 0.5 to 1.5 inclusive in steps of 0.001.
            return Rand((int)(min * precision), (int)(max * precision) + 1) / (float)precision;
        }

        /// <summary>valueをmin〜maxに収めます。</summary>
        public static float Range(float min, float value, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        /// <summary>xをx0〜x1に収め、y0〜y1へ線形に写します（x0でy0、x1でy1）。</summary>
        public static float Liner(float x, float x0, float x1, float y0, float y1)
        {
            // Example: Liner(5, 0, 10, 100, 200) gives a rate of 0.5 and returns 150; x of 20 is
            // clamped to 10 and returns 200.
            float rate = (Range(x0, x, x1) - x0) / (x1 - x0);
            return y0 + (y1 - y0) * rate;
        }
    }
}

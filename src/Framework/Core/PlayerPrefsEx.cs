/*
 * Thin layer over PlayerPrefs. The int and string setters write the value and flush to disk only
 * when save is true, and AddInt reads then rewrites. Longs are stored as decimal strings because
 * PlayerPrefs has no long type.
 */
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>PlayerPrefsに加算とlong値（文字列で保存）を加えたものです。saveがtrueなら即座に保存します。</summary>
    public static class PlayerPrefsEx
    {
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value, bool save = false)
        {
            PlayerPrefs.SetInt(key, value);
            _Save(save);
        }

        public static void AddInt(string key, int value, bool save = false)
        {
            // A missing key counts as 0, so AddInt with 5 on a fresh device stores 5; a negative
            // value subtracts.
            SetInt(key, GetInt(key) + value, save);
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public static void SetString(string key, string value, bool save = false)
        {
            PlayerPrefs.SetString(key, value);
            _Save(save);
        }

        public static long GetLong(string key)
        {
            long value;
            // TryParse leaves value at 0 when the key is absent or its text is not a number.
            long.TryParse(PlayerPrefs.GetString(key), out value);
            return value;
        }

        public static void SetLong(string key, long value)
        {
            // There is no Save call here, so the value reaches disk at the next PlayerPrefs.Save.
            PlayerPrefs.SetString(key, value.ToString());
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        private static void _Save(bool save)
        {
            if (save)
            {
                PlayerPrefs.Save();
            }
        }
    }
}

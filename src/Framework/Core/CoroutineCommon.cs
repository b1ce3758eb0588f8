/*
 * Runs delayed callbacks as coroutines hosted on the shared CoroutineCommon instance, so static
 * callers need no MonoBehaviour of their own. The action runs after the given seconds or on the
 * next frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>遅延実行を行うコルーチンの実行役です。</summary>
    public class CoroutineCommon : GameSingleton<CoroutineCommon>
    {
        /// <summary>指定秒数後にactionを実行します。</summary>
        public static void CallWaitForSeconds(float seconds, Action action)
        {
            Instance.StartCoroutine(_WaitForSeconds(seconds, action));
        }

        /// <summary>次のフレームでactionを実行します。</summary>
        public static void CallWaitForOneFrame(Action action)
        {
            Instance.StartCoroutine(_WaitForOneFrame(action));
        }

        private static IEnumerator _WaitForSeconds(float seconds, Action action)
        {
            // WaitForSeconds counts scaled game time, so while Time.timeScale is 0 the action does
            // not run.
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator _WaitForOneFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}

/*
 * Forwards a state name to the assigned Animator so callers can start an animation without
 * reaching the Animator themselves.
 */
using UnityEngine;

namespace Client.Framework.Behaviours
{
    /// <summary>
    /// Animatorを持つオブジェクトのアニメーションを再生する
    /// </summary>
    public class AnimationObserver : MonoBehaviour
    {
        public Animator animator;

        public void Play(string stateName)
        {
            this.animator.Play(stateName);
        }
    }
}

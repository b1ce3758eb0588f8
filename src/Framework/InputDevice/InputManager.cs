/*
 * Derives a pinch gesture from touch input each frame. With fewer than two touches it resets to
 * Off; otherwise it compares the distance between the first two touches with the previous frame's
 * distance.
 */
using UnityEngine;
using Client.Framework.Core;

namespace Client.Framework.InputDevice
{
    /// <summary>
    /// タッチ入力。二本指の間隔の変化をピンチとして毎フレーム求める。
    /// </summary>
    public class InputManager : GameSingleton<InputManager>
    {
        public enum Phase
        {
            Off,
            Began,
            Moved
        }

        /// <summary>ピンチの状態</summary>
        public Phase pinchPhase { get; private set; }

        /// <summary>前フレームからの指の間隔の変化（ピクセル）</summary>
        public float pinchDeltaDistance { get; private set; }

        private float lastDistance;

        /// <summary>触れている指の数</summary>
        public int touchCount
        {
            get { return Input.touchCount; }
        }

        /// <summary>
        /// タッチした位置にあるオブジェクト。この環境のエンジンには当たり判定（物理演算）がないので、見つかる物はなく null。
        /// </summary>
        public GameObject GetTouchGameObject(Camera camera)
        {
            return null;
        }

        private void Update()
        {
            // Resetting to Off here makes the next two-finger frame a fresh Began.
            if (Input.touchCount < 2)
            {
                this.pinchPhase = Phase.Off;
                this.pinchDeltaDistance = 0f;
                return;
            }
            float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            // The first frame of a pinch reports 0 because there is no previous distance. Later
            // frames report the change: 100 then 130 pixels gives +30 as the fingers spread, and
            // 130 then 110 gives -20.
            this.pinchDeltaDistance = this.pinchPhase == Phase.Off ? 0f : distance - this.lastDistance;
            this.pinchPhase = this.pinchPhase == Phase.Off ? Phase.Began : Phase.Moved;
            this.lastDistance = distance;
        }
    }
}

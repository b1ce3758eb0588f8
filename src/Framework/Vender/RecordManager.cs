/*
 * Tracks a recorder state value, and records only in replay mode. Pause and Resume switch between
 * Recording and Paused. Stop moves to PreProcessing in replay mode and to Paused otherwise.
 */
using Client.Framework.Core;
using Moments;

namespace Client.Framework.Vender
{
    /// <summary>プレイ録画の状態を管理します。リプレイモードの時だけ録画します。</summary>
    public class RecordManager : SceneSingleton<RecordManager>
    {
        /// <summary>録画の状態</summary>
        private RecorderState state;

        private bool replay;

        /// <summary>replayがtrueなら録画を始め、falseなら止めたままにします。</summary>
        public void Initialize(bool replay)
        {
            this.replay = replay;
            this.state = replay ? RecorderState.Recording : RecorderState.Paused;
        }

        public void Pause()
        {
            if (this.state == RecorderState.Recording)
            {
                this.state = RecorderState.Paused;
            }
        }

        public void Resume()
        {
            // Outside replay mode Resume does nothing, so the state stays Paused.
            if (this.replay && this.state == RecorderState.Paused)
            {
                this.state = RecorderState.Recording;
            }
        }

        /// <summary>録画を終え、リプレイモードなら書き出し中にします。</summary>
        public void Stop()
        {
            // Stop sets the state whatever it was before, so it also applies from Paused.
            this.state = this.replay ? RecorderState.PreProcessing : RecorderState.Paused;
        }
    }
}

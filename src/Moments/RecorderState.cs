/*
 * Recording has value zero, so it is the enum's default value.
 */
namespace Moments
{
    /// <summary>録画時の状況を表している</summary>
    public enum RecorderState
    {
        Recording,
        Paused,
        PreProcessing,
    }
}

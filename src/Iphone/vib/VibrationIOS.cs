/*
 * Provides an empty PlayVibration; calls with any frequency do nothing.
 */
namespace Iphone.vib
{
    public static class VibrationIOS
    {
        public static void PlayVibration(int frequency)
        {
        }
    }
}

/*
 * Holds three double settings, two with non-zero defaults, and a mutable ten-element integer
 * array.
 */
namespace Tone.Machine.Legacy
{
    public class FlowControlSetting
    {
        public double Kp { get; set; } = 0.025;
        public double Ki { get; set; } = 0.5;
        public double Kd { get; set; }

        public int[] OffsetArr = new int[] { 54, 55, 56, 57, 58, 59, 60, 60, 60, 60 };
    }
}

/*
 * Holds the gains kp, ki and kd plus ten integer offsets; setDefault overwrites all of them with
 * fixed values.
 */
namespace Tone.Machine.Legacy.TouchE
{
    public class PressureControlSetting
    {
        public double kp { get; set; }
        public double ki { get; set; }
        public double kd { get; set; }

        public void setDefault()
        {
            kp = 0.025;
            ki = 0.5;
            kd = 0;
            offsetArr[0] = 54;
            offsetArr[1] = 55;
            offsetArr[2] = 56;
            offsetArr[3] = 57;
            offsetArr[4] = 58;
            offsetArr[5] = 59;
            offsetArr[6] = 60;
            offsetArr[7] = 60;
            offsetArr[8] = 60;
            offsetArr[9] = 60;
        }

        /// <summary>
        /// Allocated with ten entries, which setDefault needs because it writes indices 0 through
        /// 9.
        /// </summary>
        public int[] offsetArr { get; set; } = new int[10];
    }

}

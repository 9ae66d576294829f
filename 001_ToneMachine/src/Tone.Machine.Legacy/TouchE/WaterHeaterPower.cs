/*
 * Holds low and high heater power levels, which default to 1000 and 2400.
 */
namespace Tone.Machine.Legacy.TouchE
{
    public class WaterHeaterPower
    {
        public int LowLevel { get; set; } = 1000;
        public int HighLevel { get; set; } = 2400;
    }

}

/*
 * Holds one sample of a running program: a program time plus setpoint and actual-value pairs for
 * temperature, heater power, flow, pressure and pump motor, and two volume readings. All values
 * are doubles, with no logic.
 */
namespace Tone.Machine.Legacy.TouchE
{
    public class ProgramData
    {
        public double ProgramTime { get; set; }
        public double TemperatureSetpoint { get; set; }
        public double TemperatureActualValueNtc { get; set; }
        public double TemperatureActualValueEfast { get; set; }
        public double EfastVoltage { get; set; }
        public double WaterHeatPowerSetpoint { get; set; }
        public double WaterHeatPowerActualValue { get; set; }
        public double FlowSetpoint { get; set; }
        public double FlowActualValue { get; set; }
        public double PressureSetpoint { get; set; }
        public double PressureActualValue { get; set; }
        public double PumpMotorSetpoint { get; set; }
        public double VolumeTotalActualValue { get; set; }
        public double VolumeOutActualValue { get; set; }
    }
}

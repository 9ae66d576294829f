namespace Tone.Machine.New;

public class Touch04MachineModel : ToneMachineModel
{
	public double FlowCalibrationValue1 { get; set; }
	public double FlowCalibrationValue2 { get; set; }
	public double TemperatureCalibrationValue1 { get; set; }
	public double TemperatureCalibrationValue2 { get; set; }
	public double EFastCalibrationValue1 { get; set; }
	public double EFastCalibrationValue2 { get; set; }
	public bool BasketLocking { get; set; }
}

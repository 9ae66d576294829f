using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Machine.New;

public class Touch03MachineModel : ToneMachineModel
{
	public double FlowCalibrationValue { get; set; }
	public double TemperatureCalibrationValue { get; set; }
	public double EFastCalibrationValue { get; set; }
}

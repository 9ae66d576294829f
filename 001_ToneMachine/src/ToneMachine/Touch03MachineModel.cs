/*
 * Holds the cached state of one Touch03 machine. Fields common to machine models are passed on to
 * ToneMachineModel, and the three calibration values are kept here as settable properties.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;

namespace Tone.Machine.New;

public class Touch03MachineModel : ToneMachineModel
{
	public double FlowCalibrationValue { get; set; }
	public double TemperatureCalibrationValue { get; set; }
	public double EFastCalibrationValue { get; set; }

	/// <summary>
	/// The serial number is passed to the base twice, with null as the second base argument.
	/// </summary>
	public Touch03MachineModel(string serialNumber, string ipAddress, string name, string firmwareVersion, string bootloaderVersion,
		string location, string address, Touch03Recipe[] recipes, string setName, int beverageCount, double totalBeverageVolumeInMl,
		int decalcifyCount, double volumeSinceDecalcify, double volumeBetweenDecalcify,
		double flowCalibrationValue, double temperatureCalibrationValue, double eFastCalibrationValue)
		: base(serialNumber, null, ipAddress, serialNumber, name, firmwareVersion, bootloaderVersion, location, address, setName,
			beverageCount, totalBeverageVolumeInMl, decalcifyCount, volumeSinceDecalcify, volumeBetweenDecalcify, recipes)
	{
		FlowCalibrationValue = flowCalibrationValue;
		TemperatureCalibrationValue = temperatureCalibrationValue;
		EFastCalibrationValue = eFastCalibrationValue;
	}
}

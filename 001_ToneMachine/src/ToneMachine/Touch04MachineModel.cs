/*
 * Holds the cached state of one Touch04 machine. Fields common to machine models go to
 * ToneMachineModel. The two flow, two temperature and two e-fast calibration values and the basket
 * locking flag are kept here as settable properties, which the manager updates after each awaited
 * send completes.
 */
using Tone.Recipe.Models.Touch04;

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

	/// <summary>
	/// The MAC address fills the first two base arguments, and the recipes go to the base last. The
	/// double parameters are positional, so a swapped pair still compiles.
	/// </summary>
	public Touch04MachineModel(string macAddress, string ipAddress, string serialNumber, string name, string firmwareVersion,
		string bootloaderVersion, string location, string address, string setName, int beverageCount, double totalBeverageVolumeInMl,
		int decalcifyCount, double volumeSinceDecalcify, double volumeBetweenDecalcify,
		double flowCalibrationValue1, double flowCalibrationValue2, double temperatureCalibrationValue1, double temperatureCalibrationValue2,
		double eFastCalibrationValue1, double eFastCalibrationValue2, bool basketLocking, Touch04Recipe[] recipes)
		: base(macAddress, macAddress, ipAddress, serialNumber, name, firmwareVersion, bootloaderVersion, location, address, setName,
			beverageCount, totalBeverageVolumeInMl, decalcifyCount, volumeSinceDecalcify, volumeBetweenDecalcify, recipes)
	{
		FlowCalibrationValue1 = flowCalibrationValue1;
		FlowCalibrationValue2 = flowCalibrationValue2;
		TemperatureCalibrationValue1 = temperatureCalibrationValue1;
		TemperatureCalibrationValue2 = temperatureCalibrationValue2;
		EFastCalibrationValue1 = eFastCalibrationValue1;
		EFastCalibrationValue2 = eFastCalibrationValue2;
		BasketLocking = basketLocking;
	}
}

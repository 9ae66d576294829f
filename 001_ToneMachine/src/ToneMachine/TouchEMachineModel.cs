/*
 * Builds a machine model from a recipe list for TouchE machines. It passes the MAC address as both
 * of the first two base arguments. The remaining values are filled with null and zero.
 */
using Tone.Recipe.Models.TouchE;

namespace Tone.Machine.New;

public class TouchEMachineModel : ToneMachineModel
{
	public TouchEMachineModel(string macAddress, string ipAddress, string serialNumber, string name, string firmwareVersion,
		string bootloaderVersion, TouchERecipe[] recipes)
		: base(macAddress, macAddress, ipAddress, serialNumber, name, firmwareVersion, bootloaderVersion, null, null, null,
			0, 0, 0, 0, 0, recipes)
	{
	}
}

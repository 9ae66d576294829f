/*
 * Tracks the Touch03 machines reported by a connection manager and forwards parameter, recipe and
 * firmware requests to them by IP address. Connection events drive the state: a new connection
 * builds a model, stores it under its serial number and raises MachineAdded. A refresh replaces
 * the stored model and raises MachineRefreshed, and a lost connection removes the entry whose IP
 * address matches. Each send method looks a machine up by serial number, copies the new value into
 * the cached model first and then sends it. When a machine is first added, its descaling interval
 * is overwritten if it differs from a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch03;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using static Tone.Recipe.Services.Touch03.RecipeNameAndTypeService;

namespace Tone.Machine.New;

public class Touch03MachineManager : ToneMachineManagerBase
{
	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check even when nobody
	/// has subscribed.
	/// </summary>
	public override event Action<ToneMachineModel> MachineAdded = model => { };
	public override event Action<ToneMachineModel> MachineRefreshed = model => { };
	public override event Action<string> MachineRemoved = serialNumber => { };

	private Touch03MachineConnectionManager mTouch03MachineConnectionManager;
	/// <summary>
	/// Guards writes to mMachines from the connection event handlers and the snapshot taken by
	/// Machines.
	/// </summary>
	private readonly object mLock = new object();
	/// <summary>
	/// Keyed by serial number. The connection-lost handler has only an IP address, so it finds the
	/// key by scanning the values.
	/// </summary>
	private readonly Dictionary<string, Touch03MachineModel> mMachines = new Dictionary<string, Touch03MachineModel>();
	public override IReadOnlyCollection<Touch03MachineModel> Machines
	{
		get
		{
			lock (mLock)
			{
				// Copies the values inside the lock and returns them sorted by Name, so callers
				// get a snapshot they can enumerate while machines are added or removed.
				return mMachines.Values.ToList().OrderBy(x => x.Name).ToList().AsReadOnly();
			}
		}
	}

	/// <summary>
	/// Written as VolumeBetweenDecalcify on a newly added machine whose own value differs; see
	/// UpdateDecalcifyInfoAsync.
	/// </summary>
	private readonly double descalingVolumeToOverride = 200_000.0;

	public Touch03MachineManager(Touch03MachineConnectionManager touch03MachineConnectionManager)
	{
		mTouch03MachineConnectionManager = touch03MachineConnectionManager;
		mTouch03MachineConnectionManager.NewConnectionEstablished +=
			AddNewMachine;
		mTouch03MachineConnectionManager.ConnectionRefreshed +=
			UpdateMachine;
		mTouch03MachineConnectionManager.ConnectionLost += 
			Touch03ConnectionLost;
	}

	#region Send

	public override void Send(
		string serialNumber,
		SerialNumberParameter newSerialNumber)
	{
		// Unknown serial numbers are ignored. The cached model and its dictionary key are not
		// changed here; a later refresh stores the model under whatever serial number the
		// connection then reports.
		if (mMachines.ContainsKey(serialNumber))
		{
			mTouch03MachineConnectionManager.Send(
				mMachines[serialNumber].IpAddress,
				newSerialNumber);
		}
	}

	public override Task SendAsync(
		string serialNumber,
		SerialNumberParameter newSerialNumber)
	{
		// Runs the blocking Send on the thread pool so callers can await it.
		return Task.Run(() => Send(serialNumber, newSerialNumber));
	}

	public override async Task SendAsync(
		string serialNumber,
		NameParameter name)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			// The cached model is updated before the send, so it shows the new name even if the
			// send then throws.
			mMachines[serialNumber].Name = name.Name;
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				name);
		}
	}

	public override async Task SendAsync(
		string serialNumber,
		LocationParameter location)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			mMachines[serialNumber].Location = location.Location;
			mMachines[serialNumber].Address = location.Address;
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				location);
		}
	}

	public override async Task SendAsync(
		string serialNumber,
		FlowCalibrationParameter flowCalibration)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			mMachines[serialNumber].FlowCalibrationValue =
				flowCalibration.Value;
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				flowCalibration);
		}
	}

	public override async Task SendAsync(
		string serialNumber,
		TemperatureCalibrationParameter temperatureCalibration)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			mMachines[serialNumber].TemperatureCalibrationValue =
				temperatureCalibration.Value;
			// The cast needs the argument to be a Touch03TemperatureCalibrationParameter at run
			// time; any other subtype throws InvalidCastException.
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				(Touch03TemperatureCalibrationParameter)temperatureCalibration);
		}
	}

	public async override Task SendAsync(
		string serialNumber,
		SetParameter set)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			mMachines[serialNumber].SetName = set.Name;
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				set);
		}
	}

	public async override Task SendAsync(
		string serialNumber,
		DecalcifyTrackingParameter decalcifyInfo)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			// All three tracking values are cached first, then the whole parameter is sent in one
			// call.
			mMachines[serialNumber].VolumeBetweenDecalcify =
				decalcifyInfo.VolumeBetweenDecalcifyInMl;
			mMachines[serialNumber].VolumeSinceDecalcify =
				decalcifyInfo.VolumeSinceDecalcifyInMl;
			mMachines[serialNumber].DecalcifyCount =
				decalcifyInfo.DecalcifyCount;
			await mTouch03MachineConnectionManager.SendAsync(
				mMachines[serialNumber].IpAddress,
				decalcifyInfo);
		}
	}

	public async Task SendRecipeAsync(
		string serialNumber,
		Touch03Recipe recipe)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			// Recipes are not copied into the cached model; the stored recipe array changes only
			// when a refresh rebuilds the model.
			await mTouch03MachineConnectionManager.SendRecipeAsync(
				mMachines[serialNumber].IpAddress,
				recipe);
		}
	}


	#endregion

	#region Update Firmware

	public override void UpdateFirmware(
		string serialNumber,
		List<byte[]> firmwarePages)
	{
		if (mMachines.ContainsKey(serialNumber))
		{
			mTouch03MachineConnectionManager.UpdateFirmware(
				mMachines[serialNumber].IpAddress,
				firmwarePages);
		}
	}

	#endregion

	/// <summary>
	/// Handles NewConnectionEstablished; because it is async void, the raising code does not wait
	/// for it to finish. It makes up to six attempts (nTries 0 through 5), logging and retrying
	/// each ConnectionLostException, and after the sixth failure the machine is left out and no
	/// event is raised. If the decalcify update fails after the model was stored, the entry stays
	/// and the next attempt replaces it.
	/// </summary>
	private async void AddNewMachine(
		Touch03MachineConnection connection)
	{
		bool succeded = false;
		int nTries = 0;
		while(nTries <= 5 && !succeded)
		{
			try
			{
				var model = GetModel(connection);
				lock (mLock)
				{
					mMachines[model.SerialNumber] = model;
				}
				// Runs before MachineAdded, so subscribers already see the overridden descaling
				// interval on the model they receive.
				await UpdateDecalcifyInfoAsync(model);
				MachineAdded(model);
				succeded = true;
			}
			catch (ConnectionLostException e)
			{
				Console.WriteLine(e.Message);
				nTries++;
			}
		}
	}

	/// <summary>
	/// Makes a single attempt; on a lost connection the previous cached model stays and no event is
	/// raised.
	/// </summary>
	private void UpdateMachine(Touch03MachineConnection connection)
	{
		try
		{
			var model = GetModel(connection);
			lock (mLock)
			{
				mMachines[model.SerialNumber] = model;
			}
			MachineRefreshed(model);
		}
		catch (ConnectionLostException e)
		{
			Console.WriteLine(e.Message);
		}
	}

	private void Touch03ConnectionLost(string ipAddress)
	{
		lock (mLock)
		{
			string serialNumber = string.Empty;
			// If several machines report the same IP address, the last one enumerated wins and
			// only that one is removed.
			foreach (var mMachine in mMachines.Values)
			{
				if (mMachine.IpAddress == ipAddress)
				{
					serialNumber = mMachine.SerialNumber;
				}
			}

			if (mMachines.ContainsKey(serialNumber))
			{
				mMachines.Remove(serialNumber);
				// Raised while still holding the lock, so handlers run before other threads can
				// change mMachines.
				MachineRemoved(serialNumber);
			}
		}
	}

	private Touch03MachineModel GetModel(
		Touch03MachineConnection connection)
	{
		// For a connection in bootloader mode, recipes and set name are not read from the machine;
		// four "N/A" recipes and an empty set name are used.
		if (connection.BootloaderRequest)
		{
			return new Touch03MachineModel(
				connection.SerialNumber,
				connection.IpAddress,
				connection.Name,
				connection.SoftwareVersion,
				connection.BootloaderVersion,
				connection.Location.place,
				connection.Location.site,
				GetEmptyRecipes(),
				"",
				connection.DrinkCounter,
				connection.VolumeCounter,
				connection.Descaling.count,
				connection.Descaling.currentVolume,
				connection.Descaling.maxVolume,
				connection.FlowCorrection,
				connection.TemperatureCorrection,
				connection.EFastCalibrationValue);
		}

		return new Touch03MachineModel(
			connection.SerialNumber,
			connection.IpAddress,
			connection.Name,
			connection.SoftwareVersion,
			connection.BootloaderVersion,
			connection.Location.place,
			connection.Location.site,
			GetRecipe(connection),
			connection.Set.name,
			connection.DrinkCounter,
			connection.VolumeCounter,
			connection.Descaling.count,
			connection.Descaling.currentVolume,
			connection.Descaling.maxVolume,
			connection.FlowCorrection,
			connection.TemperatureCorrection,
			connection.EFastCalibrationValue);
	}

	/// <summary>
	/// Reads recipe slots 0 to 3 from the connection one at a time, in order.
	/// </summary>
	private Touch03Recipe[] GetRecipe(
		Touch03MachineConnection connection)
	{
		Touch03Recipe[] recipes = new Touch03Recipe[4];


		for (int i = 0; i < recipes.Length; i++)
		{
			recipes[i] = connection.ReceiveRecipe(i);
			AdaptRecipeName(recipes[i]);
		}

		return recipes;
	}

	private void AdaptRecipeName(Touch03Recipe recipe)
	{
		if (recipe.Name == "Coffee mild" ||
		    recipe.Name == "Coffee medium" ||
		    recipe.Name == "Coffee bold" ||
		    recipe.Name == "Coffee xbold")
		{
			// For example, "Coffee mild" with VolumeInMl 150 becomes "Coffee mild 150"; other
			// names are kept as read.
			recipe.Name = $"{recipe.Name} {recipe.VolumeInMl}";
		}
	}
	
	private Touch03Recipe[] GetEmptyRecipes()
	{
		Touch03Recipe[] recipes = new Touch03Recipe[4];

		for (int i = 0; i < recipes.Length; i++)
		{
			recipes[i] = new Touch03Recipe(
				"N/A",
				0,
				0,
				RecipeTypes.coffeeAdvanced,
				0,
				VesselTypes.none,
				BeverageTypes.coffee,
				null);
		}

		return recipes;
	}
	private async Task UpdateDecalcifyInfoAsync(
		Touch03MachineModel model)
	{
		// Compares with exact equality; when the machine already reports the value, nothing is
		// sent.
		if (model.VolumeBetweenDecalcify != descalingVolumeToOverride)
		{
			// Goes through the public SendAsync, which updates this same model object in mMachines
			// before sending, and keeps the since-descaling volume and the count unchanged.
			await SendAsync(
				model.SerialNumber,
				new DecalcifyTrackingParameter(
					descalingVolumeToOverride,
					model.VolumeSinceDecalcify,
					model.DecalcifyCount));
		}
	}
}

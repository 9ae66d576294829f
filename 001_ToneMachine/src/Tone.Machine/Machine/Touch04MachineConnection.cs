/*
 * Represents one Touch04 machine that is reached through mComInterfaces, which is used here but
 * declared outside this class. The constructor opens that interface once and reads every identity,
 * tracking and calibration parameter and all eight recipes into read-only properties. It then
 * closes the interface, so these properties are a snapshot taken at construction and nothing here
 * refreshes them. Each later send or live read opens the interface, does one exchange and closes
 * it again. Per-parameter converter classes turn raw Parameter blocks into typed values and back.
 */
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch04;
using Tone.Recipe.Models.Touch04;

namespace Tone.Machine.New;
public class Touch04MachineConnection : ToneMachineConnectionBase
{
   public string MacAddress { get; private set; }
   public string SerialNumber {  get; private set; }
   public string Name { get; private set; }
   public string FirmwareVersion { get; private set; }
   public string BootloaderVersion { get; private set; }
   public string Location { get; private set; }
   public string Address { get; private set; }
   public string SetName { get; private set; }
   public int BeverageCounter { get; private set; }
   public double TotalBeverageVolumeInMl { get; private set; }
   /// <summary>
   /// The beverage and decalcify figures are the machine's counters at connection time.
   /// VolumeSinceDecalcify and VolumeBetweenDecalcify come from the InMl fields of the decalcify
   /// tracking parameter.
   /// </summary>
   public int DecalcifyCount { get; private set; }
   public double VolumeSinceDecalcify { get; private set; }
   public double VolumeBetweenDecalcify { get; private set; }
   /// <summary>
   /// Each calibration kind is read from two separate identifiers (…Identifier1 and …Identifier2)
   /// and stored as a Value1/Value2 pair.
   /// </summary>
   public double FlowCalibrationValue1 { get; private set; }
   public double FlowCalibrationValue2 { get; private set; }
   public double TemperatureCalibrationValue1 { get; private set; }
   public double TemperatureCalibrationValue2 { get; private set; }
   public double EfastCalibrationValue1 { get; private set; }
   public double EfastCalibrationValue2 { get; private set; }
   public bool BasketLocking { get; private set; }
   public Touch04Recipe[] Recipes { get; private set; }

   /// <summary>
   /// Number of recipe slots that ReadRecipes fetches, addressed as indices 0 to 7.
   /// </summary>
   private readonly int nRecipes = 8;
   
   public Touch04MachineConnection(string macAddress, string ipAddress) : base(MachineTypes.Touch04,macAddress,ipAddress)
   {
      MacAddress = macAddress;

      // The interface is opened once for all the reads below. The finally block closes it even
      // when a read or conversion throws, and that exception then leaves the constructor.
      mComInterfaces.Open();

      try
      {
         ReadParameters();
         ReadRecipes();
      }
      finally
      {
         mComInterfaces.Close();
      }

      // This runs after the reads, so Name and SerialNumber already hold machine values. An empty
      // name from the machine is replaced by the machine type and serial number joined with an
      // underscore.
      if (Name == string.Empty)
      {
         Name = $"{MachineType}_{SerialNumber}";
      }

      // A firmware version of "N/A" is marked by appending "_NoFW", including to a generated name;
      // for example, "Bar" becomes "Bar_NoFW".
      if (FirmwareVersion == "N/A")
      {
         Name += "_NoFW";
      }

   }

   /// <summary>
   /// The transfer is awaited before Close runs, so the interface stays open for the whole recipe
   /// send.
   /// </summary>
   public async Task SendRecipeAsync(Touch04Recipe recipe)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendRecipeAsync(recipe);
      mComInterfaces.Close();
   }

   /// <summary>
   /// Every parameter send follows this pattern: the matching converter packs the typed value into
   /// raw form, and that raw form is sent inside its own Open/Close pair.
   /// </summary>
   public async Task SendParameterAsync(SerialNumberParameter serialNumber)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(SerialNumberParameterConverter.GetRaw(serialNumber));
      mComInterfaces.Close();  
   }

   public async Task SendParameterAsync(NameParameter name)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(NameParameterConverter.GetRaw(name));
      mComInterfaces.Close();  
   }

   public async Task SendParameterAsync(LocationParameter location)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(LocationParameterConverter.GetRaw(location));
      mComInterfaces.Close();    
   }

   public async Task SendParameterAsync(SetParameter set)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(SetParameterConverter.GetRaw(set));
      mComInterfaces.Close();
   }

   public async Task SendParameterAsync(FlowCalibrationParameter flowCalibration)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(FlowCalibrationParameterConverter.GetRaw(flowCalibration));
      mComInterfaces.Close();
   }

   public async Task SendParameterAsync(Touch04TemperatureCalibrationParameter temperatureCalibration)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(Touch04TemperatureCalibrationParameterConverter.GetRaw(temperatureCalibration));
      mComInterfaces.Close();
   }

   public async Task SendParameterAsync(BasketLockingParameter basketLocking)
   {
      mComInterfaces.Open();
      await mComInterfaces.SendParameterAsync(BasketLockingParameterConverter.GetRaw(basketLocking));
      mComInterfaces.Close();    
   }

   /// <summary>
   /// Live values are never cached. Each call makes a fresh round trip and converts the raw
   /// LiveValueIdentifier block into a LiveValueParameter.
   /// </summary>
   public LiveValueParameter ReadLiveValues()
   {
      mComInterfaces.Open();
      Parameter liveValue = mComInterfaces.ReadParameter(ParameterIdentifiers.LiveValueIdentifier);
      mComInterfaces.Close(); 
      return  LiveValueParameterConverter.GetParameter(liveValue);  
   }

   /// <summary>
   /// Called only from the constructor while the interface is open. Each helper issues its own
   /// ReadParameter request in this order and writes the result into properties.
   /// </summary>
   void ReadParameters()
   {
      ReadSerialNumber();
      ReadName();
      ReadFirmwareVersion();
      ReadBootloaderVersion();
      ReadLocation();
      ReadSet();
      ReadBeverageTracking();
      ReadDescalcifyInfo();
      ReadFlowCalibration();
      ReadTemperatureCalibration();
      ReadEfastCalibration();
      ReadBasketLocking();
   }

   void ReadSerialNumber()
   {
      Parameter serialNumberParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.SerialNumberIdentifier);
      SerialNumber = SerialNumberParameterConverter.GetParameter(serialNumberParameter).SerialNumber;
   }

   void ReadName()
   {
      Parameter nameParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.NameIdentifier);
      Name = NameParameterConverter.GetParameter(nameParameter).Name;
   }

   void ReadFirmwareVersion()
   {
      Parameter firmwareVersionParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.FirmwareVersionIdentifier);
      FirmwareVersion = FirmwareVersionParameterConverter.GetParameter(firmwareVersionParameter).FirmwareVersion;
   }

   void ReadBootloaderVersion()
   {
      Parameter bootloaderVersionParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.BootloaderVersionIdentifier);
      BootloaderVersion = BootloaderVersionParameterConverter.GetParameter(bootloaderVersionParameter).BootloaderVersion;
   }

   void ReadLocation()
   {
      Parameter locationParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.LocationIdentifier);
      Location = LocationParameterConverter.GetParameter(locationParameter).Location;
      // Location and Address both come from the single raw location parameter, which is converted
      // once for each value.
      Address = LocationParameterConverter.GetParameter(locationParameter).Address;
   }

   void ReadSet()
   {
      Parameter setParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.SetIdentifier);
      SetName = SetParameterConverter.GetParameter(setParameter).Name;
   }

   void ReadBeverageTracking()
   {
      Parameter beverageTrackingParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.BeverageTrackingIdentifier);
      BeverageCounter = BeverageTrackingParameterConverter.GetParameter(beverageTrackingParameter).BeverageCounter;
      // The beverage count and the total volume in millilitres share one raw tracking parameter.
      TotalBeverageVolumeInMl = BeverageTrackingParameterConverter.GetParameter(beverageTrackingParameter).TotalBeverageVolumeInMl;
   }

   void ReadDescalcifyInfo()
   {
      Parameter decalcifyParameter = mComInterfaces.ReadParameter(ParameterIdentifiers.DecalcifyTrackingIdentifier);
      // One raw decalcify parameter yields three values, and the converter runs once on it for
      // each value.
      VolumeBetweenDecalcify = DecalcifyTrackingParameterConverter.GetParameter(decalcifyParameter).VolumeBetweenDecalcifyInMl;
      VolumeSinceDecalcify = DecalcifyTrackingParameterConverter.GetParameter(decalcifyParameter).VolumeSinceDecalcifyInMl;
      DecalcifyCount = DecalcifyTrackingParameterConverter.GetParameter(decalcifyParameter).DecalcifyCount;
   }

   void ReadFlowCalibration()
   {
      Parameter version1 = mComInterfaces.ReadParameter(ParameterIdentifiers.FlowCalibrationIdentifier1);
      FlowCalibrationValue1 = FlowCalibrationParameterConverter.GetParameter(version1).Value;

      Parameter version2 = mComInterfaces.ReadParameter(ParameterIdentifiers.FlowCalibrationIdentifier2);
      FlowCalibrationValue2 = FlowCalibrationParameterConverter.GetParameter(version2).Value;
   }

   void ReadTemperatureCalibration()
   {
      Parameter version1 = mComInterfaces.ReadParameter(ParameterIdentifiers.TemperatureCalibrationIdentifier1);
      TemperatureCalibrationValue1 = Touch04TemperatureCalibrationParameterConverter.GetParameter(version1).Value;

      Parameter version2 = mComInterfaces.ReadParameter(ParameterIdentifiers.TemperatureCalibrationIdentifier2);
      TemperatureCalibrationValue2 = Touch04TemperatureCalibrationParameterConverter.GetParameter(version2).Value;
   }

   void ReadEfastCalibration()
   {
      Parameter version1 = mComInterfaces.ReadParameter(ParameterIdentifiers.EfastCalibrationIdentifier1);
      EfastCalibrationValue1 = EfastCalibrationParameterConverter.GetParameter(version1).Value;

      Parameter version2 = mComInterfaces.ReadParameter(ParameterIdentifiers.EfastCalibrationIdentifier2);
      EfastCalibrationValue2 = EfastCalibrationParameterConverter.GetParameter(version2).Value;
   }

   void ReadBasketLocking()
   {
      Parameter locking = mComInterfaces.ReadParameter(ParameterIdentifiers.BasketLockingIdentifier);
      BasketLocking = BasketLockingParameterConverter.GetParameter(locking).Enabled;
   }

   void ReadRecipes()
   {
      // A fresh array replaces any earlier one. Slot i holds whatever the machine returns for
      // recipe index i.
      Recipes = new Touch04Recipe[nRecipes];

      for (int i = 0; i < nRecipes; i++)
      {
         // ReadRecipe's result is cast to Touch04Recipe, which throws InvalidCastException if the
         // object returned is of another type.
         Recipes[i] = (Touch04Recipe)mComInterfaces.ReadRecipe(i);
      }
   }
}

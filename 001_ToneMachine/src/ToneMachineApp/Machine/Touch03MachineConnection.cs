/*
 * Wraps a Touch03 machine at an IP address, building on ToneMachineConnection and its
 * comInterface. It encodes and decodes the machine's fixed-layout binary blocks by hand. The
 * temperature controller gains are four big-endian 32-bit words scaled by 1000, and the live
 * program data is ten big-endian 32-bit words, each with its own scale. The constructor reads the
 * gains once and caches them. Setting TemperatureControlSetting writes the gains back at once,
 * while ProgramData queries the machine again on every read. SendParameter for the serial number
 * lets exceptions reach the caller, SendRecipeAsync drops only ConnectionLostException, and every
 * other send drops all exceptions.
 */
using System.Runtime.InteropServices;
using Tone.Machine.New.Parameters;
using Tone.Machine.New.Parameters.Touch03;
using Tone.Recipe.Models.Touch03;

namespace Tone.Machine.New;

public class Touch03MachineConnection : ToneMachineConnection
{
    /// <summary>
    /// Instance converter used to decode recipes; encoding uses the static
    /// Touch03RecipeConverter.ConvertToRaw instead.
    /// </summary>
    Touch03RecipeConverter mTouch03RecipeConverter = new ();

    /// <summary>
    /// ReceiveRecipe accepts recipe numbers 0 to 3.
    /// </summary>
    const int nRecipes = 4;

    /// <summary>
    /// Cached gains, filled in the constructor and changed afterwards only through the property
    /// setter.
    /// </summary>
    TemperatureControlSetting mTemperatureControlSetting;

    /// <summary>
    /// Touch03MachineConnectionManager sets and clears this flag to skip one due reconnect; this
    /// class only stores it.
    /// </summary>
    public bool SkipRefresh { get; set; } = false;
    public TemperatureControlSetting TemperatureControlSetting
    {
        get => mTemperatureControlSetting; 
        // Every assignment sends a write, even when the new gains equal the cached ones.
        set
        {
            mTemperatureControlSetting = value;
            SendTemperatureControlSetting(mTemperatureControlSetting);
        }
    }

    /// <summary>
    /// Expected number of 32-bit words in the live value block, so a valid block is 40 bytes.
    /// </summary>
    const int nProgramDataValues = 10;
    /// <summary>
    /// A computed property: every access performs a GetParameter round trip, so two reads can
    /// return different snapshots.
    /// </summary>
    public ProgramData ProgramData => ReceiveProgramData();

    public Touch03MachineConnection(string ip) : base(ip, ToneMachineTypes.Touch03)
    {
        // The gains are read before Close, so the cached value matches the machine at connection
        // time.
        mTemperatureControlSetting = ReceiveTemperatureControlSetting();

        comInterface.Close();    
    }

    public Touch03Recipe ReceiveRecipe(int number)
    {
        // Only 0 to nRecipes - 1 is valid; for example, 4 throws ArgumentOutOfRangeException
        // without contacting the machine.
        if(number >= 0 && number <= (nRecipes - 1))
        {
            byte[] recipeRaw = comInterface.ReadRecipe(number);

            return mTouch03RecipeConverter.ConvertToRecipe(recipeRaw);
        }
        else
        {
            throw new ArgumentOutOfRangeException("Invalid recipe number");
        }
    }

    public async Task SendRecipeAsync(Touch03Recipe recipe)
    {
        // Encoding happens before the try, so a conversion failure reaches the caller. Only a lost
        // connection during the transfer is ignored.
        byte[] recipeRaw = Touch03RecipeConverter.ConvertToRaw(recipe);

        try
        {
            // do not reconnect ToneMachine because it may be connected to a user tap at this time. 
            await comInterface.SendRecipeAsync(recipeRaw);
        }
        catch (ConnectionLostException) { } // ignoring this exception
    }

    /// <summary>
    /// This is synchronous and has no catch, so failures reach the caller. In the manager's Send,
    /// such a throw skips the removal and rediscovery that follow a successful write.
    /// </summary>
    public void SendParameter(SerialNumberParameter serialNumber)
    {
        comInterface.SendParameter(SerialNumberParameterConverter.GetRaw(serialNumber));
    }

    public async Task SendParameterAsync(NameParameter name)
    {
        // Any exception from conversion or sending is discarded, and the returned task completes
        // normally either way.
        try
        {
            await comInterface.SendParameterAsync(NameParameterConverter.GetRaw(name));
        }
        catch (Exception){}
    }

    public async Task SendParameterAsync(LocationParameter locationCalibration)
    {
        try
        {
            await comInterface.SendParameterAsync(LocationParameterConverter.GetRaw(locationCalibration));
        }
        catch (Exception){}
    }

    public async Task SendParameterAsync(FlowCalibrationParameter flowCalibration)
    {
        try
        {
            // do not reconnect ToneMachine because it may be connected to a user tap at this time. 
            await comInterface.SendParameterAsync(FlowCalibrationParameterConverter.GetRaw(flowCalibration));
        }
        catch (Exception) { }
    }

    public async Task SendParameterAsync(Touch03TemperatureCalibrationParameter temperatureCalibration)
    {
        try
        {
            await comInterface.SendParameterAsync(Touch03TemperatureCalibrationParameterConverter.GetRaw(temperatureCalibration));
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Follows the same discard-everything pattern as the parameter sends.
    /// </summary>
    public async Task SendSetAsync(SetParameter set)
    {
        try
        {
            await comInterface.SendParameterAsync(SetParameterConverter.GetRaw(set));    
        }
        catch (Exception) { }
    }

    public async Task SendParameterAsync(DecalcifyTrackingParameter decalcifyInfo)
    {
        try
        {
            await comInterface.SendParameterAsync(DecalcifyTrackingParameterConverter.GetRaw(decalcifyInfo));
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Packs kp, ki, kd and ku in that order. Each is multiplied by 1000, cast to uint and written
    /// most significant byte first into a 16-byte value. For example, kp = 1.5 gives 1500 =
    /// 0x000005DC, which becomes bytes 00 00 05 DC.
    /// </summary>
    void SendTemperatureControlSetting(TemperatureControlSetting temperatureControlSetting)
    {
        int i = 0;
        uint value;
        var parameter = new Parameter();

        parameter.identifier = (byte)ParameterIdentifiers.TemperatureControlIdentfier;
        // 4 gains × 4 bytes per uint = 16 bytes, the same size that
        // ReceiveTemperatureControlSetting checks for.
        parameter.size = (int)(4 * Marshal.SizeOf(typeof(uint)));
        parameter.value = new byte[parameter.size];

        // Kp
        value = (uint)(temperatureControlSetting.kp * 1000);
        parameter.value[i++] = (byte)(value >> 24);
        parameter.value[i++] = (byte)(value >> 16);
        parameter.value[i++] = (byte)(value >> 8);
        parameter.value[i++] = (byte)value;

        // Ki
        value = (uint)(temperatureControlSetting.ki * 1000);
        parameter.value[i++] = (byte)(value >> 24);
        parameter.value[i++] = (byte)(value >> 16);
        parameter.value[i++] = (byte)(value >> 8);
        parameter.value[i++] = (byte)value;

        // Kd
        value = (uint)(temperatureControlSetting.kd * 1000);
        parameter.value[i++] = (byte)(value >> 24);
        parameter.value[i++] = (byte)(value >> 16);
        parameter.value[i++] = (byte)(value >> 8);
        parameter.value[i++] = (byte)value;

        // Ku
        value = (uint)(temperatureControlSetting.ku * 1000);
        parameter.value[i++] = (byte)(value >> 24);
        parameter.value[i++] = (byte)(value >> 16);
        parameter.value[i++] = (byte)(value >> 8);
        parameter.value[i++] = (byte)value;

        // By this point i has reached 16, matching the allocated size, and the packed block goes
        // to SetParameter.
        SetParameter(parameter);
    }

    /// <summary>
    /// Reverses SendTemperatureControlSetting. Any block that is not exactly 16 bytes long falls
    /// back to setDefault. Otherwise four big-endian words are reassembled and divided by 1000.0,
    /// so bytes 00 00 05 DC give 1500 and kp = 1.5.
    /// </summary>
    TemperatureControlSetting ReceiveTemperatureControlSetting()
    {
        int i = 0;
        uint value;
        TemperatureControlSetting temperatureControlSetting;

        temperatureControlSetting = new TemperatureControlSetting();

        Parameter temperatureControlSettingParameter = GetParameter((int)ParameterIdentifiers.TemperatureControlIdentfier);

        if (temperatureControlSettingParameter.size != (4 * Marshal.SizeOf(typeof(uint))))
        {
            temperatureControlSetting.setDefault();
        }
        else
        {
            // Kp
            value = 0;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 24;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 16;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 8;
            value |= (uint)temperatureControlSettingParameter.value[i++];
            temperatureControlSetting.kp = value / 1000.0;

            // Ki
            value = 0;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 24;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 16;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 8;
            value |= (uint)temperatureControlSettingParameter.value[i++];
            temperatureControlSetting.ki = value / 1000.0;

            // Kd
            value = 0;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 24;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 16;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 8;
            value |= (uint)temperatureControlSettingParameter.value[i++];
            temperatureControlSetting.kd = value / 1000.0;

            // Ku
            value = 0;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 24;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 16;
            value |= (uint)temperatureControlSettingParameter.value[i++] << 8;
            value |= (uint)temperatureControlSettingParameter.value[i++];
            temperatureControlSetting.ku = value / 1000.0;
        }

        return temperatureControlSetting;
    }

    /// <summary>
    /// Decodes the live value block into a ProgramData. If the block is not exactly 40 bytes, the
    /// new ProgramData is returned without any field set here.
    /// </summary>
    ProgramData ReceiveProgramData()
    {
        int i = 0;
        // value is a signed int, so a word whose first byte is 0x80 or higher decodes as negative;
        // for example, FF FF FF F6 is -10, which gives -1.0 after dividing by 10.
        int value;

        ProgramData programData = new ProgramData();

        Parameter programDataParameter = GetParameter((int)ParameterIdentifiers.LiveValueIdentifier);

        if (programDataParameter.size != nProgramDataValues * 4)
            return programData;

        // ram-cycle-time
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        // Most fields are in tenths; for example, bytes 00 00 03 E8 = 1000 give 100.0.
        programData.ProgramTime = value / 10.0;

        // Temperature setpoint
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.TemperatureSetpoint = value / 10.0;


        // Temperature actual value NTC
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.TemperatureActualValueNtc = value / 10.0;

        // Temperature actual value EFAST
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.TemperatureActualValueEfast = value / 10.0;

        // EFAST voltage
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        // EFAST voltage is in thousandths, unlike the fields around it, so 1000 gives 1.0.
        programData.EfastVoltage = value / 1000.0;

        // Water heat power setpoint
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.WaterHeatPowerSetpoint = value / 10.0;

        // Water heat power actual value
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.WaterHeatPowerActualValue = value / 10.0;

        // Flow setpoint
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.FlowSetpoint = value / 10.0;

        // Flow actual value
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        // The actual flow value is in hundredths, while FlowSetpoint above is in tenths.
        programData.FlowActualValue = value / 100.0;

        // Valve setpoint
        value = 0;
        value |= programDataParameter.value[i++] << 24;
        value |= programDataParameter.value[i++] << 16;
        value |= programDataParameter.value[i++] << 8;
        value |= programDataParameter.value[i++];
        programData.ValveSetpoint = value / 10.0;

        // i is 40 here, so every byte of the block has been used.
        return programData;
    }
}

/*
 * Converts Touch03 recipes to and from a byte layout in which every multi-byte number is
 * big-endian and two bytes wide. The layout is: recipe number (1 byte), data point count (2), name
 * length (1), name characters, a 12-character timestamp, volume, vessel type and beverage type (2
 * each), then eight bytes per data point. Encoding is static, while decoding keeps its buffer and
 * read cursor in fields, so calls on one instance share that cursor. The recipe type travels
 * inside the name and is attached or split off through RecipeNameAndTypeService.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services.Touch03;

namespace Tone.Machine.New;

public class Touch03RecipeConverter
{
    /// <summary>
    /// Buffer and cursor for ConvertToRecipe; each Get method reads at mIndex and advances it past
    /// the bytes it consumed.
    /// </summary>
    private byte[] mData;
    private int mIndex;

    /// <summary>
    /// The Get calls must stay in this order because each starts where the previous one stopped. A
    /// buffer shorter than the layout requires throws IndexOutOfRangeException.
    /// </summary>
    public Touch03Recipe ConvertToRecipe(byte[] raw)
    {
        mData = raw;
        mIndex = 0;

        int number = GetNumber();
        // This is the number of data points, not a byte count; it sizes the data point array and
        // is also passed to the recipe.
        int length = GetLength();
        string name = GetName();
        // Splits the type-bearing name into the plain name and its RecipeTypes value.
        string nameWithOutType = RecipeNameAndTypeService.GetName(name);
        RecipeTypes recipeType = RecipeNameAndTypeService.GetType(name);
        string timestamp = GetTimeStamp();
        int volume = GetVolume();
        VesselTypes vesselType = GetVesselType();
        BeverageTypes beverageType = GetBeverageType();
        Touch03DataPoint[] dataPoints = GetDataPoints(length);

        return new Touch03Recipe(
            nameWithOutType,
            number,
            volume,
            recipeType,
            length,
            vesselType,
            beverageType,
            timestamp,
            dataPoints);
    }

    public static byte[] ConvertToRaw(Touch03Recipe recipe)
    {
        int i = 0;
        string recipeName = RecipeNameAndTypeService
            .AttachTypeToName(
                recipe.Name,
                recipe.RecipeType);

        // Example: a 10-character attached name and 3 data points give 1+2+1+10+12+2+2+2+24 = 56
        // bytes.
        int length =
            1 +   // recipe number
            2 +   // number of data points
            1 +   // number of characters in the name
            recipeName.Length + // name of the recipe
            12 + // timestamp
            2 + // volume
            2 + // vessel type
            2 + // beverage type
            recipe.DataPoints.Length * 4 * 2; // each data point consists of four data values and is two bytes long
        byte[] raw = new byte[length];

        raw[i++] = (byte)recipe.Number;     // the number of the recipe (in the machine)

        raw[i++] = (byte)((recipe.DataPoints.Length >> 8) & 0xff);    // highbyte of the number of datapoints
        // Byte.MinValue is 0, so this shift leaves the value unchanged and the mask keeps the low
        // byte.
        raw[i++] = (byte)((recipe.DataPoints.Length >> Byte.MinValue) & 0xff); // lowbyte of the number of datapoints

        // The count is a single byte, so it can describe names of at most 255 characters.
        raw[i++] = (byte)recipeName.Length;     // number of characters of the recipe name

        for (int j = 0; j < recipeName.Length; j++)
        {
            // Only the low 8 bits of each char are kept, which matches the decoder widening each
            // byte back to a char.
            raw[i++] = (byte)recipeName[j];     // attach each character of the recipe name
        }

        for (int j = 0; j < 12; j++)
        {
            // TimeStamp needs at least 12 characters; any beyond the twelfth are not written.
            raw[i++] = (byte)recipe.TimeStamp[j]; // attach each character of the recipe timestamp
        }

        raw[i++] = (byte)((recipe.VolumeInMl >> 8) & 0xff); // highbyte of volume
        raw[i++] = (byte)((recipe.VolumeInMl >> Byte.MinValue) & 0xff); // lowbyte of volume

        // Unknown vessel types are written as 0, which decodes as none.
        int convertedVesselType = recipe.VesselType switch
        {
            VesselTypes.none => 0,
            VesselTypes.flat => 1,
            VesselTypes.v => 2,
            _ => 0
        };
        raw[i++] = (byte)((convertedVesselType >> 8) & 0xff);   // highbyte of vessel type
        raw[i++] = (byte)((convertedVesselType >> Byte.MinValue) & 0xff);  // lowbyte of vessel type

        // Unknown beverage types are written as 0, and the decoder reads 0 as coffee.
        int convertedBeverageType = recipe.BeverageType switch
        {
            BeverageTypes.coffee => 1,
            BeverageTypes.tea => 2,
            _ => 0
        };
        raw[i++] = (byte)((convertedBeverageType >> 8) & 0xff);   // highbyte of beverage type
        raw[i++] = (byte)((convertedBeverageType >> Byte.MinValue) & 0xff);  // lowbyte of beverage type

        for (int j = 0; j < recipe.DataPoints.Length; j++)
        {
            // Time is rounded with Math.Round's default round-half-to-even rule: 12.6 becomes 13
            // (bytes 0x00, 0x0D), while 12.5 becomes 12.
            raw[i++] = (byte)((int)Math.Round(recipe.DataPoints[j].TimeIn100ms) >> 8 & 0xff);    // highbyte of time
            raw[i++] = (byte)((int)Math.Round(recipe.DataPoints[j].TimeIn100ms) >> Byte.MinValue & 0xff); // lowbyte of time

            raw[i++] = (byte)((recipe.DataPoints[j].FlowIn100msPerS >> 8) & 0xff); // highbyte of flow
            raw[i++] = (byte)((recipe.DataPoints[j].FlowIn100msPerS >> Byte.MinValue) & 0xff); // lowbyte of flow

            raw[i++] = (byte)((recipe.DataPoints[j].TemperatureInK >> 8) & 0xff); // highbyte of temperature
            raw[i++] = (byte)((recipe.DataPoints[j].TemperatureInK >> Byte.MinValue) & 0xff); // lowbyte of temperature

            // Phase names are matched exactly and case-sensitively; anything else is written as 0,
            // which is read back as "none".
            int convertedPhase = recipe.DataPoints[j].Phase switch
            {
                "bloom" => 1,
                "turbulence" => 2,
                "extraction" => 3,
                "none" => 0,
                _ => 0
            };

            raw[i++] = (byte)((convertedPhase >> 8) & 0xff);   // highbyte of phase
            raw[i++] = (byte)((convertedPhase >> Byte.MinValue) & 0xff); // lowbyte of phase
        }

        return raw;
    }

    private int GetNumber()
    {
        return mData[mIndex++];
    }

    private int GetLength()
    {
        // C# evaluates operands left to right, so the first byte read is the high byte; for
        // example, 0x01, 0x2C gives 300.
        return (mData[mIndex++] << 8 | mData[mIndex++]) & 0xffff;
    }

    private string GetName()
    {
        int length = mData[mIndex++];
        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            chars[i] = (char)mData[mIndex++];
        }
        return new string(chars);
    }

    private string GetTimeStamp()
    {
        char[] timestamp = new char[12];
        for (int i = 0; i < 12; i++)
        {
            timestamp[i] = (char)mData[mIndex++];
        }
        return new string(timestamp);
    }

    private int GetVolume()
    {
        return (mData[mIndex++] << 8 | mData[mIndex++]) & 0xffff;
    }

    private VesselTypes GetVesselType()
    {
        // Codes other than 0, 1 and 2 fall back to none.
        int type = (mData[mIndex++] << 8 | mData[mIndex++]) & 0xffff;

        return type switch
        {
            0 => VesselTypes.none,
            1 => VesselTypes.flat,
            2 => VesselTypes.v,
            _ => VesselTypes.none,
        };
    }

    private BeverageTypes GetBeverageType()
    {
        int type = (mData[mIndex++] << 8 | mData[mIndex++]) & 0xffff;

        // Unknown codes, including 0, become coffee.
        return type switch
        {
            1 => BeverageTypes.coffee,
            2 => BeverageTypes.tea,
            _ => BeverageTypes.coffee,
        };
    }

    private Touch03DataPoint[] GetDataPoints(int length)
    {
        Touch03DataPoint[] dataPoints = new Touch03DataPoint[length];

        for (int i = 0; i < dataPoints.Length; i++)
        {
            int time, flow, temperature;

            // Each data point is four big-endian words read in order: time, flow, temperature,
            // then phase.
            time = mData[mIndex++] << 8 | mData[mIndex++];
            flow = mData[mIndex++] << 8 | mData[mIndex++];
            temperature = mData[mIndex++] << 8 | mData[mIndex++];
            string phase = GetPhase();

            dataPoints[i] = new Touch03DataPoint(time, flow, temperature, phase);
        }

        return dataPoints;
    }

    private string GetPhase()
    {
        int phase = mData[mIndex++] << 8 | mData[mIndex++];
        return phase switch
        {
            0 => "none",
            1 => "bloom",
            2 => "turbulence",
            3 => "extraction",
            _ => "none"
        };
    }
}

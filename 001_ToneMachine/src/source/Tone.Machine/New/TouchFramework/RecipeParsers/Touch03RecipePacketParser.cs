using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services.Touch03;

namespace Tone.Machine.New
{
    /// <summary>
    /// A class implementing the IRecipePacketParser interface.
    /// Used to create an Touch03Recipe object from a device packet.
    /// </summary>
    public class Touch03RecipePacketParser : IRecipePacketParser
    {
        /// <summary>
        /// The start index when reading from a received data packet.
        /// </summary>
        private readonly int startIndex = 2;

        /// <summary>
        /// The received packet.
        /// </summary>
        private byte[] mPacket;

        /// <summary>
        /// The current index in the packet.
        /// </summary>
        private int mIndex;

        /// <summary>
        /// Creates a new Touch03Recipe object based on the given 
        /// byte array. Custom encoding is used to convert byte array 
        /// to a recipe object.
        /// </summary>
        /// <param name="packet">
        /// The byte array to parse.
        /// </param>
        /// <returns>
        /// The Touch03Recipe object.
        /// </returns>
        public ToneRecipe CreateRecipe(byte[] packet)
        {
            // Parsing state lives in fields, so one instance must not parse two packets at once.
            // Each call restarts at startIndex.
            mPacket = packet;
            // Bytes 0 and 1 are skipped. The recipe number is at offset 2.
            mIndex = startIndex;

            // Each getter advances mIndex, so these calls must stay in packet order.
            int number = GetNumber();
            // This count is the number of data points, each taking 8 bytes later in the packet.
            int length = GetLength();
            // One string carries both name and type. RecipeNameAndTypeService splits it.
            var nameAndType = GetName();
            var name = RecipeNameAndTypeService.GetName(nameAndType);
            var type = RecipeNameAndTypeService.GetType(nameAndType);
            // Always 12 chars. It is not parsed as a date here.
            var timeStamp = GetTimeStamp();
            int volumeInMl = GetVolume();
            var vesselType = GetVesselType();
            var beverageType = GetBeverageType();
            var dataPoints = GetDataPoints(length);

            return new Touch03Recipe(name, number, volumeInMl, type, length, vesselType, beverageType, timeStamp, dataPoints);
        }

        /// <summary>
        /// Returns the numeric representation of the recipe.
        /// </summary>
        /// <returns>
        /// The number of recipe.
        /// </returns>
        private int GetNumber()
        {
            int number = mPacket[mIndex++];

            return number;
        }

        /// <summary>
        /// Returns the length of the recipe.
        /// </summary>
        /// <returns>
        /// The length of recipe.
        /// </returns>
        private int GetLength()
        {
            int firstByte, secondByte, length;

            firstByte = mPacket[mIndex++];
            secondByte = mPacket[mIndex++];

            // Big-endian 16-bit: bytes 01 2C give 300.
            length = firstByte << 8 | secondByte;

            length &= 0xffff;

            return length;
        }

        /// <summary>
        /// Returns the name of the recipe.
        /// </summary>
        /// <returns>
        /// The name of recipe.
        /// </returns>
        private string GetName()
        {
            int i, length;

            // One length byte, so names are 0 to 255 chars. Zero gives an empty name.
            length = mPacket[mIndex++];

            char[] chars = new char[length];

            for (i = 0; i < length; i++)
            {
                // Each byte widens directly to a char in the range U+0000 to U+00FF.
                chars[i] = (char)mPacket[mIndex++];
            }

            string name = new string(chars);

            return name;
        }

        /// <summary>
        /// Returns the time stamp for the last time the recipe was written.
        /// </summary>
        /// <returns>
        /// The string containing the time stamp.
        /// </returns>
        private string GetTimeStamp()
        {
            int timeStampLength = 12;

            char[] chars = new char[timeStampLength];

            for (int i = 0; i < timeStampLength; i++)
            {
                chars[i] = (char)mPacket[mIndex++];
            }

            string timeStamp = new string(chars);

            return timeStamp;
        }

        /// <summary>
        /// Returns the volume in mililiters of the recipe.
        /// </summary>
        /// <returns>
        /// The volume of the recipe.
        /// </returns>
        private int GetVolume()
        {
            int firstByte, secondByte, volume;

            firstByte = mPacket[mIndex++];
            secondByte = mPacket[mIndex++];

            volume = firstByte << 8 | secondByte;

            volume &= 0xffff;

            return volume;
        }

        /// <summary>
        /// Returns the vessel type.
        /// </summary>
        /// <returns>
        /// The type of vessel.
        /// </returns>
        private VesselTypes GetVesselType()
        {
            int firstByte, secondByte, vesselType;

            firstByte = mPacket[mIndex++];
            secondByte = mPacket[mIndex++];

            vesselType = firstByte << 8 | secondByte;

            vesselType &= 0xffff;

            return (VesselTypes)vesselType;
        }

        /// <summary>
        /// Returns the beverage type.
        /// </summary>
        /// <returns>
        /// The type of beverage.
        /// </returns>
        private BeverageTypes GetBeverageType()
        {
            // Same 16-bit big-endian layout as the vessel type, cast to BeverageTypes.
            int firstByte, secondByte, vesselType;

            firstByte = mPacket[mIndex++];
            secondByte = mPacket[mIndex++];

            vesselType = firstByte << 8 | secondByte;

            vesselType &= 0xffff;

            return (BeverageTypes)vesselType;
        }

        /// <summary>
        /// Returns the ordered list of Touch03DataPoint items
        /// containing data from data points.
        /// </summary>
        /// <param name="length">
        /// Length of recipe.
        /// </param>
        /// <returns>
        /// The array of Touch03DataPoints.
        /// </returns>
        private Touch03DataPoint[] GetDataPoints(int length)
        {
            // The array is sized from the packet. A packet shorter than the count implies throws
            // IndexOutOfRangeException.
            Touch03DataPoint[] dataPoints = new Touch03DataPoint[length];
            int firstByte, secondByte;

            for (int i = 0; i < dataPoints.Length; i++)
            {
                firstByte = mPacket[mIndex++];
                secondByte = mPacket[mIndex++];

                // Time, flow and temperature stay raw 16-bit values. Unlike Touch04, no scaling is
                // applied here.
                int timeInMs = firstByte << 8 | secondByte;

                firstByte = mPacket[mIndex++];
                secondByte = mPacket[mIndex++];

                int flow = firstByte << 8 | secondByte;

                firstByte = mPacket[mIndex++];
                secondByte = mPacket[mIndex++];

                int temperature = firstByte << 8 | secondByte;

                var phase = GetPhase();

                dataPoints[i] = new Touch03DataPoint(timeInMs, flow, temperature, phase);
            }

            return dataPoints;
        }

        /// <summary>
        /// Gets the current brewing phase.
        /// </summary>
        /// <returns>
        /// The phase.
        /// </returns>
        private string GetPhase()
        {
            int firstByte = mPacket[mIndex++];
            int secondByte = mPacket[mIndex++];

            int phase = firstByte << 8 | secondByte;

            // Unknown codes map to "none", the same as code 0.
            switch (phase)
            {
                case 0:
                    return "none";

                case 1:
                    return "bloom";

                case 2:
                    return "turbulence";

                case 3:
                    return "extraction";

                default:
                    return "none";
            }
        }
    }
}

using System;
using Tone.Recipe.Models;
using Tone.Recipe.Models.TouchE;

namespace Tone.Machine.New
{
    /// <summary>
    /// A class implementing the IRecipePacketParser interface.
    /// Used to create an TouchERecipe object from a device packet.
    /// </summary>
    public class TouchERecipePacketParser : IRecipePacketParser
    {
        /// <summary>
        /// Start index when reading a packet.
        /// </summary>
        private readonly int startIndex = 2;

        /// <summary>
        /// Creates a new TouchERecipe object based on the given 
        /// byte array. Custom encoding is used to convert byte array 
        /// to a recipe object
        /// </summary>
        /// <param name="packet">
        /// The byte array to parse.
        /// </param>
        /// <returns>
        /// The TouchERecipe object.
        /// </returns>
        public Tone.Recipe.Models.ToneRecipe CreateRecipe(byte[] packet)
        {
            int index = startIndex;

            int number = packet[index++];

            // No data point count precedes the name in this format.
            int nameLength = packet[index++];

            char[] nameChars = new char[nameLength];

            for (int i = 0; i < nameLength; i++)
            {
                nameChars[i] = (char)packet[index++];
            }

            var name = new string(nameChars);

            // Type and volume are big-endian, but the doubles below are read in host byte order.
            var recipeType = (RecipeTypes)((packet[index++] << 8 | packet[index++]) & 0xffff);

            int volumeInMl = packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++];

            // Each read takes 8 bytes and throws if fewer than 8 remain. Values are read purely by
            // position.
            double preinfusionFlow = BitConverter.ToDouble(packet, index);
            index += 8;

            double preinfusionPressure = BitConverter.ToDouble(packet, index);
            index += 8;
         
            double preinfusionTemperature = BitConverter.ToDouble(packet, index);
            index += 8;
           
            double turbulencePressure = BitConverter.ToDouble(packet, index);
            index += 8;

            double turbulencePhaseTime = BitConverter.ToDouble(packet, index);
            index += 8;

            double turbulenceTransitionTime = BitConverter.ToDouble(packet, index);
            index += 8;

            double turbulenceTemperature = BitConverter.ToDouble(packet, index);
            index += 8;

            double developmentPressure = BitConverter.ToDouble(packet, index);
            index += 8;

            double developmentFlow = BitConverter.ToDouble(packet, index);
            index += 8;

            double developmentTransitionTime = BitConverter.ToDouble(packet, index);
            index += 8;

            // The index is not advanced after the last value, because nothing follows it.
            double developmentTemperature = BitConverter.ToDouble(packet, index);

            return new TouchERecipe(name, number, volumeInMl, recipeType, preinfusionFlow, preinfusionPressure, preinfusionTemperature, turbulencePressure, 
                turbulencePhaseTime, turbulenceTransitionTime, turbulenceTemperature, developmentPressure, developmentFlow, developmentTransitionTime, developmentTemperature);
        }
    }
}

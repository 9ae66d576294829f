/*
 * Rebuilds a Touch04 recipe from a device packet by walking one index forward through the layout
 * the Touch04 packet creator writes, starting after its two fixed bytes. Multi-byte integers are
 * assembled big-endian. Scaled fields are divided by 10 or 100 to undo the creator's
 * multiplication. The packet is assumed long enough; a short one ends in an
 * IndexOutOfRangeException from the array reads.
 */
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch04;

namespace Tone.Machine.New
{
    /// <summary>
    /// A class implementing the IRecipePacketParser interface.
    /// Used to create an Touch04Recipe object from a device packet.
    /// </summary>
    public class Touch04RecipePacketParser : IRecipePacketParser
    {
        /// <summary>
        /// Start index when reading a packet.
        /// </summary>
        private readonly int startIndex = 2;

        /// <summary>
        /// Creates a new Touch04Recipe object based on the given 
        /// byte array. Custom encoding is used to convert byte array 
        /// to a recipe object
        /// </summary>
        /// <param name="packet">
        /// The byte array to parse.
        /// </param>
        /// <returns>
        /// The Touch04Recipe object.
        /// </returns>
        public ToneRecipe CreateRecipe(byte[] packet)
        {
            int index = startIndex;

            int number = packet[index++];

            // C# evaluates operands left to right, so the first index++ reads the high byte: bytes
            // 00 03 give 3 steps.
            int numberOfSteps = (packet[index++] << 8 | packet[index++]) & 0xffff;

            int nameLength = packet[index++];

            char[] nameChars = new char[nameLength];

            for (int i = 0; i < nameLength; i++)
            {
                nameChars[i] = (char)packet[index++];
            }

            string name = new string(nameChars);

            RecipeTypes recipeType = (RecipeTypes)((packet[index++] << 8 | packet[index++]) & 0xffff);

            int volumeInMl = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

            float dilutionVolumeInMl = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]) / 10f;

            // Dividing by 100 returns kelvin: 00 00 88 EA is 35050, which gives 350.5.
            float dilutionTemperatureInK = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]) / 100f;

            var dilutionMode = (DilutionModes)packet[index++];

            float bypassVolumeInMl = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]) / 10f;

            float bypassTemperatureInK = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]) / 100f;

            var bypassMode = (DilutionModes)packet[index++];

            // Only the four-byte values can come back negative, since a top byte of 0x80 or more
            // lands in the int sign bit.
            int baseDripTimeInS = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

            int additionalDripTimeInS = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

            float groundCoffee = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]) / 100f;

            int brewBasketNumber = (packet[index++] << 8 | packet[index++]) & 0xffff;

            // The vessel type is a single byte, matching the creator, while the brew basket number
            // before it takes two.
            var vesselType = (VesselTypes)packet[index++];

            // Setup packet.
            Touch04Recipe recipe = new Touch04Recipe(name, number, volumeInMl, recipeType, numberOfSteps, dilutionVolumeInMl, dilutionTemperatureInK, dilutionMode, 
                bypassVolumeInMl, bypassTemperatureInK, bypassMode, baseDripTimeInS, additionalDripTimeInS, groundCoffee, brewBasketNumber, vesselType);

            // The loop length comes from the DataPoints array the constructor created, not from
            // numberOfSteps read above, and each pass consumes 14 bytes.
            for (int i = 0; i < recipe.DataPoints.Length; i++)
            {
                // Data points.
                int timeInMs = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

                int flowInMl = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

                int temperatureInK = (packet[index++] << 24 | packet[index++] << 16 | packet[index++] << 8 | packet[index++]);

                var phase = (RecipePhases)((packet[index++] << 8 | packet[index++]) & 0xffff);
                // The divisors 10, 10 and 100 mirror the creator's scaling for time, flow and
                // temperature.
                recipe.DataPoints[i] = new Touch04DataPoint(timeInMs / 10f, (flowInMl / 10f), (temperatureInK / 100f), phase);
            }

            return recipe;
        }
    }
}

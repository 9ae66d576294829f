/*
 * Serialises a Touch04 recipe into a write request packet. The packet holds two fixed bytes, the
 * recipe number, a two-byte step count, the length-prefixed name, the fixed-width settings and
 * then one 14-byte block per data point. Integers are written big-endian, highest byte first. Each
 * float is scaled to an integer (times 10 or times 100) and truncated, so a reader must divide by
 * the same factor. The size is computed up front and every write advances one shared index, so the
 * writes must exactly fill the 45 fixed bytes plus the name and data point bytes.
 */
using Tone.Recipe.Models.Touch04;

namespace Tone.Machine.New
{
    /// <summary>
    /// A class extending the ToneRecipePacketCreator.
    /// Used to create write request packets for Touch04. 
    /// </summary>
    public class Touch04RecipePacketCreator : ToneRecipePacketCreator
    {
        /// <summary>
        /// The base packet size not taking recipe name 
        /// and data point counts into account.
        /// </summary>
        private readonly int packetBaseSize = 45;

        /// <summary>
        /// The size of one data point.
        /// </summary>
        private readonly int dataPointSize = 14;

        /// <summary>
        /// Creates a new Touch04 write request packet for the 
        /// given Touch04Recipe.
        /// </summary>
        /// <param name="toneRecipe">
        /// The Touch04Recipe that should be contained within the packet.
        /// </param>
        /// <returns>
        /// The write request packet for the recipe.
        /// </returns>
        public override byte[] CreateWriteRequestPacket(Tone.Recipe.Models.ToneRecipe toneRecipe)
        {
            // The cast throws InvalidCastException if any other ToneRecipe subtype is passed in.
            var touch04Recipe = (Touch04Recipe)toneRecipe;
            int index = 0;

            // Example: a 4-character name with 3 data points gives 45 + 4 + 3 * 14 = 91 bytes. The
            // 45 counts the fixed fields written below: 6 header bytes, 2 type, 4 volume, 9 each
            // for the dilution and bypass groups, 8 for the two drip times, 4 coffee, 2 basket and
            // 1 vessel, so adding a field means raising it.
            int packetSize = packetBaseSize + touch04Recipe.Name.Length + (touch04Recipe.DataPoints.Length * dataPointSize);

            byte[] packet = new byte[packetSize];

            packet[index++] = 1; // Fixed value.
            packet[index++] = 1; // Fixed value.
            packet[index++] = (byte)touch04Recipe.Number;
            // The step count goes out as two big-endian bytes, in the position the Touch04 parser
            // reads it from.
            packet[index++] = (byte)(touch04Recipe.DataPoints.Length >> 8 & 0xff);
            packet[index++] = (byte)(touch04Recipe.DataPoints.Length & 0xff);
            packet[index++] = (byte)touch04Recipe.Name.Length;

            for (int i = 0; i < touch04Recipe.Name.Length; i++)
            {
                // Each character is cast to a byte, keeping only its low 8 bits, so the name takes
                // one byte per character.
                packet[index++] = (byte)touch04Recipe.Name[i];
            }

            int type = (int)touch04Recipe.RecipeType;
            packet[index++] = (byte)(type >> 8 & 0xff);
            packet[index++] = (byte)(type & 0xff);

            packet[index++] = (byte)(touch04Recipe.VolumeInMl >> 24 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.VolumeInMl >> 16 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.VolumeInMl >> 8 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.VolumeInMl & 0xFF);

            // Sent in tenths of a millilitre: 12.5 ml becomes 125, written as 00 00 00 7D. The
            // (int) cast truncates toward zero, so any finer fraction is dropped.
            int dilutionVolumeTemp = (int)(touch04Recipe.DilutionVolumeInMl * 10f);
            packet[index++] = (byte)(dilutionVolumeTemp >> 24 & 0xFF);
            packet[index++] = (byte)(dilutionVolumeTemp >> 16 & 0xFF);
            packet[index++] = (byte)(dilutionVolumeTemp >> 8 & 0xFF);
            packet[index++] = (byte)(dilutionVolumeTemp & 0xFF);

            // Sent in hundredths of a kelvin: 350.5 K becomes 35050, written as 00 00 88 EA.
            int dilutionTemp = (int)(touch04Recipe.DilutionTemperatureInK * 100f);
            packet[index++] = (byte)(dilutionTemp >> 24 & 0xFF);
            packet[index++] = (byte)(dilutionTemp >> 16 & 0xFF);
            packet[index++] = (byte)(dilutionTemp >> 8 & 0xFF);
            packet[index++] = (byte)(dilutionTemp & 0xFF);

            packet[index++] = (byte)touch04Recipe.DilutionMode;

            int bypassVolumeTemp = (int)(touch04Recipe.BypassVolumeInMl * 10f);
            packet[index++] = (byte)(bypassVolumeTemp >> 24 & 0xFF);
            packet[index++] = (byte)(bypassVolumeTemp >> 16 & 0xFF);
            packet[index++] = (byte)(bypassVolumeTemp >> 8 & 0xFF);
            packet[index++] = (byte)(bypassVolumeTemp & 0xFF);

            int bypassTemp = (int)(touch04Recipe.BypassTemperatureInK * 100f);
            packet[index++] = (byte)(bypassTemp >> 24 & 0xFF);
            packet[index++] = (byte)(bypassTemp >> 16 & 0xFF);
            packet[index++] = (byte)(bypassTemp >> 8 & 0xFF);
            packet[index++] = (byte)(bypassTemp & 0xFF);

            packet[index++] = (byte)touch04Recipe.BypassMode;

            packet[index++] = (byte)(touch04Recipe.BaseDripTimeInS >> 24 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.BaseDripTimeInS >> 16 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.BaseDripTimeInS >> 8 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.BaseDripTimeInS & 0xFF);

            packet[index++] = (byte)(touch04Recipe.AdditionalDripTimeInS >> 24 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.AdditionalDripTimeInS >> 16 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.AdditionalDripTimeInS >> 8 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.AdditionalDripTimeInS & 0xFF);

            // Ground coffee uses the same times-100 scaling as the temperatures.
            int groundCoffeeTemp = (int)(touch04Recipe.GroundCoffee * 100f);
            packet[index++] = (byte)(groundCoffeeTemp >> 24 & 0xFF);
            packet[index++] = (byte)(groundCoffeeTemp >> 16 & 0xFF);
            packet[index++] = (byte)(groundCoffeeTemp >> 8 & 0xFF);
            packet[index++] = (byte)(groundCoffeeTemp & 0xFF);

            packet[index++] = (byte)(touch04Recipe.BrewBasketNumber >> 8 & 0xFF);
            packet[index++] = (byte)(touch04Recipe.BrewBasketNumber & 0xFF);
            packet[index++] = (byte)touch04Recipe.VesselType;

            // Each pass writes exactly dataPointSize bytes: three 4-byte scaled values and a
            // 2-byte phase.
            for (int i = 0; i < touch04Recipe.DataPoints.Length; i++)
            {
                // The time is scaled by 10, the factor the Touch04 parser divides by when it
                // rebuilds the data point.
                var timeInMs = (int)(touch04Recipe.DataPoints[i].TimeInS * 10f);
                packet[index++] = (byte)(timeInMs >> 24 & 0xFF);
                packet[index++] = (byte)(timeInMs >> 16 & 0xFF);
                packet[index++] = (byte)(timeInMs >> 8 & 0xFF);
                packet[index++] = (byte)(timeInMs & 0xFF);

                var flow = (int)(touch04Recipe.DataPoints[i].FlowInMlPerS * 10f);
                packet[index++] = (byte)(flow >> 24 & 0xFF);
                packet[index++] = (byte)(flow >> 16 & 0xFF);
                packet[index++] = (byte)(flow >> 8 & 0xFF);
                packet[index++] = (byte)(flow & 0xFF);

                var temperature = (int)(touch04Recipe.DataPoints[i].TemperatureInK * 100f);
                packet[index++] = (byte)(temperature >> 24 & 0xFF);
                packet[index++] = (byte)(temperature >> 16 & 0xFF);
                packet[index++] = (byte)(temperature >> 8 & 0xFF);
                packet[index++] = (byte)(temperature & 0xFF);

                var dataPointPhase = (int)touch04Recipe.DataPoints[i].Phase;
                packet[index++] = (byte)(dataPointPhase >> 8 & 0xFF);
                packet[index++] = (byte)(dataPointPhase & 0xFF);
            }

            // Because every write above is counted in packetSize, index has reached the end of the
            // array here.
            return packet;
        }
    }
}

/*
 * Serializes a Touch03 recipe into a write packet. The packet holds command 1, write flag 1, the
 * recipe number, a 16-bit point count, and the name with its type attached, preceded by its
 * one-byte length. After that come 12 timestamp bytes, three 16-bit settings and then 8 bytes per
 * data point. Every multi-byte field is big-endian, high byte first.
 */
using System;
using Tone.Recipe.Models;
using Tone.Recipe.Models.Touch03;
using Tone.Recipe.Services.Touch03;

namespace Tone.Machine.New
{
    public class Touch03RecipePacketCreator : ToneRecipePacketCreator
    {
        public override byte[] CreateWriteRequestPacket(ToneRecipe toneRecipe)
        {
            // Throws InvalidCastException if given any other ToneRecipe subtype.
            Touch03Recipe recipe = (Touch03Recipe)toneRecipe;

            int index = 0;
            string recipeNameReceived = RecipeNameAndTypeService.AttachTypeToName(recipe.Name, recipe.RecipeType);

            // Equals exactly the bytes written below: 24 fixed bytes (6 leading bytes, 12
            // timestamp bytes, 6 setting bytes) plus the name plus 8 per point. A 5-character name
            // with 10 points gives 24 + 5 + 80 = 109 bytes.
            int expectedReceivePacketSize = 
                + 12                                // header
                + recipeNameReceived.Length         // name (NOT null terminated)
                + 12                                // settings
                + recipe.DataPoints.Length * 4 * 2; // content

            byte[] packet = new byte[expectedReceivePacketSize];
            packet[index++] = 1;
            packet[index++] = 1;
            packet[index++] = (byte)recipe.Number;

            packet[index++] = (byte)((recipe.DataPoints.Length >> 8) & 0xff);
            packet[index++] = (byte)((recipe.DataPoints.Length) & 0xff);
            // The name length goes in one byte and each name character is cut to its low byte.
            packet[index++] = (byte)recipeNameReceived.Length;

            for (int i = 0; i < recipeNameReceived.Length; i++)
            {
                packet[index++] = (byte)recipeNameReceived[i];
            }

            // Always copies exactly 12 timestamp elements, each cut to a byte; a shorter TimeStamp
            // throws.
            for (int i = 0; i < 12; i++)
            {
                packet[index++] = (byte)recipe.TimeStamp[i];
            }

            packet[index++] = (byte)((recipe.VolumeInMl >> 8) & 0xff);
            packet[index++] = (byte)((recipe.VolumeInMl) & 0xff);

            int vesselType = (int)recipe.VesselType;
            packet[index++] = (byte)((vesselType >> 8) & 0xff);
            packet[index++] = (byte)((vesselType) & 0xff);

            int beverageType = (int)recipe.BeverageType;
            packet[index++] = (byte)((beverageType >> 8) & 0xff);
            packet[index++] = (byte)((beverageType) & 0xff);



            for (int i = 0; i < recipe.DataPoints.Length; i++)
            {
                // Time is rounded to a whole number before splitting; Math.Round's default rounds
                // halves to even, so 12.5 becomes 12.
                packet[index++] = (byte)(((int)Math.Round(recipe.DataPoints[i].TimeIn100ms) >> 8) & 0xff);
                packet[index++] = (byte)((int)Math.Round(recipe.DataPoints[i].TimeIn100ms) & 0xff);

                packet[index++] = (byte)((recipe.DataPoints[i].FlowIn100msPerS >> 8) & 0xff);
                packet[index++] = (byte)(recipe.DataPoints[i].FlowIn100msPerS & 0xff);

                packet[index++] = (byte)((recipe.DataPoints[i].TemperatureInK >> 8) & 0xff);
                packet[index++] = (byte)(recipe.DataPoints[i].TemperatureInK & 0xff);

                int phase;
                // Known phase names map to 1 to 3; "none", any other string and null all send 0.
                switch (recipe.DataPoints[i].Phase)
                {
                    case "bloom":
                        phase = 1;
                        break;
                    case "turbulence":
                        phase = 2;
                        break;
                    case "extraction":
                        phase = 3;
                        break;
                    case "none":
                        phase = 0;
                        break;
                    default:
                        phase = 0;
                        break;
                }

                // Phase takes two bytes, keeping each point at four 16-bit fields.
                packet[index++] = (byte)((phase >> 8) & 0xff);
                packet[index++] = (byte)(phase & 0xff);
            }

            return packet;
        }
    }
}

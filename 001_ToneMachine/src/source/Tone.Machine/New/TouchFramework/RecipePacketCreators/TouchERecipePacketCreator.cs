/*
 * Serialises a TouchE recipe into a write request packet. The packet holds two fixed bytes, the
 * recipe number, the length-prefixed name, a big-endian recipe type and volume, and then the
 * preinfusion, turbulence and development stage values. Unlike the integer fields, the stage
 * values are copied from BitConverter.GetBytes, so they go out in the byte order of the running
 * machine, which is little-endian on common platforms. There is no data point section, so the
 * packet size depends only on the name length.
 */
using System;
using Tone.Recipe.Models.TouchE;

namespace Tone.Machine.New
{
    /// <summary>
    /// A class extending the ToneRecipePacketCreator.
    /// Used to create write request packets for TouchE. 
    /// </summary>
    public class TouchERecipePacketCreator : ToneRecipePacketCreator
    {
        /// <summary>
        /// This is ten header bytes (two fixed bytes, number, name length, two type bytes and four
        /// volume bytes) plus eleven 8-byte values. That total holds when each stage value is a
        /// double, the width the TouchE parser reads.
        /// </summary>
        private readonly int packetBaseSize = 98;

        /// <summary>
        /// Creates a new TouchE write request packet for the 
        /// given TouchERecipe.
        /// </summary>
        /// <param name="toneRecipe">
        /// The TouchERecipe that should be contained within the packet.
        /// </param>
        /// <returns>
        /// The write request packet for the recipe.
        /// </returns>
        public override byte[] CreateWriteRequestPacket(Tone.Recipe.Models.ToneRecipe toneRecipe)
        {
            TouchERecipe touchERecipe = (TouchERecipe)toneRecipe;
            int index = 0;

            // Example: an 8-character name gives 98 + 8 = 106 bytes.
            int packetSize = packetBaseSize + touchERecipe.Name.Length;

            byte[] packet = new byte[packetSize];

            packet[index++] = 1; // Fixed value.
            packet[index++] = 1; // Fixed value.
            packet[index++] = (byte)touchERecipe.Number;

            // Unlike Touch04 there is no step count, so the name length follows the number
            // directly.
            packet[index++] = (byte)touchERecipe.Name.Length;

            for (int i = 0; i < touchERecipe.Name.Length; i++)
            {
                packet[index++] = (byte)touchERecipe.Name[i];
            }

            int type = (int)touchERecipe.RecipeType;
            packet[index++] = (byte)(type >> 8 & 0xff);
            packet[index++] = (byte)(type & 0xff);

            packet[index++] = (byte)(touchERecipe.VolumeInMl >> 24 & 0xFF);
            packet[index++] = (byte)(touchERecipe.VolumeInMl >> 16 & 0xFF);
            packet[index++] = (byte)(touchERecipe.VolumeInMl >> 8 & 0xFF);
            packet[index++] = (byte)(touchERecipe.VolumeInMl & 0xFF);

            // The loop copies however many bytes GetBytes returns, so the packet size only stays
            // right while each of these values is 8 bytes wide.
            byte[] preinfusionValues = BitConverter.GetBytes(touchERecipe.PreinfusionValues.Flow);

            for (int i = 0; i < preinfusionValues.Length; ++i)
            {
                packet[index++] = preinfusionValues[i];
            }

            preinfusionValues = BitConverter.GetBytes(touchERecipe.PreinfusionValues.Pressure);

            for (int i = 0; i < preinfusionValues.Length; ++i)
            {
                packet[index++] = preinfusionValues[i];
            }

            preinfusionValues = BitConverter.GetBytes(touchERecipe.PreinfusionValues.Temperature);

            for (int i = 0; i < preinfusionValues.Length; ++i)
            {
                packet[index++] = preinfusionValues[i];
            }

            byte[] turbulenceValues = BitConverter.GetBytes(touchERecipe.TurbulenceValues.Pressure);

            for (int i = 0; i < turbulenceValues.Length; ++i)
            {
                packet[index++] = turbulenceValues[i];
            }

            turbulenceValues = BitConverter.GetBytes(touchERecipe.TurbulenceValues.TransitionTime);

            for (int i = 0; i < turbulenceValues.Length; ++i)
            {
                packet[index++] = turbulenceValues[i];
            }

            turbulenceValues = BitConverter.GetBytes(touchERecipe.TurbulenceValues.PhaseTime);

            for (int i = 0; i < turbulenceValues.Length; ++i)
            {
                packet[index++] = turbulenceValues[i];
            }

            turbulenceValues = BitConverter.GetBytes(touchERecipe.TurbulenceValues.Temperature);

            for (int i = 0; i < turbulenceValues.Length; ++i)
            {
                packet[index++] = turbulenceValues[i];
            }

            // The write order of the eleven stage values defines the layout, so any reader must
            // take them in this same sequence.
            byte[] developmentValues = BitConverter.GetBytes(touchERecipe.DevelopmentValues.Pressure);

            for (int i = 0; i < developmentValues.Length; ++i)
            {
                packet[index++] = developmentValues[i];
            }

            developmentValues = BitConverter.GetBytes(touchERecipe.DevelopmentValues.Flow);

            for (int i = 0; i < developmentValues.Length; ++i)
            {
                packet[index++] = developmentValues[i];
            }

            developmentValues = BitConverter.GetBytes(touchERecipe.DevelopmentValues.TransitionTime);

            for (int i = 0; i < developmentValues.Length; ++i)
            {
                packet[index++] = developmentValues[i];
            }

            developmentValues = BitConverter.GetBytes(touchERecipe.DevelopmentValues.Temperature);

            for (int i = 0; i < developmentValues.Length; ++i)
            {
                packet[index++] = developmentValues[i];
            }

            return packet;
        }
    }
}

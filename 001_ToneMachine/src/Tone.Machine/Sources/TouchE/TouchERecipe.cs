/*
 * Holds a recipe whose body is fourteen 16-bit settings, and converts it to and from a big-endian
 * byte layout. The byte constructor reads the number, a length-prefixed name, a twelve-character
 * timestamp, the volume and then the fourteen values in declaration order. ToRaw validates the
 * header fields and writes everything back in that same order. There is no count field, so the
 * layout has a fixed length apart from the name.
 */
#pragma warning disable IDE1006 // Naming Styles

namespace Tone.Machine.Legacy
{
    public class TouchERecipe : Recipe
    {
        /// <summary>
        /// Sizes the value block in ToRaw at two bytes per value.
        /// </summary>
        private const int nRecipeValues = 15;

        public int PreinfusionTemperature { get; set; }
        public int PreinfusionFlow { get; set; }
        public int PreinfusionVolume { get; set; }
        public int PreinfusionPressure { get; set; }
        public int PreinfusionToTurbulenceDelay { get; set; }
        public int TurbulenceTemperature { get; set; }
        public int TurbulencePressure { get; set; }
        public int TurbulenceTransitionTime { get; set; }
        public int TurbulenceMaintainTime { get; set; }
        public int TurbulenceToDevelopementDelay { get; set; }
        public int DevelopementTemperature { get; set; }
        public int DevelopementFlow { get; set; }
        public int DevelopementPressure { get; set; }
        public int DevelopementTransitionTime { get; set; }

        /// <summary>
        /// Leaves every setting at 0 and relies on the base constructor for the name, number,
        /// timestamp and volume defaults.
        /// </summary>
        public TouchERecipe()
        {
        }
        public TouchERecipe(byte[] raw)
        {
            int index = 0;
            // Unlike the data-point format, no point count follows the number byte.
            Number = raw[index++];
            // One length byte is followed by one char per byte, as in the data-point recipe.
            int nameLength = (int)raw[index++];
            char[] nameArray = new char[nameLength];
            for (int i = 0; i < nameLength; i++)
                nameArray[i] = (char)raw[index++];
            Name = new string(nameArray);
            char[] timeStamp = new char[12];
            for (int i = 0; i < 12; i++)
                timeStamp[i] = (char)raw[index++];
            TimeStamp = new string(timeStamp);
            // The volume is masked to sixteen bits, the same two bytes the data-point recipe uses.
            Volume = ((raw[index++] << 8) | (raw[index++])) & 0xffff;
            // Values are not masked, but two bytes can only form 0 to 65535, with the first byte
            // high.
            PreinfusionTemperature = (raw[index++] << 8) | (raw[index++]);
            PreinfusionFlow = (raw[index++] << 8) | (raw[index++]);
            PreinfusionVolume = (raw[index++] << 8) | (raw[index++]);
            PreinfusionPressure = (raw[index++] << 8) | (raw[index++]);
            PreinfusionToTurbulenceDelay = (raw[index++] << 8) | (raw[index++]);
            TurbulenceTemperature = (raw[index++] << 8) | (raw[index++]);
            TurbulencePressure = (raw[index++] << 8) | (raw[index++]);
            TurbulenceTransitionTime = (raw[index++] << 8) | (raw[index++]);
            TurbulenceMaintainTime = (raw[index++] << 8) | (raw[index++]);
            TurbulenceToDevelopementDelay = (raw[index++] << 8) | (raw[index++]);
            DevelopementTemperature = (raw[index++] << 8) | (raw[index++]);
            DevelopementFlow = (raw[index++] << 8) | (raw[index++]);
            DevelopementPressure = (raw[index++] << 8) | (raw[index++]);
            DevelopementTransitionTime = (raw[index++] << 8) | (raw[index++]);
        }

        /// <summary>
        /// Returns null when the name length is outside 1 to 255, Number is outside 0 to 4, or the
        /// timestamp is not twelve characters. The settings themselves are not range-checked.
        /// </summary>
        public override byte[] ToRaw()
        {
            if ((Name.Length > maxNameLength) || (Name.Length == 0))
            {
                return null;
            }
            if ((Number > 4) || (Number < 0))
            {
                return null;
            }
            if (TimeStamp.Length != 12)
            {
                return null;
            }

            int index = 0;

            // The buffer is 1 + (1 + name length) + 12 + 2 + 30 bytes, so a name of "abc" gives
            // 49. The writes below fill 47 of them, fourteen values after the volume, so the last
            // two bytes stay 0, and the parser reads only the first 47.
            byte[] retVal = new byte[1 + (1 + Name.Length) + 12 + 2 + (nRecipeValues * 2)];
            retVal[index++] = (byte)Number;

            retVal[index++] = (byte)Name.Length;
            for (int i = 0; i < Name.Length; i++)
            {
                retVal[index++] = (byte)Name[i];
            }

            for (int i = 0; i < 12; i++)
            {
                retVal[index++] = (byte)TimeStamp[i];
            }

            retVal[index++] = (byte)((Volume >> 8) & 0xff);
            retVal[index++] = (byte)((Volume) & 0xff);

            // Each setting keeps only its low sixteen bits, high byte first, so -1 is written as
            // 0xFF 0xFF and read back as 65535.
            retVal[index++] = (byte)((PreinfusionTemperature >> 8) & 0xff);
            retVal[index++] = (byte)((PreinfusionTemperature) & 0xff);

            retVal[index++] = (byte)((PreinfusionFlow >> 8) & 0xff);
            retVal[index++] = (byte)((PreinfusionFlow) & 0xff);

            retVal[index++] = (byte)((PreinfusionVolume >> 8) & 0xff);
            retVal[index++] = (byte)((PreinfusionVolume) & 0xff);

            retVal[index++] = (byte)((PreinfusionPressure >> 8) & 0xff);
            retVal[index++] = (byte)((PreinfusionPressure) & 0xff);

            retVal[index++] = (byte)((PreinfusionToTurbulenceDelay >> 8) & 0xff);
            retVal[index++] = (byte)((PreinfusionToTurbulenceDelay) & 0xff);


            retVal[index++] = (byte)((TurbulenceTemperature >> 8) & 0xff);
            retVal[index++] = (byte)((TurbulenceTemperature) & 0xff);

            retVal[index++] = (byte)((TurbulencePressure >> 8) & 0xff);
            retVal[index++] = (byte)((TurbulencePressure) & 0xff);

            retVal[index++] = (byte)((TurbulenceTransitionTime >> 8) & 0xff);
            retVal[index++] = (byte)((TurbulenceTransitionTime) & 0xff);

            retVal[index++] = (byte)((TurbulenceMaintainTime >> 8) & 0xff);
            retVal[index++] = (byte)((TurbulenceMaintainTime) & 0xff);

            retVal[index++] = (byte)((TurbulenceToDevelopementDelay >> 8) & 0xff);
            retVal[index++] = (byte)((TurbulenceToDevelopementDelay) & 0xff);


            retVal[index++] = (byte)((DevelopementTemperature >> 8) & 0xff);
            retVal[index++] = (byte)((DevelopementTemperature) & 0xff);

            retVal[index++] = (byte)((DevelopementFlow >> 8) & 0xff);
            retVal[index++] = (byte)((DevelopementFlow) & 0xff);

            retVal[index++] = (byte)((DevelopementPressure >> 8) & 0xff);
            retVal[index++] = (byte)((DevelopementPressure) & 0xff);

            retVal[index++] = (byte)((DevelopementTransitionTime >> 8) & 0xff);
            retVal[index++] = (byte)((DevelopementTransitionTime) & 0xff);

            return retVal;
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles

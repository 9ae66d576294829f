/*
 * Holds a recipe made of header fields and data points, and converts it to and from a big-endian
 * byte layout. The byte constructor reads the number, a two-byte point count, a length-prefixed
 * name, a twelve-character timestamp, the volume, the vessel and beverage codes, then eight bytes
 * per point. ToRaw validates the fields and writes the same layout. Codes map to lowercase strings
 * on read and back on write, and any unknown value becomes "none", code 0.
 */
namespace Tone.Machine.Legacy
{
    public class Touch03Recipe: Recipe
    {
        public DataPoint[] DataPoints { get; set; }

        public string VesselType { get; set; }

        public string BeverageType { get; set; }

        /// <summary>
        /// Allocates the point array only. VesselType and BeverageType stay null, and ToRaw encodes
        /// null as code 0.
        /// </summary>
        public Touch03Recipe(int length)
        {
            DataPoints = new DataPoint[length];
        }

        public Touch03Recipe(byte[] raw)
        {
            int index = 0;
            Number = raw[index++];
            // C# evaluates operands left to right, so the first byte is the high byte: 0x01 then
            // 0x02 gives 258.
            int nDataPoints = ((raw[index++] << 8) | (raw[index++])) & 0xffff;
            DataPoints = new DataPoint[nDataPoints];

            // The name length is one byte, 0 to 255, and each byte becomes one char, so only
            // single-byte characters round-trip.
            int nameLength = raw[index++];
            char[] nameArray = new char[nameLength];
            for (int i = 0; i < nameLength; i++)
                nameArray[i] = (char)raw[index++];
            Name = new string(nameArray);

            char[] timeStamp = new char[12];
            for (int i = 0; i < 12; i++)
                timeStamp[i] = (char)raw[index++];
            TimeStamp = new string(timeStamp);

            Volume = ((raw[index++] << 8) | (raw[index++])) & 0xffff;

            int temp1 = ((raw[index++] << 8) | (raw[index++])) & 0xffff;
            // Code 0 and any code other than 1 or 2 both read as "none", so an unknown code is not
            // preserved on rewrite.
            switch (temp1)
            {
                case 0:
                    VesselType = "none";
                    break;
                case 1:
                    VesselType = "flat";
                    break;
                case 2:
                    VesselType = "v";
                    break;
                default:
                    VesselType = "none";
                    break;
            }
            int temp2 = ((raw[index++] << 8) | (raw[index++])) & 0xffff;
            switch (temp2)
            {
                case 0:
                    BeverageType = "none";
                    break;
                case 1:
                    BeverageType = "coffee";
                    break;
                case 2:
                    BeverageType = "tea";
                    break;
                default:
                    BeverageType = "none";
                    break;
            }
            // Each point takes eight bytes: time, flow, temperature and phase code, two bytes
            // each, high byte first. A buffer must therefore hold 22 + name length + 8 × count
            // bytes.
            for (int i = 0; i < DataPoints.Length; i++)
            {
                DataPoints[i].time = (raw[index++] << 8) | (raw[index++]);
                DataPoints[i].flow = (raw[index++] << 8) | (raw[index++]);
                DataPoints[i].temperature = (raw[index++] << 8) | (raw[index++]);
                int temp = (raw[index++] << 8) | (raw[index++]);
                switch (temp)
                {
                    case 0: DataPoints[i].phase = "none"; break;
                    case 1: DataPoints[i].phase = "bloom"; break;
                    case 2: DataPoints[i].phase = "turbulence"; break;
                    case 3: DataPoints[i].phase = "extraction"; break;
                    default: DataPoints[i].phase = "none"; break;
                }
            }

        }

        /// <summary>
        /// Returns null instead of bytes when a field is out of range. The limits are a name length
        /// of 1 to 255, a Number of 0 to 4, 1 to 1024 points, and a timestamp of exactly twelve
        /// characters.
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
            if ((DataPoints.Length > maxDataPoints) || (DataPoints.Length == 0))
            {
                return null;
            }
            if (TimeStamp.Length != 12)
            {
                return null;
            }

            int index = 0;

            // The size is 3 header bytes, 1 plus the name, 12 for the timestamp, 2 for the volume,
            // 4 for the two codes and 8 per point. A name of "abc" with 2 points gives
            // 3+4+12+2+4+16 = 41.
            byte[] retVal = new byte[3 + (1 + Name.Length) + 12 + 2 + 4 + DataPoints.Length * 4 * 2];
            retVal[index++] = (byte)Number;
            retVal[index++] = (byte)((DataPoints.Length >> 8) & 0xff);
            retVal[index++] = (byte)((DataPoints.Length) & 0xff);

            retVal[index++] = (byte)Name.Length;
            for (int i = 0; i < Name.Length; i++)
            {
                // Casting a char to byte keeps only its low eight bits, matching the
                // one-byte-per-char read.
                retVal[index++] = (byte)Name[i];
            }

            for (int i = 0; i < 12; i++)
            {
                retVal[index++] = (byte)TimeStamp[i];
            }

            // Only the low sixteen bits are written, so a Volume of 70000 is read back as 4464.
            retVal[index++] = (byte)((Volume >> 8) & 0xff);
            retVal[index++] = (byte)((Volume) & 0xff);
            int temp1;
            // Unknown strings, null included, encode as 0, so they read back as "none".
            switch (VesselType)
            {
                case "flat":
                    temp1 = 1;
                    break;
                case "v":
                    temp1 = 2;
                    break;
                case "none":
                    temp1 = 0;
                    break;
                default:
                    temp1 = 0;
                    break;
            }
            retVal[index++] = (byte)((temp1 >> 8) & 0xff);
            retVal[index++] = (byte)((temp1) & 0xff);
            int temp2;
            switch (BeverageType)
            {
                case "coffee":
                    temp2 = 1;
                    break;
                case "tea":
                    temp2 = 2;
                    break;
                case "none":
                    temp2 = 0;
                    break;
                default:
                    temp2 = 0;
                    break;
            }
            retVal[index++] = (byte)((temp2 >> 8) & 0xff);
            retVal[index++] = (byte)((temp2) & 0xff);
            for (int i = 0; i < DataPoints.Length; i++)
            {

                retVal[index++] = (byte)((DataPoints[i].time >> 8) & 0xff);
                retVal[index++] = (byte)((DataPoints[i].time) & 0xff);

                retVal[index++] = (byte)((DataPoints[i].flow >> 8) & 0xff);
                retVal[index++] = (byte)((DataPoints[i].flow) & 0xff);

                retVal[index++] = (byte)((DataPoints[i].temperature >> 8) & 0xff);
                retVal[index++] = (byte)((DataPoints[i].temperature) & 0xff);

                int temp;
                switch (DataPoints[i].phase)
                {
                    case "bloom":
                        temp = 1;
                        break;
                    case "turbulence":
                        temp = 2;
                        break;
                    case "extraction":
                        temp = 3;
                        break;
                    case "none":
                        temp = 0;
                        break;
                    default:
                        temp = 0;
                        break;
                }
                // The phase uses the same two-byte, high-first code as the header codes.
                retVal[index++] = (byte)((temp >> 8) & 0xff);
                retVal[index++] = (byte)((temp) & 0xff);
            }
            return retVal;
        }
    }
}

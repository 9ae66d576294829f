/*
 * Computes the horizontal position of a freestyle pulse as the sum of the scaled widths of all
 * earlier pulses, plus one gap after each, clamped to the range 0 to 1050. GetPosition checks the
 * index, CaluclatePosition adds up the offsets and LimitPosition clamps the result.
 */
using Tone.UI.MAUI.ViewModels.Bases.Freestyle.Controls;

namespace Tone.UI.MAUI.Services.Freestyle
{
    public class FreestylePulsePositionService
    {
        private static readonly double minPosition = 0;
        private static readonly double maxPosition = 1050;

        public static double GetPosition(FreestylePulseViewModelBase[] pulses, int index)
        {
            // Valid indexes are 0 to Length - 1; an empty array accepts none.
            if(index <= pulses.Length - 1 && index >= 0)
            {
                return CaluclatePosition(pulses, index);
            }
            else
            {
                throw new System.Exception("invalid index passed");
            }
        }

        private static double CaluclatePosition(FreestylePulseViewModelBase[] pulses, int index)
        {
            var position = 0.0;
            // The gap is taken from the pulse at index and is used after every earlier pulse. For
            // example, widths 100 and 200 with a gap of 10 put index 2 at 320, and index 0 always
            // lands at 0.
            var scaledGapBetweenPulses = pulses[index].ScaledInnerPulseGap;
            for (var i = 0; i < index; i++)
            {
                position += pulses[i].TotalScaledWidth + scaledGapBetweenPulses;
            }
            return LimitPosition(position);
        }

        private static double LimitPosition(double position)
        {
            if (position < minPosition)
            {
                return minPosition; 
            }
            else if (position > maxPosition)
            {
                return maxPosition;
            }
            return position;
        }
    }
}

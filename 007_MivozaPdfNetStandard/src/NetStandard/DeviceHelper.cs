/*
 * Numeric helpers: the rounded product of two 0–255 channel values rescaled to 0–255, and linear
 * mapping of a value from one range to another.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class DeviceHelper
    {
        #region Methods

        internal static int MultiplyDiv255(int r, int r2)
        {
            // Rounds r*r2/255 without dividing: 255*255+128 = 65153, then (254+65153)>>8 = 255.
            int t = r * r2 + 128;
            return ((t >> 8) + t) >> 8;
        }

        internal static double MapRange(double value, double min1, double max1, double min2, double max2)
        {
            if (min1 == max1)
                return min2;

            if (min2 == max2)
                return min2;

            double val = min2 + ((value - min1) * (max2 - min2) / (max1 - min1));
            return val;
        }

        #endregion
    }
}

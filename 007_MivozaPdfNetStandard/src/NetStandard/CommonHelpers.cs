namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Numeric helpers of the function evaluators.
    /// </summary>
    internal static class CommonHelpers
    {
        /// <summary>
        /// Maps x linearly from [xMin, xMax] to [yMin, yMax] (PDF 32000-1, 7.10.2); yMin when xMin equals xMax.
        /// </summary>
        internal static double Interpolate(double x, double xMin, double xMax, double yMin, double yMax)
        {
            if (xMax == xMin)
            {
                return yMin;
            }

            return yMin + (x - xMin) * (yMax - yMin) / (xMax - xMin);
        }
    }
}

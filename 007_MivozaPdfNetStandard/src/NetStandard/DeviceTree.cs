using System;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Time zone helper for the PDF and XMP date strings.
    /// </summary>
    internal static class DeviceTree
    {
        /// <summary>
        /// Returns the offset from UTC of the given date: zero for UTC dates, the local time zone's offset
        /// at that date (daylight saving included) otherwise.
        /// </summary>
        internal static TimeSpan GetUtcOffset(DateTime value)
        {
            if (value.Kind == DateTimeKind.Utc)
            {
                return TimeSpan.Zero;
            }
            return TimeZoneInfo.Local.GetUtcOffset(value);
        }
    }
}

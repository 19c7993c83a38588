/*
 * Holds extended font-metric values as plain fields: cap and x heights, lowercase ascent and
 * descent, slant, script offsets and sizes, and underline settings. Signed shorts hold values that
 * may be negative, and scaling stays null until assigned.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ActivityLoader
    {
        internal ushort size = 0;
        internal byte[] scaling;
        internal ushort capHeight = 0;
        internal ushort xHeight = 0;
        internal ushort lowerCaseAscent = 0;
        internal ushort lowerCaseDescent = 0;

        internal short slant = 0;
        internal short superScript = 0;
        internal short subScript = 0;
        internal short superScriptSize = 0;

        internal short subScriptSize = 0;
        internal short underlineOffset = 0;
        internal short underlineWidth = 0;
    }
}

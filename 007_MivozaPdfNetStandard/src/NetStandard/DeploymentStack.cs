/*
 * Parses AFM text into a ToolboxScope in three passes over one reader. Header key/value lines are
 * read until StartCharMetrics. Then per-character lines up to EndCharMetrics give widths keyed by
 * character code, along with min/max code, maximum width and the width of code 32. Last, the rest
 * is skipped up to EndFontMetrics. An empty stream, a wrong first line or any missing section
 * throws a general Exception. The class holds no state; all work is in the static ReadMetrics.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class DeploymentStack
    {
        #region Constructors

        public DeploymentStack()
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The stream is decoded as UTF-8 and read forward only; nothing seeks back, so the three
        /// passes must occur in this order.
        /// </summary>
        internal static ToolboxScope ReadMetrics(Stream propStoreID)
        {
            StreamReader sr = new StreamReader(propStoreID, Encoding.UTF8);

            // Read first line. It must contain StartFontMetrics key string.
            string line = sr.ReadLine();

            if (line == null)
            {
                throw new Exception("The AFM stream is empty.");
            }

            // Only a prefix match is required, so a trailing version number on the first line is
            // accepted.
            if (!line.StartsWith("StartFontMetrics"))
            {
                throw new Exception("The AFM Stream is not valid because it does not starts with StartFontMetrics tag.");
            }

            ToolboxScope fontMetrics = new ToolboxScope();

            bool startCharMetricsFound = false;

            // Ends either on StartCharMetrics or at end of stream; the check after the loop tells
            // these two apart.
            do
            {
                line = sr.ReadLine();

                if (line == null)
                {
                    break;
                }

                // Lines with a bare key and no value yield one part and are ignored, as are keys
                // not listed below.
                string[] lineParts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (lineParts.Length > 1)
                {
                    string lineKey = lineParts[0];
                    switch (lineKey)
                    {
                        case "FontName":
                            fontMetrics.FontName = lineParts[1];
                            break;

                        case "FullName":
                            fontMetrics.FullName = lineParts[1];
                            break;

                        case "FamilyName":
                            fontMetrics.FamilyName = lineParts[1];
                            break;

                        case "Weight":
                            fontMetrics.Weight = lineParts[1];
                            break;

                        case "FontBBox":
                            // FontBBox needs four numbers after the key; fewer tokens throw an
                            // index exception.
                            fontMetrics.FontBBox = new double[] { double.Parse(lineParts[1], CultureInfo.InvariantCulture), double.Parse(lineParts[2], CultureInfo.InvariantCulture), double.Parse(lineParts[3], CultureInfo.InvariantCulture), double.Parse(lineParts[4], CultureInfo.InvariantCulture) };
                            break;

                        case "EncodingScheme":
                            fontMetrics.EncodingScheme = lineParts[1];
                            break;

                        case "CharacterSet":
                            fontMetrics.CharacterSet = lineParts[1];
                            break;

                        case "CapHeight":
                            fontMetrics.CapHeight = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "XHeight":
                            fontMetrics.XHeight = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "Ascender":
                            fontMetrics.Ascender = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "Descender":
                            fontMetrics.Descender = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "StdHW":
                            fontMetrics.StdHW = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "StdVW":
                            fontMetrics.StdVW = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "UnderlinePosition":
                            fontMetrics.UnderlinePosition = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "UnderlineThickness":
                            fontMetrics.UnderlineThickness = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "ItalicAngle":
                            fontMetrics.ItalicAngle = double.Parse(lineParts[1], CultureInfo.InvariantCulture);
                            break;

                        case "IsFixedPitch":
                            // Only the exact lowercase token "true" sets fixed pitch.
                            fontMetrics.IsFixedPitch = lineParts[1] == "true";
                            break;

                        case "StartCharMetrics":
                            startCharMetricsFound = true;
                            break;
                    }
                }
            }
            while (!startCharMetricsFound);

            if (!startCharMetricsFound)
            {
                throw new Exception("The StartCharMetrics section is missing in AFM stream.");
            }

            bool endCharMetricsFound = false;
            double capitalA = 0;
            double maxWidth = 0;
            // Starting at 999 lets the first real code replace it; if no coded character appears,
            // FirstChar stays 999 and LastChar 0.
            int minCharCode = 999;
            int maxCharCode = 0;
            while ((line = sr.ReadLine()) != null)
            {
                if (line.StartsWith("EndCharMetrics"))
                {
                    endCharMetricsFound = true;
                    break;
                }

                // A line such as "C 65 ; WX 722 ; N A ;" splits into C, 65, WX, 722, N, A, giving
                // code 65 with width 722.
                string[] lineParts = line.Split(new char[] { ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);

                int code = 0;
                for (int i = 0; i < lineParts.Length; i++)
                {
                    bool stopped = false;
                    string lineKey = lineParts[i];
                    switch (lineKey)
                    {
                        case "C":
                            // Parsed with the current culture; AFM codes are plain integers, and
                            // -1 marks an unencoded glyph.
                            code = int.Parse(lineParts[i + 1]);
                            break;

                        case "WX":
                            fontMetrics.CharWidths[code] = double.Parse(lineParts[i + 1], CultureInfo.InvariantCulture);
                            // Scanning stops at WX, so tokens after the width, such as the glyph
                            // name and bounding box, are never examined.
                            stopped = true;
                            break;
                    }
                    if (stopped)
                    {
                        break;
                    }
                }

                // Entries with code -1 are still stored in CharWidths but are left out of the
                // space width, code range and maximum width.
                if (code != -1)
                {
                    // The width of code 32 becomes SpaceWidth, the fallback for unlisted codes
                    // when the PDF width table is built.
                    if (code == 32)
                    {
                        capitalA = fontMetrics.CharWidths[code];
                    }
                    if (code < minCharCode)
                    {
                        minCharCode = code;
                    }
                    if (code > maxCharCode)
                    {
                        maxCharCode = code;
                    }
                    if (fontMetrics.CharWidths[code] > maxWidth)
                    {
                        maxWidth = fontMetrics.CharWidths[code];
                    }
                }
                code = -1;
            }
            fontMetrics.SpaceWidth = capitalA;
            fontMetrics.FirstChar = minCharCode;
            fontMetrics.LastChar = maxCharCode;
            fontMetrics.MaxWidth = maxWidth;

            if (!endCharMetricsFound)
            {
                throw new Exception("The EndCharMetrics section is missing in AFM stream.");
            }

            // Normally EndFontMetrics comes last, so we won't parse the rest of stream.
            bool endFontMetricsFound = false;
            while ((line = sr.ReadLine()) != null)
            {
                if (line.StartsWith("EndFontMetrics"))
                {
                    endFontMetricsFound = true;
                    break;
                }
            }

            if (!endFontMetricsFound)
            {
                throw new Exception("The EndFontMetrics section is missing in AFM stream.");
            }

            return fontMetrics;
        }

        #endregion
    }
}

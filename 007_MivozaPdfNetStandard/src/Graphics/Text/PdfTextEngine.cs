using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Text
{
    /// <summary>
    /// Provides static methods and properties to measure and wrap strings.
    /// </summary>
    public class PdfTextEngine
    {
        internal PdfTextEngine()
        {
        }

        /// <summary>
        /// Measures the width and height of a string.
        /// </summary>
        /// <param name="s">The source string.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <returns>The measured width and height of the string.</returns>
        public static PdfSize MeasureString(string s, PdfFont font)
        {
            if (s == null)
                throw new ArgumentNullException("s cannot be null.");

            if (font == null)
                throw new ArgumentNullException("font cannot be null.");

            return new PdfSize { Width = font.GetTextWidth(s), Height = font.LineHeight };
        }

        /// <summary>
        /// Wraps the specified string using the specified font and the width constraint specified.
        /// </summary>
        /// <param name="s">The string to wrap.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width constraint.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>The wrapped text and it's bounding boxes.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width)
        {
            return WrapString(s, font, width, false);
        }

        /// <summary>
        /// Wraps the specified string using the specified font and the width constraint.
        /// </summary>
        /// <param name="s">The string to wrap.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width constraint.</param>
        /// <param name="forceLongWordsWrap">true to force long words wrap; otherwise, false.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>The wrapped text and it's bounding boxes.</returns>
        public static PdfTextLineCollection WrapString(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            if (s == null)
                throw new ArgumentNullException("s cannot be null.");

            if (font == null)
                throw new ArgumentNullException("font cannot be null.");

            if (width <= 0)
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");

            List<PdfTextLine> lines = new List<PdfTextLine>();
            PdfStringLayoutOptions options = new PdfStringLayoutOptions { Width = width, ForceLongWordsWrap = forceLongWordsWrap };
            List<string> stringLines = PackageSite.SplitLines(s, font, options);
            for (int i = 0; i < stringLines.Count; i++)
            {
                string ss = stringLines[i].TrimEnd(new char[] { ' ', '\r', '\n', '\t' });
                PdfTextLine textLine = new PdfTextLine(ss, new PdfVisualRectangle(0, 0, font.GetTextWidth(ss), font.LineHeight));
                lines.Add(textLine);
            }
            return new PdfTextLineCollection(lines);
        }

        /// <summary>
        /// Returns the height of the specified string using the specified font and the width constraint.
        /// </summary>
        /// <param name="s">The string to calculate height.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width constraint.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>Height of the specified string.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width)
        {
            return GetStringHeight(s, font, width, false);
        }

        /// <summary>
        /// Returns the height of the specified string using the specified font, the width constraint and "Force long words wrap" flag.
        /// </summary>
        /// <param name="s">The string to calculate height.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width constraint.</param>
        /// <param name="forceLongWordsWrap">true to force long words wrap; otherwise, false.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>Height of the specified string.</returns>
        public static double GetStringHeight(string s, PdfFont font, double width, bool forceLongWordsWrap)
        {
            PdfTextLineCollection lines = WrapString(s, font, width, forceLongWordsWrap);
            return lines.Count * font.LineHeight;
        }

        /// <summary>
        /// Truncates the specified string to fit inside the specified rectangle area.
        /// </summary>
        /// <param name="s">The string to truncate.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width in which the text is to fit.</param>
        /// <param name="height">The height in which the text is to fit.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>Truncated string.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height)
        {
            return GetStringInBox(s, font, width, height, false);
        }

        /// <summary>
        /// Truncates the specified string to fit inside the specified rectangle area.
        /// </summary>
        /// <param name="s">The string to truncate.</param>
        /// <param name="font">The font that will be applied to the representation of the string.</param>
        /// <param name="width">The width in which the text is to fit.</param>
        /// <param name="height">The height in which the text is to fit.</param>
        /// <param name="forceLongWordsWrap">true to force long words wrap; otherwise, false.</param>
        /// <exception cref="ArgumentNullException">font cannot be null<br />-or-<br />s cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">width cannot be less than or equal to 0.</exception>
        /// <returns>Truncated string.</returns>
        public static string GetStringInBox(string s, PdfFont font, double width, double height, bool forceLongWordsWrap)
        {
            if (s == null)
                throw new ArgumentNullException("s cannot be null.");

            if (font == null)
                throw new ArgumentNullException("font cannot be null.");

            if (width <= 0)
                throw new ArgumentOutOfRangeException("width cannot be less than or equal to 0.");

            PdfStringLayoutOptions options = new PdfStringLayoutOptions { Width = width, ForceLongWordsWrap = forceLongWordsWrap };
            List<string> lines = PackageSite.SplitLines(s, font, options);
            int count = Math.Min((int)(height / font.LineHeight), lines.Count);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                builder.Append(lines[i]);
            }
            return builder.ToString();
        }
    }
}

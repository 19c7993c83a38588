/*
 * Text layout helpers for drawing strings. They classify characters into a script code, choose a
 * stroke/fill code from a pen and brush, and shift a drawing anchor for alignment before rotating
 * it. SplitLines breaks text into lines that fit the layout width. TrimLines then cuts that list
 * to the layout height for the vertical alignment and computes a starting y from the font's ascent
 * and line height.
 */
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class PackageSite
    {
        #region Methods

        /// <summary>
        /// Text must not be null. Returns 0 when no char is above 255, 1 when one is, and 3 after a
        /// char in 0x3400–0x9FFF. It stops at once with 2 for the three ranges tested together
        /// below, or with 4 for 0x3040–0x30FF.
        /// </summary>
        internal static int DetectScript(string text)
        {
            int script = 0;
            int index = 0;
            while (index < text.Length)
            {
                if (text[index] > 255)
                {
                    if (script == 0)
                        script = 1;
                }
                if (text[index] >= 0x1100 &&
                    text[index] <= 0x11FF ||
                    text[index] >= 0x3130 &&
                    text[index] <= 0x318F ||
                    text[index] >= 0xAC00 &&
                    text[index] <= 0xD7A3)
                {
                    script = 2;
                    break;
                }
                // Code 3 does not end the scan, so a later code-2 or code-4 char still wins:
                // 0x4E00 followed by 0x3042 returns 4.
                if (text[index] >= 0x3400 && text[index] <= 0x9FFF)
                    script = 3;

                if (text[index] >= 0x3040)
                {
                    if (text[index] <= 0x30FF)
                    {
                        script = 4;
                        break;
                    }
                }
                index++;
            }

            return script;
        }

        /// <summary>
        /// Both colors are checked first. Pen and brush colored give StrokeFill; only one colored
        /// gives Stroke or Fill; neither colored, or null pen and brush, gives Text.
        /// </summary>
        internal static int GetTextRenderingMode(PdfPen pen, PdfBrush brush)
        {
            int strokeBrushMerge = (int)StrokeBrushMerge.Text;
            if (pen != null && pen.Color != null && brush != null && brush.Color != null)
                strokeBrushMerge = (int)StrokeBrushMerge.StrokeFill;
            else if (pen != null && pen.Color != null)
                strokeBrushMerge = (int)StrokeBrushMerge.Stroke;
            else if (brush != null && brush.Color != null)
                strokeBrushMerge = (int)StrokeBrushMerge.Fill;
            return strokeBrushMerge;
        }

        internal static void AlignPosition(string text, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double rotation)
        {
            AlignPosition(font.GetTextWidth(text), font, horizontalAlign, verticalAlign, ref x, ref y, rotation);
        }

        /// <summary>
        /// _y comes from the font ascent and _x from the width. An alignment value matching no case
        /// leaves its offset at 0. With width 100, Center, Middle and ascent 10, the offsets are _x
        /// = 50 and _y = 5.
        /// </summary>
        internal static void AlignPosition(double boundingsBoxActualWidth, PdfFont font, PdfStringHorizontalAlign horizontalAlign, PdfStringVerticalAlign verticalAlign, ref double x, ref double y, double rotation)
        {
            double _x = 0;
            double _y = 0;

            if (verticalAlign == PdfStringVerticalAlign.Top)
                _y = font.Ascent;
            if (verticalAlign == PdfStringVerticalAlign.Middle)
                _y = font.Ascent / 2;
            if (verticalAlign == PdfStringVerticalAlign.Bottom)
                _y = 0;

            if (horizontalAlign == PdfStringHorizontalAlign.Left)
                _x = 0;

            if (horizontalAlign == PdfStringHorizontalAlign.Center)
                _x = boundingsBoxActualWidth / 2;

            if (horizontalAlign == PdfStringHorizontalAlign.Right)
                _x = boundingsBoxActualWidth;

            OffsetPosition(ref x, ref y, _x, _y, rotation);
        }

        internal static void OffsetPosition(ref double x, ref double y, double tx, double ty, double rotation)
        {
            // The point is shifted left by tx and has ty added to y, so x = 200, y = 300 becomes
            // (150, 305). The anchor, the shifted point and the rotation then go to
            // ActionSet.RotatePoint, which writes the result back into x and y.
            double x1 = x - tx;
            double y1 = y + ty;

            ActionSet.RotatePoint(x, y, x1, y1, rotation, out x, out y);
        }

        internal static List<string> SplitLines(string text, PdfFont font, PdfStringLayoutOptions layout)
        {
            List<string> lines = new List<string>();

            int fittedTextLength = 0;
            StringBuilder textBuilder = new StringBuilder(text);
            // Replace edits the builder in place, so pendingText already has each tab as four
            // spaces.
            StringBuilder modifiedText = textBuilder.Replace("\t", "    ");

            double w;
            string pendingText = textBuilder.ToString();

            while (true)
            {
                w = layout.Width;

                // The extra 0.01 lets text measuring exactly the layout width still count as
                // fitting.
                fittedTextLength = font.GetFittedTextLength(pendingText, w + 0.01f, layout);

                // A zero count ends the loop, and no further lines come from the remaining text.
                if (fittedTextLength == 0)
                    break;

                if (fittedTextLength < 0)
                    fittedTextLength = -fittedTextLength;

                string fittedText = pendingText.Substring(0, fittedTextLength);
                lines.Add(fittedText);

                // The loop ends once the fitted part is all that remains. Otherwise it goes on
                // with the rest: "abcdef" with 4 fitting adds "abcd" and continues on "ef".
                if (fittedTextLength == pendingText.Length)
                    break;

                pendingText = pendingText.Substring(fittedTextLength);
            }

            return lines;
        }

        /// <summary>
        /// y starts as NaN and each branch sets it. A VerticalAlign matching none of the three
        /// branches returns an empty list with y still NaN.
        /// </summary>
        internal static List<string> TrimLines(List<string> lines, PdfStringAppearanceOptions option, PdfStringLayoutOptions layout, out double y)
        {
            y = double.NaN;

            double lineHeight = option.Font.LineHeight;
            // A height of zero or less means no limit, and every line is kept.
            bool unlimitedHeight = layout.Height <= 0;
            List<string> trimmedLines = new List<string>();

            if (layout.VerticalAlign == PdfStringVerticalAlign.Top)
            {
                y = option.Font.Ascent;

                double _height = 0;

                for (int i = 0; i < lines.Count; i++)
                {
                    if (unlimitedHeight)
                    {
                        trimmedLines.Add(lines[i]);
                        continue;
                    }

                    // The first line that would overshoot the height by more than 0.001 ends the
                    // loop. With line height 12, height 30 and no adjustment, lines reach 12 and
                    // 24, the third would reach 36, so two are kept.
                    if (_height + lineHeight - layout.Height > 0.001)
                    {
                        i = lines.Count;
                        continue;
                    }
                    else
                    {
                        trimmedLines.Add(lines[i]);
                        _height += lineHeight;

                        // The spacing adjustment takes effect only after the second line is added,
                        // so it first changes the check for the third line.
                        if (i > 0)
                            lineHeight = option.Font.LineHeight + layout.LineSpacingAdjustment;
                    }
                }
            }

            if (layout.VerticalAlign == PdfStringVerticalAlign.Middle)
            {
                double totalTextHeight = option.Font.Ascent + (lines.Count - 1) * (lineHeight + layout.LineSpacingAdjustment);

                // valign is the top gap. With ascent 10, line height 12, no adjustment, 3 lines
                // and height 60, the total is 34, valign is 13 and y is 23. All three lines fit,
                // since the checks give 23, 35 and 47, each within 60.
                double valign = (layout.Height - totalTextHeight) / 2;
                double _lineHeight = lineHeight;

                for (int i = 0; i < lines.Count; i++)
                {
                    _lineHeight = i == 0 ? option.Font.Ascent : lineHeight;

                    if (unlimitedHeight)
                    {
                        if (double.IsNaN(y))
                            y = valign + option.Font.Ascent;
                        trimmedLines.Add(lines[i]);
                    }
                    else
                    {
                        // When the block is taller than the box, valign starts negative. Lines are
                        // skipped until valign plus line height passes the ascent, while valign
                        // still advances; y is set at the first line counted.
                        if (valign + lineHeight > option.Font.Ascent)
                        {
                            if (double.IsNaN(y))
                                y = valign + option.Font.Ascent;

                            if (valign + _lineHeight > layout.Height)
                            {
                                i = lines.Count;
                                continue;
                            }
                            else
                                trimmedLines.Add(lines[i]);
                        }

                        valign += _lineHeight;

                        if (i > 0)
                            lineHeight = option.Font.LineHeight + layout.LineSpacingAdjustment;
                    }
                }
            }

            // Walks from the last line upward and inserts at the front to keep the order; _height
            // tracks the space left above.
            if (layout.VerticalAlign == PdfStringVerticalAlign.Bottom)
            {
                double _height = layout.Height;

                for (int i = lines.Count - 1; i >= 0; i--)
                {
                    if (unlimitedHeight)
                    {
                        if (i == 0)
                            y = _height;

                        trimmedLines.Insert(0, lines[i]);
                        _height -= lineHeight;
                    }
                    else
                    {
                        // With height 40, ascent 10, line height 12 and 4 lines, the last three
                        // are kept at 40, 28 and 16. The first fails at 4 (4 - 10 is not above 0),
                        // giving y = 16.
                        if (_height - option.Font.Ascent > 0)
                        {
                            trimmedLines.Insert(0, lines[i]);
                            _height -= lineHeight;

                            if (i == 0)
                                y = _height + lineHeight;
                        }
                        else
                        {
                            y = _height + lineHeight;
                            i = -1;
                            continue;
                        }
                        if (i > 0)
                            lineHeight = option.Font.LineHeight + layout.LineSpacingAdjustment;
                    }
                }
            }

            return trimmedLines;
        }

        /// <summary>
        /// Returns 0 for null text.
        /// </summary>
        internal static int CountOccurrences(string text, char character)
        {
            int count = 0;
            if (text != null)
            {
                int index = 0;
                while (index < text.Length)
                {
                    if (text[index] == character)
                        count++;
                    index++;
                }
            }

            return count;
        }

        #endregion
    }
}

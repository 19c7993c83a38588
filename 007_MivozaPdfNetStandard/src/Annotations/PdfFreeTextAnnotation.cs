/*
 * Keeps a free text annotation's dictionary entries and its generated normal appearance in step
 * with each other. Setting the text, colors, border width, font or rectangle writes the matching
 * keys (/Contents, /C, /BS, /DA, /DR) and then rebuilds the appearance stream through
 * CreateNormalAppearance. The text color is not stored separately: it is parsed back out of the
 * /DA string, and BorderColor reads and writes that same value. When an annotation is loaded from
 * an existing dictionary, InitAppearance recovers the font and its size from /DA and the resource
 * dictionary. The appearance is drawn in a fixed order: opacity state, border, clipped background,
 * then the laid-out text lines.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations;

/// <summary>
/// Represents a PDF free text annotation.
/// </summary>
public class PdfFreeTextAnnotation : PdfMarkupAnnotation
{
    /// <summary>
    /// Backing field for Font; it is not kept in the dictionary, so it is set either by the Font
    /// setter or by InitAppearance from the /DA font name.
    /// </summary>
    private PdfFont textFont;

    /// <summary>
    /// Builds a new annotation with Courier 12, a black 1-unit border and black text.
    /// </summary>
    public PdfFreeTextAnnotation()
    {
        // The subtype and a starting /DA are written before any property setter runs, because
        // later setters read the text color back from /DA.
        ViewProcess[PdfNames.Subtype] = PdfNames.FreeText;
        ViewProcess[PdfNames.DA] = new PdfCosString("/Courier 12 Tf 0 0 0 rg");

        // BorderColor goes through the TextColor setter, which rewrites /DA with only a color,
        // since textFont is still null here.
        BorderColor = new PdfRgbColor(0, 0, 0);
        BorderWidth = 1.0;

        // Assigning Font last rebuilds /DA with the font and with the color parsed from the /DA
        // just written, so both end up in the final string.
        Font = new PdfStandardFont(PdfStandardFontFace.Courier, 12);

        annotationType = PdfAnnotationType.FreeText;
    }

    /// <summary>
    /// Wraps a dictionary read from a document; no defaults are written, and the font is recovered
    /// from the existing /DA by InitAppearance.
    /// </summary>
    internal PdfFreeTextAnnotation(PdfCosDictionary dictionary) : base(dictionary)
    {
        annotationType = PdfAnnotationType.FreeText;
        InitAppearance();
    }

    /// <summary>
    /// Sets the text and rebuilds the appearance; a null value removes /Contents.
    /// </summary>
    public override string Contents
    {
        get
        {
            return base.Contents;
        }
        set
        {
            // An unchanged value skips the rebuild entirely.
            if (value != base.Contents)
            {
                if (value != null)
                    ViewProcess[PdfNames.Contents] = new PdfCosString(value);
                else
                    ViewProcess[PdfNames.Contents] = null;

                CreateNormalAppearance();
            }
        }
    }

    /// <summary>
    /// Fill color of the box, stored under the /C key as an array of 1, 3 or 4 numbers.
    /// </summary>
    public PdfColor InteriorColor
    {
        get
        {
            PdfColor target = null;

            // A missing or non-array /C entry yields null.
            PdfCosArray cArray = this.ViewProcess[PdfNames.C] as PdfCosArray;

            if (cArray != null)
            {
                double[] cArr = cArray.ToDoubleArray();

                // Array length selects the color model: 1 is gray, 3 is RGB, 4 is CMYK; any other
                // length returns null.
                switch (cArr.Length)
                {
                    case 1:
                        {
                            target = new PdfGrayColor(cArr[0]);
                            break;
                        }
                    case 3:
                        {
                            // RGB components in the 0–1 range are scaled to bytes with rounding,
                            // e.g. 0.5 becomes (byte)(127.5 + 0.5) = 128.
                            target = new PdfRgbColor((byte)((255.0 * cArr[0]) + 0.5), (byte)((255.0 * cArr[1]) + 0.5), (byte)((255.0 * cArr[2]) + 0.5));
                            break;
                        }
                    case 4:
                        {
                            target = new PdfCmykColor(cArr[0], cArr[1], cArr[2], cArr[3]);
                            break;
                        }
                }
            }

            return target;
        }
        set
        {
            // Only gray, RGB and CMYK are accepted, since only those map onto the 1-, 3- or
            // 4-number array that the getter reads back.
            if (value != null)
            {
                if (value.ColorSpace.Type == PdfColorSpaceType.Gray
                    || value.ColorSpace.Type == PdfColorSpaceType.Rgb
                    || value.ColorSpace.Type == PdfColorSpaceType.Cmyk)
                {
                    double[] cArr = value.Components;

                    ViewProcess[PdfNames.C] = new PdfCosArray(cArr);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(InteriorColor), "InteriorColor must be Gray, RGB or CMYK.");
                }
            }
            else
            {
                // Null removes /C, so the appearance is drawn without a background fill.
                ViewProcess[PdfNames.C] = null;
            }

            // The appearance is rebuilt on every assignment, even when the value is unchanged.
            CreateNormalAppearance();
        }
    }

    /// <summary>
    /// Shares storage with TextColor, so the border and the text are always drawn in the same
    /// color.
    /// </summary>
    public PdfColor BorderColor
    {
        get
        {
            return TextColor;
        }
        set
        {
            if (value != null)
            {
                if (value.ColorSpace.Type == PdfColorSpaceType.Gray
                    || value.ColorSpace.Type == PdfColorSpaceType.Rgb
                    || value.ColorSpace.Type == PdfColorSpaceType.Cmyk)
                {
                    //OK
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(BorderColor), "BorderColor must be Gray, RGB or CMYK.");
                }
            }

            // Validation here repeats the check in the TextColor setter, which rewrites /DA and
            // rebuilds the appearance.
            TextColor = value;
        }

    }

    /// <summary>
    /// Border width from the /W entry of the /BS dictionary; it defaults to 1.0 when /BS or /W is
    /// absent.
    /// </summary>
    public double BorderWidth
    {
        get
        {
            double width = 1.0;

            PdfCosDictionary bsDict = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;

            if (bsDict != null)
                width = bsDict.GetKeyValueAsNumber("/W", 1.0);

            return width;
        }
        set
        {
            if (value < 0.0)
                throw new ArgumentOutOfRangeException(nameof(BorderWidth));

            // Setting the current width again skips both the dictionary write and the rebuild.
            if (value != this.BorderWidth)
            {
                PdfCosDictionary bsDict = this.ViewProcess[PdfNames.BS] as PdfCosDictionary;

                // A missing /BS dictionary is created and attached before /W is written into it.
                if (bsDict == null)
                {
                    bsDict = new PdfCosDictionary();
                    ViewProcess[PdfNames.BS] = bsDict;
                    bsDict[PdfNames.S] = PdfNames.S;
                }

                bsDict[PdfNames.W] = new PdfCosNumber(value);

                CreateNormalAppearance();
            }
        }
    }

    /// <summary>
    /// Setting the font rewrites /DA and /DR with the current text color, then redraws; a null font
    /// leaves only the color operator in /DA.
    /// </summary>
    public PdfFont Font
    {
        get
        {
            return textFont;
        }
        set
        {
            textFont = value;
            UpdateDefaultAppearance(textFont, TextColor);
            CreateNormalAppearance();
        }
    }

    /// <summary>
    /// Parses the text color out of the /DA string instead of storing it, so it always reflects
    /// whatever /DA currently holds.
    /// </summary>
    public PdfColor TextColor
    {
        get
        {
            PdfColor rc = null;
            // An empty /DA yields null.
            string da = MethodAttribute.GetDefaultAppearance(ViewProcess);

            if (da != "")
            {
                // Splitting on spaces and line breaks gives operands followed by their operator,
                // e.g. "/Courier 12 Tf 0 0 0 rg" gives seven tokens.
                var cnm = da.Split(new char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                // Tokens are scanned from the end, so the last color operator in the string wins;
                // tokens that are not color operators, such as Tf, are passed over.
                for (int i = cnm.Length - 1; i >= 0; i--)
                {
                    string op = cnm[i];

                    switch (op)
                    {
                        case "g":
                            {
                                // A "g" operator takes one preceding gray value.
                                double g = double.Parse(cnm[i - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

                                rc = new PdfGrayColor(g);

                                break;
                            }
                        case "rg":
                            {
                                // Operands are read backwards: with "0.2 0.4 0.6 rg", index i-1 is
                                // blue 0.6, i-2 is green 0.4 and i-3 is red 0.2, which become
                                // bytes 51, 102 and 153.
                                double b = double.Parse(cnm[i - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                double g = double.Parse(cnm[i - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

                                rc = new PdfRgbColor(
                                    (byte)(double.Parse(cnm[i - 3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) * 255.0 + 0.5),
                                    (byte)(g * 255.0 + 0.5),
                                    (byte)(b * 255.0 + 0.5));

                                break;
                            }
                        case "k":
                            {
                                // For "k" the four preceding tokens are black, yellow, magenta and
                                // cyan read from right to left, then passed in C, M, Y, K order.
                                double black = double.Parse(cnm[i - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                double y = double.Parse(cnm[i - 2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                                double m = double.Parse(cnm[i - 3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

                                rc = new PdfCmykColor(
                                    double.Parse(cnm[i - 4], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture),
                                    m,
                                    y,
                                    black);

                                break;
                            }
                        // For "sc" the operand count is not fixed, so numbers are collected
                        // backwards until a token fails to parse as a number.
                        case "sc":
                            {
                                List<double> cmList = new List<double>();

                                // Inserting at index 0 keeps the operands in their written order;
                                // in "/F 12 Tf 1 sc" the scan collects 1 and stops at "Tf", giving
                                // gray.
                                for (int k = i - 1; k >= 0; k--)
                                {
                                    double val = 0;

                                    if (!double.TryParse(cnm[k], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val))
                                        break;

                                    cmList.Insert(0, val);
                                }

                                // An operand count other than 1, 3 or 4 leaves rc null, and the
                                // scan continues toward earlier operators.
                                switch (cmList.Count)
                                {
                                    case 1:
                                        {
                                            rc = new PdfGrayColor(cmList[0]);

                                            break;
                                        }
                                    case 3:
                                        {
                                            rc = new PdfRgbColor(
                                            (byte)(cmList[0] * 255.0 + 0.5),
                                            (byte)(cmList[1] * 255.0 + 0.5),
                                            (byte)(cmList[2] * 255.0 + 0.5));

                                            break;
                                        }
                                    case 4:
                                        {
                                            rc = new PdfCmykColor(
                                                cmList[0],
                                                cmList[1],
                                                cmList[2],
                                                cmList[3]);

                                            break;
                                        }
                                }

                                break;
                            }
                    }

                    //once found just exit
                    if (rc != null)
                        break;
                }
            }

            return rc;
        }
        set
        {
            if (value != null)
            {
                if (value.ColorSpace.Type == PdfColorSpaceType.Gray
                    || value.ColorSpace.Type == PdfColorSpaceType.Rgb
                    || value.ColorSpace.Type == PdfColorSpaceType.Cmyk)
                {
                    //OK
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(TextColor), "TextColor must be Gray, RGB or CMYK.");
                }
            }

            // The font is passed along so the rebuilt /DA keeps its Tf operator alongside the new
            // color.
            UpdateDefaultAppearance(textFont, value);

            CreateNormalAppearance();
        }
    }

    /// <summary>
    /// Any change to the rectangle redraws the appearance, because its size sets the appearance box
    /// and the text wrap width.
    /// </summary>
    internal override PdfStandardRectangle Rectangle
    {
        get
        {
            return base.Rectangle;
        }
        set
        {
            base.Rectangle = value;
            CreateNormalAppearance();
        }
    }

    /// <summary>
    /// Recovers the font and size from an existing /DA after the base class has done its own setup.
    /// </summary>
    internal override void InitAppearance()
    {
        base.InitAppearance();

        string font = "";
        double size = 0;

        string da = MethodAttribute.GetDefaultAppearance(ViewProcess);

        if (da != "")
        {
            // Splitting on both spaces and slashes strips the slash from the name, e.g. "/Helv 10
            // Tf" gives "Helv", "10", "Tf".
            var parts = da.Split(new char[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);

            // The loop runs from the end without stopping, so if /DA holds several Tf operators,
            // the values from the earliest one are the ones kept.
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (parts[i] == "Tf")
                {
                    if (i - 2 >= 0)
                        font = "/" + parts[i - 2];

                    // The token just before Tf is the size; if it does not parse, size becomes 0.
                    bool sizeRes = double.TryParse(parts[i - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out size);
                }
            }
        }

        if (font != "")
        {
            // The slash is put back on the name before looking up its font dictionary.
            PdfCosDictionary drDict = MethodAttribute.FindFontDictionary(ViewProcess, font);

            if (drDict != null)
            {
                // If no dictionary or no font is found, textFont keeps its previous value, which
                // is null for a loaded annotation.
                textFont = PdfFont.CreateFromFontDictionary(drDict);

                if (textFont != null)
                    textFont.Size = size;
            }
        }
    }
    /// <summary>
    /// Writes a new /DA from the font and color and, when a font is given, makes that font the only
    /// entry of the /DR /Font dictionary.
    /// </summary>
    private void UpdateDefaultAppearance(PdfFont font, PdfColor color)
    {
        string da = BuildAppearanceString(font, color);

        ViewProcess[PdfNames.DA] = new PdfCosString(da);

        if (font != null)
        {
            PdfCosDictionary drDict = this.ViewProcess[PdfNames.DR] as PdfCosDictionary;

            if (drDict == null)
            {
                drDict = new PdfCosDictionary();

                ViewProcess[PdfNames.DR] = drDict;
            }

            // A fresh font dictionary replaces any previous /Font entry, so earlier fonts are
            // dropped from /DR.
            PdfCosDictionary fntDict = new PdfCosDictionary();

            fntDict[font.FontName] = font.FontDictionary;

            drDict[PdfNames.Font] = fntDict;
        }
    }

    /// <summary>
    /// Builds the /DA operator string, e.g. a 12-point font named /Courier with RGB 0,0,0 gives
    /// "/Courier 12 Tf 0 0 0 rg ".
    /// </summary>
    private string BuildAppearanceString(PdfFont font, PdfColor color)
    {
        string fontStr = "";

        // The "0.######" format keeps up to six decimals and drops trailing zeros, so 12.0 is
        // written as "12".
        if (font != null)
            fontStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", new object[] { font.FontName, font.Size });

        string colorStr = "";

        if (color != null)
        {
            double[] cArr = color.Components;

            // The component count picks the operator: 1 gives g, 3 gives rg, 4 gives k; any other
            // count writes no color.
            switch (cArr.Length)
            {
                case 1:
                    {
                        colorStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} g ", new object[] { cArr[0] });

                        break;
                    }
                case 3:
                    {
                        colorStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", new object[] { cArr[0], cArr[1], cArr[2] });

                        break;
                    }
                case 4:
                    {
                        colorStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", new object[] { cArr[0], cArr[1], cArr[2], cArr[3] });

                        break;
                    }
            }
        }

        return fontStr + colorStr;
    }
    /// <summary>
    /// Regenerates the normal appearance stream from the current rectangle, rotation, opacity,
    /// colors, border, font and text.
    /// </summary>
    internal override void CreateNormalAppearance()
    {
        // With an empty rectangle nothing is drawn and the existing appearance is left untouched.
        if (Rectangle.IsEmpty)
            return;

        PdfStandardRectangle rc = Rectangle;

        int rot = this.Rotation;

        double width = rc.Width;
        double height = rc.Height;

        // At quarter-turn rotations the box is built with width and height swapped, so a 100 × 40
        // rectangle rotated 90 gives a 40 × 100 appearance.
        if (rot == 90 || rot == 270 || rot == -90 || rot == -270)
        {
            double temp = width; 
            width = height;
            height = temp;
        }

        // Every call starts from a new appearance object, so nothing from earlier drawing carries
        // over.
        NormalAppearance = new PdfAnnotationAppearance(width, height);

        NormalAppearance.Graphics.Reset();

        //explicit matrix

        PdfCosArray matrix = UncheckActivator();

        // The matrix from UncheckActivator is stored on the appearance stream's dictionary.
        appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

        //dr dictionary

        PdfCosDictionary resourcesTemp = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

        // The resource dictionary is created only if the stream does not already carry one.
        if (resourcesTemp == null)
        {
            resourcesTemp = new PdfCosDictionary();
            appearance.ContentStreamContainer[PdfNames.Resources] = resourcesTemp;
        }

        // The procedure set list is rewritten on every call.
        PdfCosArray procSets = new PdfCosArray();

        procSets.Add(PdfNames.PDF);
        procSets.Add(PdfNames.Text);
        procSets.Add(PdfNames.ImageC);
        procSets.Add(PdfNames.ImageB);
        procSets.Add(PdfNames.ImageI);

        resourcesTemp[PdfNames.ProcSet] = procSets;

        //graphics state

        if (Opacity < 1.0 && Opacity >= 0.0)
        {
            // A graphics state named /Opacity is added only when opacity is at least 0 and below
            // 1; at 1.0 no state or gs operator is written.
            PdfCosDictionaryContainer gsDictTemp = new PdfCosDictionaryContainer();

            gsDictTemp[PdfNames.Type] = PdfNames.ExtGState;

            gsDictTemp[PdfNames.CA] = new PdfCosNumber(Opacity);
            gsDictTemp[PdfNames.ca] = new PdfCosNumber(Opacity);

            PdfCosDictionary extGStateDict = new PdfCosDictionary();

            // The resource name "/Opacity" must match the name used by the "/Opacity gs" operator
            // written just below.
            extGStateDict["/Opacity"] = gsDictTemp;

            //add to resources

            resourcesTemp[PdfNames.ExtGState] = extGStateDict;

            //set gs
            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Opacity gs\r\n");
        }

        //add border and background

        double[] mbuf = DrawBorder(appearance, false);

        //background rectangle

        ActionSet.AddRectangle(appearance.Graphics.ContentStream.InternalStream, mbuf[0], mbuf[1], width - mbuf[0] - mbuf[2], height - mbuf[1] - mbuf[3], 0.0);

        // Clipping to the rectangle inside the border keeps the fill and the text from painting
        // over the border stroke.
        ActionSet.ClipNonZero(appearance.Graphics.ContentStream.InternalStream);

        //fill color

        PdfColor iColor = InteriorColor;

        // FillInterior paints the whole box, but the clip limits it to the area inside the border.
        if (iColor != null)
            FillInterior(appearance, iColor);

        // Without a font, only the opacity, border and background are written.
        if (Font == null)
            return;

        //dr dictionary

        PdfCosDictionary drDictTemp = this.ViewProcess[PdfNames.DR] as PdfCosDictionary;

        if (drDictTemp == null)
        {
            drDictTemp = new PdfCosDictionary();

            ViewProcess[PdfNames.DR] = drDictTemp;
        }

        // As in UpdateDefaultAppearance, /DR ends up listing only the current font.
        PdfCosDictionary fntDict = new PdfCosDictionary();

        drDictTemp[PdfNames.Font] = fntDict;

        fntDict[Font.FontName] = Font.FontDictionary;

        //da

        string da = BuildAppearanceString(this.Font, this.TextColor);

        // /DA is rebuilt from the current font and text color on every redraw.
        ViewProcess[PdfNames.DA] = new PdfCosString(da);

        //resources dictionary

        string text = Contents;

        // GetFontForText may return a font other than Font for this text; only in that case are
        // the characters registered with it through AddUsedCharacters.
        PdfFont font = MethodAttribute.GetFontForText(this.Font, text, new Dictionary<string, object>());

        if (font != this.Font)
        {
            font.AddUsedCharacters(text);
        }

        // The font chosen for the text is the one placed in the stream's own resources, so the Tf
        // operator written below can be resolved.
        PdfCosDictionary fontDictTemp = resourcesTemp[PdfNames.Font] as PdfCosDictionary;

        if (fontDictTemp == null)
        {
            fontDictTemp = new PdfCosDictionary();

            resourcesTemp[PdfNames.Font] = fontDictTemp;
        }

        fontDictTemp[font.FontName] = font.FontDictionary;

        //string data
        //********************************************************************
        PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");

        // The text block repeats the /DA operators, but with the chosen font in place of the /DA
        // font.
        string fontColor = BuildAppearanceString(font, this.TextColor);

        PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, fontColor);

        PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

        List<string> lines = null;

        double firstLineMove = 0;

        // Lines are spaced at 1.2 times the font size, e.g. 14.4 units for a 12-point font.
        double cLineHeightFactor = 1.2f;

        PdfStringLayoutOptions lOpts = new PdfStringLayoutOptions();

        lOpts.Width = width;

        // Lines are wrapped to the full appearance width.
        lines = PackageSite.SplitLines(text, font, lOpts);

        // The first baseline sits 2 units plus one line height below the top: a 50-unit box with a
        // 12-point font gives 50 - 2 - 14.4 = 33.6.
        firstLineMove = height - 2 - font.Size * cLineHeightFactor;

        // A box too short for one line puts the first baseline at 1, just above the bottom.
        if (firstLineMove < 0)
            firstLineMove = 1;

        // Horizontal inset is twice the left border inset, but at least 2 units.
        double lineXMove = mbuf[0] * 2;
        double lineYMove = 0;

        for (int i = 0; i < lines.Count; i++)
        {
            // For a 1-unit border this is max(2, 2) = 2.
            lineXMove = Math.Max(mbuf[0] * 2, 2);

            // Td moves relative to the previous line start, so the first line moves by (2, 33.6)
            // and each later line by (2 - 2, -14.4) = (0, -14.4).
            PluginSite.WriteReals(appearance.Graphics.ContentStream.InternalStream, new double[] { lineXMove - lineYMove, firstLineMove });

            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

            // Trailing line breaks are removed before the line is encoded in the chosen font and
            // written as the Tj operand.
            byte[] lineBuf = font.EncodeText(lines[i].TrimEnd(new char[] { '\r', '\n' }));

            appearance.Graphics.ContentStream.InternalStream.Write(lineBuf, 0, lineBuf.Length);

            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

            lineYMove = lineXMove;

            // Every line after the first moves down by one line height.
            firstLineMove = -font.Size * cLineHeightFactor;
        }

        // Closes the text object and the /Tx marked-content sequence opened before the text.
        PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");
        //********************************************************************

        appearance.Graphics.CompressAndClose();
    }

    /// <summary>
    /// Strokes the border and returns how far the contents must be inset on each side as left, top,
    /// right, bottom; the array is all zeros when there is no color or the width is 0.
    /// </summary>
    private double[] DrawBorder(PdfAnnotationAppearance target, bool flag)
    {
        PdfColor color = this.BorderColor;

        double width = this.BorderWidth;

        double left = 0;
        double top = 0;
        double right = 0;
        double bottom = 0;

        // Because the border color is the text color, a null text color also means no border is
        // drawn.
        if (color != null && width > 0.0)
        {
            double aWidth = target.Width;
            double aHeight = target.Height;

            // The path is inset by half the line width, so the stroke lies wholly inside the box:
            // a width of 2 draws from 1 to width-1.
            ActionSet.MoveTo(target.Graphics.ContentStream.InternalStream, width / 2, width / 2);

            ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, aWidth - width / 2, width / 2);
            ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, aWidth - width / 2, aHeight - width / 2);
            ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, width / 2, aHeight - width / 2);

            ActionSet.CloseSubpath(target.Graphics.ContentStream.InternalStream);

            ActionSet.SetStrokeColorSpace(target.Graphics.ContentStream.InternalStream, color.ColorSpace.Name); 

            int cnt = color.CopyComponents(doubleBuffer, 0);

            ActionSet.SetStrokeColor(target.Graphics.ContentStream.InternalStream, color.ColorSpace, doubleBuffer, 0, cnt);

            ActionSet.SetLineWidth(target.Graphics.ContentStream.InternalStream, width);

            ActionSet.Stroke(target.Graphics.ContentStream.InternalStream);

            // The full stroke width is returned as the inset on each side, e.g. {2, 2, 2, 2} for a
            // width of 2.
            left = width;
            top = width;
            right = width;
            bottom = width;
        }

        return new double[] { left, top, right, bottom };
    }
    /// <summary>
    /// Fills the whole appearance box with the given color; the caller's clip decides which part
    /// actually shows.
    /// </summary>
    private void FillInterior(PdfAnnotationAppearance target, PdfColor fillColor)
    {
        double width = target.Width;
        double height = target.Height;

        // The path covers the full box from (0, 0) to (width, height).
        ActionSet.MoveTo(target.Graphics.ContentStream.InternalStream, 0 , 0 );

        ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, width, 0);
        ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, width, height);
        ActionSet.LineTo(target.Graphics.ContentStream.InternalStream, 0, height);

        ActionSet.CloseSubpath(target.Graphics.ContentStream.InternalStream);

        ActionSet.SetFillColorSpace(target.Graphics.ContentStream.InternalStream, fillColor.ColorSpace.Name); 

        int cnt = fillColor.CopyComponents(doubleBuffer, 0);

        ActionSet.SetFillColor(target.Graphics.ContentStream.InternalStream, fillColor.ColorSpace, doubleBuffer, 0, cnt);

        // The fill uses the nonzero winding rule on the single rectangle.
        ActionSet.FillNonZero(target.Graphics.ContentStream.InternalStream);
    }
}

/*
 * Draws the normal appearance stream of a combo box widget: background, border and a clip inside
 * the border, then the selected item's text, left-aligned and vertically centred. It also records
 * the font in the /DR resources and the /DA string of the dictionary held in ViewProcess, and in
 * the resources of the appearance stream itself, so the text operators can name the font. Drawing
 * stops after the clip when there is no font or no selection, which leaves an empty bordered box.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;
 
namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents widget annotation of the Combo Box field.
    /// </summary>
    public class PdfComboBoxWidget : PdfFieldWidget
    {
        /// <summary>
        /// Creates new instance of the <see cref="PdfComboBoxWidget"/> class.
        /// </summary>
        public PdfComboBoxWidget() : base()
        { }

        /// <summary>
        /// Creates new instance of the <see cref="PdfComboBoxWidget"/> class.
        /// </summary>
        internal PdfComboBoxWidget(PdfCosDictionary dictionary) : base(dictionary)
        { }

        /// <summary>
        /// Null when the owning field is not a PdfComboBoxField.
        /// </summary>
        internal PdfComboBoxField ComboBoxField
        {
            get
            {
                return Field as PdfComboBoxField;
            }
        }
        
        internal override void CreateNormalAppearance()
        {
            // An empty rectangle produces no new appearance, and NormalAppearance keeps whatever
            // it held before.
            if (Rectangle.IsEmpty == true)
            {
                return;
            }

            PdfStandardRectangle innerRect = Rectangle;

            int rotation = Rotation;

            double innerRectWidth = innerRect.Width;
            double innerRectHeight = innerRect.Height;

            // For quarter-turn rotations the box is drawn in the unrotated frame, so width and
            // height swap: a 100 by 20 widget rotated 90 gets a 20 by 100 appearance.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
                    double temp = innerRectWidth;
                    innerRectWidth = innerRectHeight;
                    innerRectHeight = temp;
                    break;
            }

            NormalAppearance = new PdfAnnotationAppearance(innerRectWidth, innerRectHeight);
            NormalAppearance.Graphics.Reset();

            PdfCosArray matrix = UncheckActivator();

            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            DrawBackground(appearance);

            double[] borderThickness = DrawBorder(appearance, false);

            // borderThickness is read as left, bottom, right and top insets. With all four equal
            // to 1 on a 100 by 20 box, the clip rectangle is x 1, y 1, width 98, height 18, so the
            // text cannot paint over the border.
            ActionSet.AddRectangle(appearance.Graphics.ContentStream.InternalStream, borderThickness[0], borderThickness[1], innerRectWidth - borderThickness[0] - borderThickness[2], innerRectHeight - borderThickness[1] - borderThickness[3], 0);

            ActionSet.ClipNonZero(appearance.Graphics.ContentStream.InternalStream);

            if (Font == null)
            {
                return;
            }

            // SelectedIndex -1 means nothing is selected, so only the background and border remain
            // in the stream.
            if (ComboBoxField.SelectedIndex == -1)
            {
                return;
            }

            // The font dictionary is registered under its font name in /DR, and /DA is rewritten
            // from the current Font and TextColor; /DR and its /Font entry are created when
            // absent.
            PdfCosDictionary formResources = ViewProcess[PdfNames.DR] as PdfCosDictionary;

            if (formResources == null)
            {
                formResources = new PdfCosDictionary();
                ViewProcess[PdfNames.DR] = formResources;
            }

            PdfCosDictionary fontDictionary = formResources[PdfNames.Font] as PdfCosDictionary;
            if (fontDictionary == null)
            {
                fontDictionary = new PdfCosDictionary();
                formResources[PdfNames.Font] = fontDictionary;
            }
            fontDictionary[Font.FontName] = Font.FontDictionary;

            string formAppearanceOperators = BuildDefaultAppearance(Font, TextColor);

            ViewProcess[PdfNames.DA] = new PdfCosString(formAppearanceOperators);

            PdfCosDictionary appearanceResources;

            // The appearance stream gets its own /Resources /Font entry too, because the Tf
            // operator written below names the font by FontName and is resolved against the
            // stream's resources.
            appearanceResources = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (appearanceResources == null)
            {
                appearanceResources = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = appearanceResources;
            }

            PdfCosDictionary appearanceFonts = appearanceResources[PdfNames.Font] as PdfCosDictionary;

            if (appearanceFonts == null)
            {
                appearanceFonts = new PdfCosDictionary();
                appearanceResources[PdfNames.Font] = appearanceFonts;
            }

            appearanceFonts[Font.FontName] = Font.FontDictionary;

            PdfCosArray procSets = new PdfCosArray();
            procSets.Add(PdfNames.PDF);
            procSets.Add(PdfNames.Text);
            procSets.Add(PdfNames.ImageC);
            procSets.Add(PdfNames.ImageB);
            procSets.Add(PdfNames.ImageI);

            appearanceResources[PdfNames.ProcSet] = procSets;

            // The text goes inside a /Tx marked-content sequence and a BT text object; the
            // matching ET and EMC are written after Tj.
            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\nBT\n");

            string appearanceAppearanceOperators = BuildDefaultAppearance(Font, TextColor);

            // Size 0 means auto size. /DA keeps 0, but the stream needs a concrete size, so its
            // operators are built with 10 and the font size is set back to 0 afterwards.
            if (Font.Size == 0)
            {
                Font.Size = 10;
                appearanceAppearanceOperators = BuildDefaultAppearance(Font, TextColor);
                Font.Size = 0;
            }

            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, appearanceAppearanceOperators);
            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

            // Align the text by the left border and vertical center.
            double textX;

            // Centres the baseline using the ascent: height 20 and ascent 7 give 6.5. A box
            // shorter than the ascent would give a negative value, which is replaced by 1.
            double textY = (innerRectHeight - Font.Ascent) / 2;

            if (textY < 0)
            {
                textY = 1;
            }

            // Left padding is twice the left border and at least 2: border 1 gives 2, border 3
            // gives 6.
            textX = Math.Max(borderThickness[0] * 2, 2);

            // Writes the x and y operands followed by Td, moving the text position to the computed
            // start point.
            Mivoza.Pdf.NetStandard.PluginSite.WriteReals(appearance.Graphics.ContentStream.InternalStream, new double[] { textX, textY });

            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

            // Add Text

            byte[] text = Font.EncodeText(ComboBoxField.SelectedItem.Name);

            // The bytes from Font.EncodeText are written unchanged and serve as the string operand
            // of the Tj that follows.
            appearance.Graphics.ContentStream.InternalStream.Write(text, 0, text.Length);

            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

            Mivoza.Pdf.NetStandard.PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");

            appearance.Graphics.CompressAndClose();
        }
    }
}

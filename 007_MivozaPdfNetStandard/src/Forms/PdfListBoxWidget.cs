/*
 * Draws the normal appearance stream for one widget of a list box field: a box that accounts for
 * rotation, with background and border, a clip to the inner area, highlight bars for the selected
 * rows and one text line per visible item. CreateNormalAppearance reads the owning field's items
 * and selection through ListConnection. It registers the widget font in both the DR resources and
 * the appearance's own Resources, so the Tf written into the stream resolves, and it sets the DA
 * string. When there are more items than fit, it picks a window of rows that ends at the selected
 * index, so the selection stays in view.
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
    /// PdfListBoxWidget class represents a list box field widget in acro form.
    /// This class imposrtant when field has multiple widgets.
    /// </summary>
    public class PdfListBoxWidget : PdfFieldWidget
    {
        #region Constructors

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public PdfListBoxWidget()
        {
        }

        ///<summary>
        /// Creates new instance from the specified COS dictionary.
        ///</summary>
        internal PdfListBoxWidget(PdfCosDictionary cosDictionary) : base(cosDictionary) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the owner field of the widget.
        /// </summary>
        internal PdfListBoxField ListConnection
        {
            get
            {
                // Null when the owning field is not a PdfListBoxField, because of the as cast.
                return Field as PdfListBoxField;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// PdfListField calls this for every widget whenever the selection changes, so the stream
        /// is built anew each time from a fresh PdfAnnotationAppearance.
        /// </summary>
        internal override void CreateNormalAppearance()
        {
            // A widget with an empty rectangle gets no new appearance; the existing
            // NormalAppearance is left as it is.
            if (Rectangle.IsEmpty)
                return;
            PdfStandardRectangle rect = Rectangle;
            int rotation = Rotation;
            double width = rect.Width;
            double height = rect.Height;
            // For a quarter-turn rotation the box is drawn in the unrotated frame, so width and
            // height swap; for example, a 100 by 20 rect rotated 90 gives a 20 by 100 appearance.
            // Other angles, including 180, keep the sizes.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
                    double temp = width;
                    width = height;
                    height = temp;
                    break;
            }

            NormalAppearance = new PdfAnnotationAppearance(width, height);

            NormalAppearance.Graphics.Reset();

            // The array returned by UncheckActivator becomes the form XObject's Matrix entry.
            PdfCosArray matrix = UncheckActivator();

            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            DrawBackground(appearance);

            // As used below, entries 0 and 2 of the returned border sizes are subtracted from the
            // width and entries 1 and 3 from the height.
            double[] borderSize = DrawBorder(appearance, false);

            ActionSet.AddRectangle(appearance.Graphics.ContentStream.InternalStream, borderSize[0], borderSize[1], width - borderSize[0] - borderSize[2], height - borderSize[1] - borderSize[3], 0);

            // Clipping to the inner rectangle keeps the selection bars and text inside the border;
            // without a font, the method stops after this with only background and border drawn.
            ActionSet.ClipNonZero(appearance.Graphics.ContentStream.InternalStream);

            //draw selection and list items.

            if (Font == null)
                return;

            // The DR resources are created on demand, so the font can be registered under its
            // FontName for the DA string built below.
            PdfCosDictionary acroFormDictionary = ViewProcess[PdfNames.DR] as PdfCosDictionary;
            if (acroFormDictionary == null)
            {
                acroFormDictionary = new PdfCosDictionary();
                ViewProcess[PdfNames.DR] = acroFormDictionary;
            }

            PdfCosDictionary fontDictionary = acroFormDictionary[PdfNames.Font] as PdfCosDictionary;
            if (fontDictionary == null)
            {
                fontDictionary = new PdfCosDictionary();
                acroFormDictionary[PdfNames.Font] = fontDictionary;
            }

            fontDictionary[Font.FontName] = Font.FontDictionary;

            string daValue = BuildDefaultAppearance(Font, TextColor);
            ViewProcess[PdfNames.DA] = new PdfCosString(daValue);

            //fill appearance normal.
            PdfCosDictionary appearanceResource = appearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            // The appearance stream needs its own Resources holding the same font, because the Tf
            // in its content is resolved there.
            if (appearanceResource == null)
            {
                appearanceResource = new PdfCosDictionary();
                appearance.ContentStreamContainer[PdfNames.Resources] = appearanceResource;
            }

            PdfCosDictionary appearanceFonts = appearanceResource[PdfNames.Font] as PdfCosDictionary;
            if (appearanceFonts == null)
            {
                appearanceFonts = new PdfCosDictionary();
                appearanceResource[PdfNames.Font] = appearanceFonts;
            }

            appearanceFonts[Font.FontName] = Font.FontDictionary;

            PdfCosArray procSet = new PdfCosArray();
            procSet.Add(PdfNames.PDF);
            procSet.Add(PdfNames.Text);
            procSet.Add(PdfNames.ImageC);
            procSet.Add(PdfNames.ImageB);
            procSet.Add(PdfNames.ImageI);

            appearanceResource[PdfNames.ProcSet] = procSet;

            // Rows are 1.2 times the font size apart; a 10 pt font gives 12 pt rows.
            double lineFactor = 1.2f;
            double lineHeight = Font.Size * lineFactor;

            // The baseline of the first row sits one font size below the inner top edge; with
            // height 100, top border 1 and size 10 that is 89. A negative result, from a box
            // shorter than the font, is clamped to 1.
            double offsetY = height - borderSize[3] - Font.Size;
            if (offsetY < 0)
                offsetY = 1;

            // Whole rows that fit between the borders, truncated: (100 - 1 - 1) / 12 = 8.16 gives
            // 8.
            int visibleItemsCount = (int)((height - borderSize[1] - borderSize[3]) / lineHeight);

            int range = 0;

            int end = ListConnection.Items.Count - 1;

            // Scrolling sets range (first drawn item) and end (last drawn item). With 12 items, 8
            // visible and SelectedIndex 10, end is 10 and range is 3, so items 3 to 10 are shown;
            // with SelectedIndex 5 or none, items 0 to 7 are shown. If all items fit, range stays
            // 0 and end is the last item.
            if (visibleItemsCount < ListConnection.Items.Count)
            { //need scrolling.            
                if (ListConnection.SelectedIndex != -1)
                {
                    if (ListConnection.SelectedIndex >= visibleItemsCount)
                    {
                        end = ListConnection.SelectedIndex;
                        range = end - visibleItemsCount + 1;
                    }
                    else
                    {
                        end = visibleItemsCount - 1;
                    }
                }
                else
                {
                    end = visibleItemsCount - 1;
                }
            }

            // Marks the variable-text section of the field appearance; the EMC at the end closes
            // it.
            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "/Tx BMC\n");

            // A multi-selection comes from SelectedIndexes; when that is null, the single
            // SelectedIndex is used instead.
            int[] selIndexes = ListConnection.SelectedIndexes;
            if (null == selIndexes)
            {
                if (ListConnection.SelectedIndex != -1)
                    selIndexes = new int[] { ListConnection.SelectedIndex };
            }



            if (null != selIndexes)
            {
                for (int i = 0; i < selIndexes.Length; i++)
                {
                    // Row position within the window; a selected index below range gives a
                    // negative row that lands above the box and is clipped.
                    int firstVisible = selIndexes[i] - range;
                    // Bottom of the highlight bar: with height 100, top border 1, row height 12
                    // and row 0 it is 100 - 2 - 12 = 86, and each later row is 12 lower.
                    double selectionY = height - borderSize[3] * 2 - lineHeight - firstVisible * lineHeight;
                    PdfBrush brush = new PdfBrush(new PdfRgbColor(0, 0, 224));
                    appearance.Graphics.DrawRectangle(brush, 0, selectionY, width, lineHeight);
                }

            }

            //draw items.

            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "BT\n");

            // The DA operators set the font and colour inside the BT block, so the Tj operators
            // below use them.
            string daFill = BuildDefaultAppearance(Font, TextColor);
            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, daFill);
            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "\n");

            double lineOffsetY = offsetY;

            // The first row starts at twice the left border, and at least 2 units in.
            double borderX = Math.Max(borderSize[0] * 2, 2);


            // Td offsets from the start of the previous line. The first Td places the first row;
            // after it x becomes 0 and y becomes minus one row height, stepping each item down by
            // 12 for a 10 pt font.
            for (int i = range; i <= end; i++)
            {
                PluginSite.WriteReals(appearance.Graphics.ContentStream.InternalStream, new double[] { borderX, lineOffsetY });
                PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "Td\n");

                // The item's Name (display text) is drawn, not its Value, encoded by the widget
                // font.
                byte[] data = Font.EncodeText(ListConnection.Items[i].Name);
                appearance.Graphics.ContentStream.InternalStream.Write(data, 0, data.Length);
                PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, " Tj\n");

                borderX = 0;
                lineOffsetY = -Font.Size * lineFactor;
            }

            PluginSite.WriteString(appearance.Graphics.ContentStream.InternalStream, "ET\nEMC\n");
            appearance.Graphics.CompressAndClose();
        }

        #endregion
    }
}

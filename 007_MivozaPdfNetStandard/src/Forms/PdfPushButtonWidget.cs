/*
 * A push-button widget that keeps its rollover and down appearances, icon, caption, highlight
 * mode, icon layout and alignment in the widget's own dictionaries: AP for appearances, MK for
 * caption, icon and layout, plus the H and Q entries. Changing the caption, icon, icon size,
 * layout or alignment rebuilds the normal appearance through CreateNormalAppearance. When an
 * existing dictionary is wrapped, InitAppearance reads the AP and MK streams back into the cached
 * fields. CreateNormalAppearance sizes a fresh appearance from the widget rectangle and rotation.
 * BuildStream then draws the background, border and clip, then places the icon and caption
 * according to layout and alignment.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a push button field widget.
    /// Push buttons have no value by themselves. They can have only default caption, normal, rollover and down
    /// appearance characteristics.
    /// </summary>
    public class PdfPushButtonWidget : PdfFieldWidget
    {
        /// <summary>
        /// Cached rollover state; its content stream is mirrored under R in the AP dictionary and
        /// reloaded from there by InitAppearance. CreateNormalAppearance never rebuilds it.
        /// </summary>
        private PdfAnnotationAppearance rolloverAppearance; // rollover appearance
        /// <summary>
        /// Cached down state, mirrored under D in the AP dictionary in the same way as the rollover
        /// state.
        /// </summary>
        private PdfAnnotationAppearance downAppearance; // mouse down appearance
        private PdfFormXObject icon;
        /// <summary>
        /// Size at which the icon is drawn, independent of the icon's own size; BuildStream draws
        /// the icon only when both dimensions are positive.
        /// </summary>
        private PdfSize iconSize;

        /// <summary>
        /// Creates new instance of <see cref="PdfPushButtonWidget"/>.
        /// </summary>
        public PdfPushButtonWidget()
        {
        }

        /// <summary>
        /// Specific realization allow to create wrapper 
        /// for exist elements.
        /// </summary>
        /// <param name="realization">Exist object.</param>
        internal PdfPushButtonWidget(PdfCosDictionary realization)
            : base(realization)
        {
        }

        /// <summary>
        /// Gets the push button field for this widget.
        /// </summary>
        internal PdfPushButtonField PushButtonField
        {
            get
            {
                // Yields null when the owning field is not a PdfPushButtonField, because of the as
                // cast.
                return Field as PdfPushButtonField;
            }
        }

        /// <summary>
        /// Gets or sets rollover appearance.
        /// </summary>
        public PdfAnnotationAppearance RolloverAppearance
        {
            get
            {
                return rolloverAppearance;
            }
            set
            {
                // Assigning the same instance again does nothing, so the AP dictionary is not
                // touched needlessly.
                if (rolloverAppearance != value)
                {
                    rolloverAppearance = value;

                    if (rolloverAppearance != null)
                    {
                        // The AP dictionary is created lazily, so a widget without one gains it
                        // only when a state is first assigned.
                        PdfCosDictionary appearanceDictionary = ViewProcess[PdfNames.AP] as PdfCosDictionary;

                        if (appearanceDictionary == null)
                        {
                            appearanceDictionary = new PdfCosDictionary();
                            ViewProcess[PdfNames.AP] = appearanceDictionary;
                        }

                        appearanceDictionary[PdfNames.R] = rolloverAppearance.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary appearanceDictionary = ViewProcess[PdfNames.AP] as PdfCosDictionary;

                        if (appearanceDictionary != null)
                        {
                            // Clears R and, if that leaves AP with no entries, drops AP from the
                            // widget so no empty dictionary remains.
                            appearanceDictionary[PdfNames.R] = null;

                            if (appearanceDictionary.Count == 0)
                            {
                                ViewProcess[PdfNames.AP] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets mouse down appearance.
        /// </summary>
        public PdfAnnotationAppearance DownAppearance
        {
            get
            {
                return downAppearance;
            }
            set
            {
                // Same pattern as RolloverAppearance, but for the D entry of AP.
                if (downAppearance != value)
                {
                    downAppearance = value;

                    if (downAppearance != null)
                    {
                        PdfCosDictionary appearanceDictionary = ViewProcess[PdfNames.AP] as PdfCosDictionary;

                        if (appearanceDictionary == null)
                        {
                            appearanceDictionary = new PdfCosDictionary();
                            ViewProcess[PdfNames.AP] = appearanceDictionary;
                        }

                        appearanceDictionary[PdfNames.D] = downAppearance.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary appearanceDictionary = ViewProcess[PdfNames.AP] as PdfCosDictionary;

                        if (appearanceDictionary != null)
                        {
                            // Clears D, then removes AP entirely when nothing else is left in it.
                            appearanceDictionary[PdfNames.D] = null;

                            if (appearanceDictionary.Count == 0)
                            {
                                ViewProcess[PdfNames.AP] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets widget's highlight mode.
        /// </summary>
        public PdfPushButtonHighlightMode HighlightMode
        {
            get
            {
                PdfPushButtonHighlightMode highlightMode = PdfPushButtonHighlightMode.None;

                // Only /I, /O and /P map to a mode; an absent entry or any other name, such as /N,
                // reads back as None.
                switch (ViewProcess.GetKeyValueAsString("/H", ""))
                {
                    case "/I":
                        highlightMode = PdfPushButtonHighlightMode.Invert;
                        break;

                    case "/O":
                        highlightMode = PdfPushButtonHighlightMode.Outline;
                        break;

                    case "/P":
                        highlightMode = PdfPushButtonHighlightMode.Push;
                        break;
                }

                return highlightMode;
            }
            set
            {
                // Writes a slash plus the first letter of the enum name, e.g. Push gives /P and
                // Invert gives /I. None gives /N, which the getter maps back to None.
                ViewProcess[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
            }
        }

        /// <summary>
        /// Gets or sets the caption displayed when the cursor is outside of this widget's bounds.
        /// </summary>
        public string Caption
        {
            get
            {
                string caption = "";
                // The caption lives under CA inside MK; a missing MK or CA yields an empty string.
                PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                if (backgroundDictionary != null)
                {
                    caption = backgroundDictionary.GetKeyValueAsString("/CA", "");
                }

                return caption;
            }
            set
            {
                // A non-empty caption is stored, creating MK if needed. Null or empty removes CA,
                // and removes MK too when it ends up with no entries.
                if (!string.IsNullOrEmpty(value))
                {
                    PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                    if (backgroundDictionary == null)
                    {
                        backgroundDictionary = new PdfCosDictionary();
                        ViewProcess[PdfNames.MK] = backgroundDictionary;
                    }

                    backgroundDictionary[PdfNames.CA] = new PdfCosString(value);
                }
                else
                {
                    PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                    if (backgroundDictionary != null)
                    {
                        backgroundDictionary[PdfNames.CA] = null;

                        if (backgroundDictionary.Count == 0)
                        {
                            ViewProcess[PdfNames.MK] = null;
                        }
                    }
                }

                // The appearance is rebuilt on every assignment, even when the caption did not
                // change, because no equality check guards this setter.
                CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Gets or sets icon.
        /// </summary>
        public PdfFormXObject Icon
        {
            get
            {
                return icon;
            }
            set
            {
                if (icon != value)
                {
                    icon = value;

                    if (icon != null)
                    {
                        // The icon's own dimensions are taken only when no size is set or it is 0
                        // by 0. For example, an IconSize of 20x20 survives assigning a 100x50
                        // icon.
                        if ((iconSize == null) || ((iconSize.Height == 0) && (iconSize.Width == 0)))
                        {
                            iconSize = new PdfSize(icon.Width, icon.Height);
                        }

                        PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                        if (backgroundDictionary == null)
                        {
                            backgroundDictionary = new PdfCosDictionary();
                            ViewProcess[PdfNames.MK] = backgroundDictionary;
                        }

                        // MK/I refers to the icon's content stream, so the dictionary and the
                        // cached field point to the same stream.
                        backgroundDictionary[PdfNames.I] = value.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                        if (backgroundDictionary != null)
                        {
                            backgroundDictionary[PdfNames.I] = null;

                            if (backgroundDictionary.Count == 0)
                            {
                                ViewProcess[PdfNames.MK] = null;
                            }
                        }
                    }

                    // Rebuilt after both adding and removing the icon, so the normal appearance
                    // stays in step with MK.
                    CreateNormalAppearance();
                }
            }
        }

        public PdfSize IconSize
        {
            get
            {
                return iconSize;
            }
            set
            {
                // Only a different size triggers a rebuild; a null size disables icon drawing in
                // BuildStream.
                if (iconSize != value)
                {
                    iconSize = value;
                    CreateNormalAppearance();
                }
            }
        }

        public PdfPushButtonIconLayout IconLayout
        {
            get
            {
                PdfPushButtonIconLayout iconLayout = PdfPushButtonIconLayout.NoIcon;
                PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                if (backgroundDictionary != null)
                {
                    // Read as the integer TP from MK and cast to the layout enum. An absent TP
                    // reads as 0, and a missing MK yields NoIcon.
                    iconLayout = (PdfPushButtonIconLayout)backgroundDictionary.GetKeyValueAsInt("/TP", 0);
                }

                return iconLayout;
            }
            set
            {
                // Compares against the value read from MK, so assigning the current layout causes
                // no write or rebuild.
                if (IconLayout != value)
                {
                    PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                    if (backgroundDictionary == null)
                    {
                        backgroundDictionary = new PdfCosDictionary();
                        ViewProcess[PdfNames.MK] = backgroundDictionary;
                    }

                    // Stored as the enum's numeric value, and MK is created on demand first.
                    backgroundDictionary[PdfNames.TP] = new PdfCosNumber((int)value);
                    CreateNormalAppearance();
                }
            }
        }

        public PdfStringHorizontalAlign Align
        {
            get
            {
                // Q is read as an integer and cast to the alignment enum; an absent entry defaults
                // to 1.
                return (PdfStringHorizontalAlign)ViewProcess.GetKeyValueAsInt("/Q", 1);
            }
            set
            {
                // An unchanged alignment skips both the write and the appearance rebuild.
                if (value != Align)
                {
                    ViewProcess[PdfNames.Q] = new PdfCosNumber((int)value);
                    CreateNormalAppearance();
                }
            }
        }

        internal override void InitAppearance()
        {
            // The base runs first, then any AP and MK streams present overwrite the cached fields.
            base.InitAppearance();

            PdfCosDictionary appearanceDictionary = ViewProcess[PdfNames.AP] as PdfCosDictionary;

            if (appearanceDictionary != null)
            {
                // Entries that are not streams give null through the as cast and leave the
                // matching field as it was.
                PdfCosStream normalStream = appearanceDictionary[PdfNames.N] as PdfCosStream;

                if (normalStream != null)
                {
                    // Fills the inherited normal-appearance field from the stored N stream.
                    appearance = new PdfAnnotationAppearance(normalStream);
                }

                PdfCosStream rolloverStream = appearanceDictionary[PdfNames.R] as PdfCosStream;

                if (rolloverStream != null)
                {
                    rolloverAppearance = new PdfAnnotationAppearance(rolloverStream);
                }

                PdfCosStream downStream = appearanceDictionary[PdfNames.D] as PdfCosStream;

                if (downStream != null)
                {
                    downAppearance = new PdfAnnotationAppearance(downStream);
                }
            }

            PdfCosDictionary backgroundDictionary = ViewProcess[PdfNames.MK] as PdfCosDictionary;

            if (backgroundDictionary != null)
            {
                PdfCosStream iconStream = backgroundDictionary[PdfNames.I] as PdfCosStream;

                if (iconStream != null)
                {
                    // Wraps the stored MK/I stream so the icon can be redrawn on later rebuilds.
                    icon = new PdfFormXObject(iconStream);
                }
            }
        }

        internal override void CreateNormalAppearance()
        {
            // An empty rectangle builds nothing and leaves any previous appearance in place.
            if (Rectangle.IsEmpty)
            {
                return;
            }

            PdfStandardRectangle bounds = Rectangle;

            int rotation = Rotation;
            double width = bounds.Width;
            double height = bounds.Height;

            // Quarter-turn rotations swap the dimensions, e.g. a 100x20 rectangle rotated 90 gives
            // a 20x100 appearance. Values of 0 and 180, and any others, keep them.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
                    {
                        var tmp = width;
                        width = height;
                        height = tmp;
                        break;
                    }
            }

            // Replaces the previous normal appearance, then resets its graphics before drawing.
            NormalAppearance = new PdfAnnotationAppearance(width, height);
            NormalAppearance.Graphics.Reset();

            // The array from UncheckActivator is stored as Matrix in the appearance's stream
            // dictionary before the content is written.
            PdfCosArray matrix = UncheckActivator();
            appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

            // Only the /N state is built here; the rollover and down states keep whatever streams
            // were assigned.
            BuildStream(appearance, "/N");
        }

        private void BuildStream(PdfAnnotationAppearance targetAppearance, string appearanceState)
        {
            // Dimensions come from the target appearance, so they already reflect the rotation
            // swap.
            double width = targetAppearance.Width;
            double height = targetAppearance.Height;
            DrawBackground(targetAppearance);
            // The insets come back as left, bottom, right and top, judging by how they are used
            // next. True is passed only when building the /D state.
            double[] insets = DrawBorder(targetAppearance, appearanceState == "/D");
            // Clips to the interior inside the border, so the icon and text cannot paint over it.
            // For example, 100x20 with all insets 1 gives the rectangle (1,1,98,18).
            ActionSet.AddRectangle(targetAppearance.Graphics.ContentStream.InternalStream, insets[0], insets[1], width - insets[0] - insets[2], height - insets[1] - insets[3], 0.0);
            ActionSet.ClipNonZero(targetAppearance.Graphics.ContentStream.InternalStream);

            string buttonText = Caption;

            // With no font or an empty caption, only a centered icon is drawn, and only when its
            // size is positive and the layout is not NoIcon. Resources are not set up in this
            // case.
            if (Font == null || string.IsNullOrEmpty(buttonText))
            {
                if (icon != null && iconSize != null && iconSize.Width > 0 && iconSize.Height > 0 && IconLayout != PdfPushButtonIconLayout.NoIcon)
                {
                    targetAppearance.Graphics.DrawFormXObject(icon, (targetAppearance.Width - iconSize.Width) / 2.0, (targetAppearance.Height - iconSize.Height) / 2.0, iconSize.Width, iconSize.Height);
                }

                targetAppearance.Graphics.CompressAndClose();
                return;
            }

            // A separate appearance font takes precedence for resources and encoding. The
            // positioning math below uses the metrics of Font.
            PdfFont textFont = appearanceFont != null ? appearanceFont : Font;

            // Records the caption's characters with the font before the text is encoded.
            textFont.AddUsedCharacters(buttonText);

            // Resources and their Font sub-dictionary are created on demand. The font is then
            // registered under its own name.
            PdfCosDictionary resourcesDictionary = targetAppearance.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resourcesDictionary == null)
            {
                resourcesDictionary = new PdfCosDictionary();
                targetAppearance.ContentStreamContainer[PdfNames.Resources] = resourcesDictionary;
            }

            PdfCosDictionary fontDictionary = resourcesDictionary[PdfNames.Font] as PdfCosDictionary;

            if (fontDictionary == null)
            {
                fontDictionary = new PdfCosDictionary();
                resourcesDictionary[PdfNames.Font] = fontDictionary;
            }

            fontDictionary[textFont.FontName] = textFont.FontDictionary;

            // Sets a ProcSet array of five procedure set names, replacing any existing entry.
            PdfCosArray array = new PdfCosArray();
            array.Add(PdfNames.PDF);
            array.Add(PdfNames.Text);
            array.Add(PdfNames.ImageC);
            array.Add(PdfNames.ImageB);
            array.Add(PdfNames.ImageI);
            resourcesDictionary[PdfNames.ProcSet] = array;

            string fontCommand = BuildDefaultAppearance(textFont, TextColor);

            // A size of 0 is replaced by 10 and the command is rebuilt. The font's Size stays
            // changed after this call.
            if (textFont.Size == 0)
            {
                textFont.Size = 10;
                fontCommand = BuildDefaultAppearance(textFont, TextColor);
            }

            // Centers the baseline vertically: height 20 and ascent 8 give 6. If the ascent
            // exceeds the height, 1 is used instead.
            double textY = (height - Font.Ascent) / 2.0;

            if (textY < 0)
            {
                textY = 1.0;
            }

            // This value survives only for alignments outside the four handled below. For example,
            // width 100, insets 1 and 1, and text width 40 give (100-3-3-40)/2 = 27.
            double textX = (width - (insets[0] + 2.0) - (insets[1] + 2.0) - Font.GetTextWidth(buttonText)) / 2.0;

            switch (Align)
            {
                case PdfStringHorizontalAlign.Left:
                case PdfStringHorizontalAlign.Justified:
                    // Left and Justified start at twice the left inset, but no less than 2: an
                    // inset of 1 gives 2, an inset of 3 gives 6.
                    textX = Math.Max((double)(insets[0] * 2.0), 2.0);
                    break;

                case PdfStringHorizontalAlign.Center:
                    // Center ignores the insets: width 100 and text 40 give 30.
                    textX = (width - Font.GetTextWidth(buttonText)) / 2.0;
                    break;

                case PdfStringHorizontalAlign.Right:
                    // Right keeps 2 units from the right inset: width 100, inset 1 and text 40
                    // give 57.
                    textX = width - (insets[2] + 2.0) - Font.GetTextWidth(buttonText);
                    break;
            }

            // The icon is drawn alongside the caption only when its size is positive; NoIcon draws
            // nothing.
            if (icon != null && iconSize != null && iconSize.Width > 0 && iconSize.Height > 0)
            {
                PdfPushButtonIconLayout iconLayout = IconLayout;

                switch (iconLayout)
                {
                    case PdfPushButtonIconLayout.NoIcon:
                        {
                            break;
                        }
                    case PdfPushButtonIconLayout.IconTop:
                        {
                            // The icon sits in the lower part and the text goes above it. For
                            // example, height 60, ascent 8 and icon height 20 give iconY 16 and
                            // textY 16+20+8+1 = 45.
                            double iconY = ((height - Font.Ascent) - iconSize.Height) / 2.0;
                            targetAppearance.Graphics.DrawFormXObject(icon, (targetAppearance.Width - iconSize.Width) / 2.0, iconY, iconSize.Width, iconSize.Height);
                            textY = iconY + iconSize.Height + Font.Ascent + 1.0;
                            break;
                        }
                    case PdfPushButtonIconLayout.IconBottom:
                        {
                            // Here the icon is raised above the text. With the same numbers, iconY
                            // is 16+8+1 = 25 and textY is 25-8 = 17.
                            double iconY = ((height - Font.Ascent) - iconSize.Height) / 2.0 + Font.Ascent + 1.0;
                            targetAppearance.Graphics.DrawFormXObject(icon, (targetAppearance.Width - iconSize.Width) / 2.0, iconY, iconSize.Width, iconSize.Height);
                            textY = iconY - Font.Ascent;
                            break;
                        }
                    case PdfPushButtonIconLayout.IconLeft:
                        {
                            // The icon is centered vertically and placed before the text. How the
                            // text shifts depends on alignment: a full icon width plus 1 for Left,
                            // half a width plus 1 for Center, and no shift for Right.
                            double iconY = (height - iconSize.Height) / 2.0;
                            switch (Align)
                            {
                                case PdfStringHorizontalAlign.Left:
                                case PdfStringHorizontalAlign.Justified:
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX, iconY, iconSize.Width, iconSize.Height);
                                    textX = textX + iconSize.Width + 1.0;
                                    break;
                                case PdfStringHorizontalAlign.Center:
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX - iconSize.Width / 2.0, iconY, iconSize.Width, iconSize.Height);
                                    textX = textX + iconSize.Width / 2.0 + 1.0;
                                    break;
                                case PdfStringHorizontalAlign.Right:
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX - iconSize.Width - 1.0, iconY, iconSize.Width, iconSize.Height);
                                    break;
                            }
                            break;
                        }
                    case PdfPushButtonIconLayout.IconRight:
                        {
                            // The icon goes 1 unit after the text's end. For Center the text first
                            // moves left by half the icon width, and for Right by the full width,
                            // so the pair fits.
                            double iconY = (height - iconSize.Height) / 2.0;
                            switch (Align)
                            {
                                case PdfStringHorizontalAlign.Left:
                                case PdfStringHorizontalAlign.Justified:
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX + Font.GetTextWidth(buttonText) + 1.0, iconY, iconSize.Width, iconSize.Height);
                                    break;
                                case PdfStringHorizontalAlign.Center:
                                    textX -= iconSize.Width / 2.0;
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX + Font.GetTextWidth(buttonText) + 1.0, iconY, iconSize.Width, iconSize.Height);
                                    break;
                                case PdfStringHorizontalAlign.Right:
                                    textX -= iconSize.Width;
                                    targetAppearance.Graphics.DrawFormXObject(icon, textX + Font.GetTextWidth(buttonText) + 1.0, iconY, iconSize.Width, iconSize.Height);
                                    break;
                            }
                            break;
                        }
                    case PdfPushButtonIconLayout.IconOnly:
                    case PdfPushButtonIconLayout.IconOverlay:
                        {
                            // Both layouts center the icon. IconOverlay then writes the text on
                            // top of it, while IconOnly skips the text block below.
                            targetAppearance.Graphics.DrawFormXObject(icon, (targetAppearance.Width - iconSize.Width) / 2.0, (targetAppearance.Height - iconSize.Height) / 2.0, iconSize.Width, iconSize.Height);
                            break;
                        }
                }
            }

            if (IconLayout != PdfPushButtonIconLayout.IconOnly)
            {
                // Writes a text object that selects the font, moves to textX and textY, shows the
                // encoded caption and ends.
                PluginSite.WriteString(targetAppearance.Graphics.ContentStream.InternalStream, "BT\n");
                PluginSite.WriteString(targetAppearance.Graphics.ContentStream.InternalStream, fontCommand + "\n");
                PluginSite.WriteReals(targetAppearance.Graphics.ContentStream.InternalStream, new double[]
                {
                    textX,textY
                });
                PluginSite.WriteString(targetAppearance.Graphics.ContentStream.InternalStream, "Td\n");

                byte[] data = textFont.EncodeText(buttonText);
                targetAppearance.Graphics.ContentStream.InternalStream.Write(data, 0, data.Length);

                PluginSite.WriteString(targetAppearance.Graphics.ContentStream.InternalStream, " Tj\n");
                PluginSite.WriteString(targetAppearance.Graphics.ContentStream.InternalStream, "ET\n");
            }

            // Finishes the content stream after everything has been drawn into it.
            targetAppearance.Graphics.CompressAndClose();
        }
    }
}

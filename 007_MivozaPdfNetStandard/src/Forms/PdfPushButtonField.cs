/*
 * Creates a push-button form field whose field dictionary also serves as its widget annotation.
 * The public constructor fills a fresh dictionary with the button type, the push-button flag,
 * annotation entries and a thin solid border. It then builds the field hierarchy and the widgets
 * from that dictionary, in that order, and gives the first widget a 10 pt black Helvetica font.
 * The internal constructor wraps an existing dictionary instead. Caption is kept on the first
 * widget, and AlternateName falls back to it.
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
    /// PdfPushButtonField class represents a push button in acro form.
    /// PdfAcroForm.Fields collection stores unique instance of PdfPushButtonField.
    /// </summary>
    public class PdfPushButtonField : PdfField
    {
         
        /// <summary>
        /// Creates new instance of PdfPushButtonField.
        /// </summary>
        /// <param name="name">Name of PdfPushButtonField.</param>
        public PdfPushButtonField(string name) : base(name)
        {
            this.ValidateName(name);
            this.Type = PdfFieldType.PushButton;

            this.FieldDictionary[PdfNames.FT] = PdfNames.Btn; //push button
            // 65536 is 1 << 16, the push-button bit of the button field flags.
            this.FieldDictionary[PdfNames.Ff] = new PdfCosNumber(65536); //pushbutton.

            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.FieldDictionary[PdfNames.H] = PdfNames.I;
            // Placeholder rectangle, 1 by 1 at the origin.
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            // Annotation flag 4 is the print flag.
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);
            
            PdfCosDictionary bs = new PdfCosDictionary();
            bs[PdfNames.S] = PdfNames.S;
            bs[PdfNames.W] = new PdfCosNumber(1);
            this.FieldDictionary[PdfNames.BS] = bs;

            // Must follow the dictionary setup, since the hierarchy and widgets are built from it;
            // Widgets[0] exists only after CreateWidgets.
            this.HierarchyRoot = MethodAttribute.BuildFieldHierarchy(this.FieldDictionary);

            this.CreateWidgets();

            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        #region Internal ctor.

        internal PdfPushButtonField(string name, PdfCosDictionary pdfCosField, bool initName)
            : base(name)
         {
            this.Type = PdfFieldType.PushButton;
            this.FieldDictionary = pdfCosField;
            
            // With initName false the name is not stored and no hierarchy is built here;
            // ValidateName is not called on this path.
            if (initName)
            {
                this.name = name;
                this.HierarchyRoot = MethodAttribute.BuildFieldHierarchy(this.FieldDictionary);
            }
            this.CreateWidgets();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text that is displayed on the push button.
        /// </summary>
        public string Caption
        {
            get
            {
                return (this.Widgets[0] as PdfPushButtonWidget).Caption;
            }
            set
            {
                (this.Widgets[0] as PdfPushButtonWidget).Caption = value;
            }
        }

        /// <summary>
        /// Gets or sets name for a field added by user agent.
        /// </summary>
        public override string AlternateName
        {
            get
            {
                string v = base.AlternateName;
                // Only an exact empty string falls back to Caption; a null from the base is
                // returned as it is.
                if (v == "")
                    v = this.Caption;
                return v;
            }

            set
            {
                base.AlternateName = value;
            }
        }

        #endregion

    }
}

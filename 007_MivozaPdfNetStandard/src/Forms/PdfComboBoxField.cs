/*
 * Builds and loads a choice field that carries the combo flag, and exposes its edit and
 * spell-check flags as booleans over the /Ff integer. The public constructor writes a fresh
 * dictionary that serves as both field and widget, while the internal one adopts a parsed
 * dictionary. Both set Type before CreateWidgets, because the base class picks the widget class
 * from Type. FDF import first writes the selected value, then lets the base class apply the
 * generic flags, and finally applies the four combo-specific flags from the same settings.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
 
namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents interactive Combo Box field.
    /// </summary>
    public class PdfComboBoxField : PdfListField
    {
        /// <summary>
        /// Creates new instance of the <see cref="PdfComboBoxField"/> class with specified name that uniquely identifies the field in the document.
        /// </summary>
        /// <param name="name">Uniquely identifies the field in the document.</param>
        public PdfComboBoxField(string name) : base(name)
        {
            ValidateName(name);

            Type = PdfFieldType.ComboBox;

            ValidateName(name);

            Type = PdfFieldType.ComboBox;

            FieldDictionary[PdfNames.FT] = PdfNames.Ch;
            // 131072 is 1 << 17, the Combo bit of the PDF /Ff field flags; together with /FT /Ch
            // it marks the choice field as a combo box rather than a list box.
            FieldDictionary[PdfNames.Ff] = new PdfCosNumber(131072);
            // Field and widget annotation share this one dictionary, so the annotation keys /Type,
            // /Subtype, /Rect and /F sit next to the field keys. /F 4 is the PDF Print annotation
            // flag, and /Rect starts as a 1 by 1 box at the origin.
            FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            FieldDictionary[PdfNames.T] = new PdfCosString(name);
            FieldDictionary[PdfNames.Opt] = new PdfCosArray();

            // Border style dictionary: /S /S selects a solid border and /W 1 a one-unit width.
            PdfCosDictionary dict = new PdfCosDictionary();
            dict[PdfNames.S] = PdfNames.S;
            dict[PdfNames.W] = new PdfCosNumber(1);

            FieldDictionary[PdfNames.BS] = dict;

            HierarchyRoot = Mivoza.Pdf.NetStandard.MethodAttribute.BuildFieldHierarchy(FieldDictionary);

            // Because /Subtype is /Widget, CreateWidgets adds one widget built on this same
            // dictionary, which is why Widgets[0] exists on the next line.
            CreateWidgets();

            Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfComboBoxField(string fieldName, PdfCosDictionary dictionary, bool updateName) : base(fieldName)
        {
            Type = PdfFieldType.ComboBox;

            // A missing /Opt is replaced by an empty array and written back into the parsed
            // dictionary, so later option code can rely on /Opt being an array.
            PdfCosArray options = dictionary[PdfNames.Opt] as PdfCosArray;

            if (options == null)
            {
                options = new PdfCosArray();
                dictionary[PdfNames.Opt] = options;
            }

            // The FieldDictionary setter overwrites name with the dotted name gathered from the /T
            // and /Parent chain and loads the /AA actions.
            FieldDictionary = dictionary;

            // With updateName the caller's fieldName replaces that computed name and the hierarchy
            // root is rebuilt; without it the name from the /T chain stays.
            if (updateName == true)
            {
                name = fieldName;
                HierarchyRoot = Mivoza.Pdf.NetStandard.MethodAttribute.BuildFieldHierarchy(FieldDictionary);
            }

            CreateWidgets();

            PopulateField();
        }

        #region Public properties

        /// <summary>
        /// Indicates whether edit text control is present on Combo Box field.
        /// </summary>
        public bool Editable
        {
            get
            {
                // Bit 18 (value 262144) is the Edit flag; for example /Ff 393216 = 131072 + 262144
                // reads as editable.
                return ((FieldFlags & (1 << 18)) == (1 << 18));
            }
            set
            {
                int flags = FieldFlags;

                if (value == true)
                {
                    flags |= (1 << 18);
                }
                else
                {
                    flags &= ~(1 << 18);
                }

                FieldFlags = flags;
                edit = Editable;
            }
        }

        /// <summary>
        /// Indicates whether spell checking is enabled for this Combo Box field.
        /// </summary>
        public bool EnableSpellCheck
        {
            get
            {
                // Inverted: bit 22 (value 4194304) is a do-not-spell-check flag, so spell checking
                // is on while that bit is clear; for example /Ff 131072 gives true.
                return ((FieldFlags & (1 << 22)) != (1 << 22));
            }

            set
            {
                int flags = FieldFlags;

                if (value == true)
                {
                    flags &= ~(1 << 22);
                }
                else
                {
                    flags |= (1 << 22);
                }

                FieldFlags = flags;
            }
        }

        #endregion

        #region Internal methods

        internal override void ImportFdfField(Mivoza.Pdf.NetStandard.EmulatorSet settings)
        {
            // SelectedValue is assigned with ReadOnly temporarily off and restored afterwards, so
            // an imported value lands even on a read-only field. base.ImportFdfField runs after
            // this, so its flags can still change ReadOnly.
            bool ro = ReadOnly;

            ReadOnly = false;

            SelectedValue = settings.Value;

            ReadOnly = ro;

            base.ImportFdfField(settings);

            // An explicit FieldFlags value replaces all four flags and returns, which skips
            // ClearFieldFlags. Otherwise SetFieldFlags can only turn flags on and ClearFieldFlags
            // only off. Each step is skipped when its value equals long.MaxValue. Spell checking
            // follows the inverted bit 22 in every mode, so setting that bit disables it and
            // clearing it enables it.
            if (settings.FieldFlags != long.MaxValue)
            {
                Editable = (settings.FieldFlags & (1 << 18)) == (1 << 18);
                Sort = (settings.FieldFlags & (1 << 19)) == (1 << 19);
                EnableSpellCheck = ((settings.FieldFlags & (1 << 22)) != (1 << 22));
                CommitOnSelectionChange = (settings.FieldFlags & (1 << 26)) == (1 << 26);
                return;
            }
            else if (settings.SetFieldFlags != long.MaxValue)
            {
                Editable = Editable || (settings.SetFieldFlags & (1 << 18)) == (1 << 18);
                Sort = Sort || (settings.SetFieldFlags & (1 << 19)) == (1 << 19);
                EnableSpellCheck = EnableSpellCheck && ((settings.SetFieldFlags & (1 << 22)) != (1 << 22));
                CommitOnSelectionChange = CommitOnSelectionChange || (settings.SetFieldFlags & (1 << 26)) == (1 << 26);
            }

            // Runs after the set step, so a bit present in both SetFieldFlags and ClearFieldFlags
            // ends cleared; for example set 262144 and clear 262144 leaves Editable false.
            if (settings.ClearFieldFlags != long.MaxValue)
            {
                Editable = Editable && !((settings.ClearFieldFlags & (1 << 18)) == (1 << 18));
                Sort = Sort && !((settings.ClearFieldFlags & (1 << 19)) == (1 << 19));
                EnableSpellCheck = EnableSpellCheck || (settings.ClearFieldFlags & (1 << 22)) == (1 << 22);
                CommitOnSelectionChange = CommitOnSelectionChange && !((settings.ClearFieldFlags & (1 << 26)) == (1 << 26));
            }
        }

        #endregion
    }
}

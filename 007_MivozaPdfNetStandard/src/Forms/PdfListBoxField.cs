/*
 * Builds a list-box choice field for a PDF form, either from scratch or by wrapping an existing
 * field dictionary read from a document. The public constructor fills in a fresh widget
 * dictionary, while the internal one adopts the given dictionary and fills the field's state from
 * it. In both, the field hierarchy is built from the dictionary before CreateWidgets runs.
 * ImportFdfField applies imported values and then the Sort and CommitOnSelectionChange flags.
 */
namespace Mivoza.Pdf.Forms
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.NetStandard;
    using Mivoza.Pdf.Graphics;
    using System.Collections.Generic;

    public class PdfListBoxField : PdfListField
    {
        public PdfListBoxField(string name)
            : base(name)
        {
            ValidateName(name);

            this.Type = PdfFieldType.ListBox;

            this.FieldDictionary[PdfNames.FT] = PdfNames.Ch;
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            // A fixed 1x1 rectangle at the origin, used until a real position is set.
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });

            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);

            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);

            this.FieldDictionary[PdfNames.Opt] = new PdfCosArray();

            PdfCosDictionary bs = new PdfCosDictionary();
            bs[PdfNames.S] = PdfNames.S;
            bs[PdfNames.W] = new PdfCosNumber(1);
            this.FieldDictionary[PdfNames.BS] = bs;
            
            HierarchyRoot = MethodAttribute.BuildFieldHierarchy(this.FieldDictionary);

            // Widgets[0] is used next, so CreateWidgets must produce at least one widget here.
            CreateWidgets();

            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfListBoxField(string fieldName, PdfCosDictionary fieldDictionary, bool setName)
            : base(fieldName)
        {
            this.Type = PdfFieldType.ListBox;

            PdfCosArray opt = fieldDictionary[PdfNames.Opt] as PdfCosArray;

            // A missing or non-array Opt entry is replaced with an empty array in the caller's
            // dictionary itself, so option lookups always have an array.
            if (opt == null)
            {
                opt = new PdfCosArray();
                fieldDictionary[PdfNames.Opt] = opt;
            }

            this.FieldDictionary = fieldDictionary;

            // Without setName, the name and hierarchy root are left as the base constructor set
            // them.
            if (setName)
            {
                this.name = fieldName;
                HierarchyRoot = MethodAttribute.BuildFieldHierarchy(this.FieldDictionary);
            }

            CreateWidgets();

            this.PopulateField();
        }

        public bool MultiSelect
        {
            get
            {
                // Setting true on flags 0 gives 2097152, and clearing removes only that bit, so
                // other flags are kept.
                return(FieldFlags & 2097152) == 2097152;
            }
            set
            {
                int newFlags = FieldFlags;

                if (value)
                {
                    newFlags |= 2097152;
                }
                else
                {
                    newFlags &= ~2097152;
                }

                FieldFlags = newFlags;
            }
        }

        internal override void ImportFdfField(EmulatorSet fdfField)
        {
            bool readOnly = ReadOnly;
            // ReadOnly is switched off only while the selection is assigned, and the original
            // value is restored afterwards.
            ReadOnly = false;

            if (fdfField.Values == null)
            {
                SelectedValue = fdfField.Value;
            }
            else
            {
                List<int> sel = new List<int>();
                int selectedIndex = -1;
                // Values with no matching option are skipped; if none match, the current selection
                // stays as it was.
                for (int i = 0; i < fdfField.Values.Length; i++)
                {
                    selectedIndex = managerLength.IndexOfValue(fdfField.Values[i]);
                    if (selectedIndex != -1)
                    {
                        sel.Add(selectedIndex);
                    }
                }

                if (sel.Count > 0)
                {
                    SelectedIndexes = sel.ToArray();
                }
            }
            ReadOnly = readOnly;

            base.ImportFdfField(fdfField);

            // long.MaxValue means the flags were not supplied. A full flag set overrides both
            // booleans and returns, so any set and clear masks are ignored.
            if (fdfField.FieldFlags != long.MaxValue)
            {
                Sort = (fdfField.FieldFlags & 524288) == 524288;
                CommitOnSelectionChange = (fdfField.FieldFlags & 67108864) == 67108864;
                return;
            }

            if (fdfField.SetFieldFlags != long.MaxValue)
            {
                Sort = Sort || (fdfField.SetFieldFlags & 524288) == 524288;
                CommitOnSelectionChange = CommitOnSelectionChange || (fdfField.SetFieldFlags & 67108864) == 67108864;
            }

            // Clearing runs after setting, so a bit in both masks ends up false.
            if (fdfField.ClearFieldFlags != long.MaxValue)
            {
                Sort = Sort && !((fdfField.ClearFieldFlags & 524288) == 524288);
                CommitOnSelectionChange = CommitOnSelectionChange && !((fdfField.ClearFieldFlags & 67108864) == 67108864);
            }
        }
    }
}

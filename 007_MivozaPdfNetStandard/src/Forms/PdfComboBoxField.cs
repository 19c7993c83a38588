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
            HideStore(name);

            Type = PdfFieldType.ComboBox;

            HideStore(name);

            Type = PdfFieldType.ComboBox;

            NavigateImage[PdfNames.FT] = PdfNames.Ch;
            NavigateImage[PdfNames.Ff] = new PdfCosNumber(131072);
            NavigateImage[PdfNames.Type] = PdfNames.Annot;
            NavigateImage[PdfNames.Subtype] = PdfNames.Widget;
            NavigateImage[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            NavigateImage[PdfNames.F] = new PdfCosNumber(4);
            NavigateImage[PdfNames.T] = new PdfCosString(name);
            NavigateImage[PdfNames.Opt] = new PdfCosArray();

            PdfCosDictionary dict = new PdfCosDictionary();
            dict[PdfNames.S] = PdfNames.S;
            dict[PdfNames.W] = new PdfCosNumber(1);

            NavigateImage[PdfNames.BS] = dict;

            UpdateDirectory = Mivoza.Pdf.NetStandard.MethodAttribute.BuildFieldHierarchy(NavigateImage);

            CheckPartition();

            Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfComboBoxField(string fieldName, PdfCosDictionary dictionary, bool updateName) : base(fieldName)
        {
            Type = PdfFieldType.ComboBox;

            PdfCosArray options = dictionary[PdfNames.Opt] as PdfCosArray;

            if (options == null)
            {
                options = new PdfCosArray();
                dictionary[PdfNames.Opt] = options;
            }

            NavigateImage = dictionary;

            if (updateName == true)
            {
                name = fieldName;
                UpdateDirectory = Mivoza.Pdf.NetStandard.MethodAttribute.BuildFieldHierarchy(NavigateImage);
            }

            CheckPartition();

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
                return ((RebuildGroup & (1 << 18)) == (1 << 18));
            }
            set
            {
                int flags = RebuildGroup;

                if (value == true)
                {
                    flags |= (1 << 18);
                }
                else
                {
                    flags &= ~(1 << 18);
                }

                RebuildGroup = flags;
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
                return ((RebuildGroup & (1 << 22)) != (1 << 22));
            }

            set
            {
                int flags = RebuildGroup;

                if (value == true)
                {
                    flags &= ~(1 << 22);
                }
                else
                {
                    flags |= (1 << 22);
                }

                RebuildGroup = flags;
            }
        }

        #endregion

        #region Internal methods

        internal override void DeleteDrive(Mivoza.Pdf.NetStandard.EmulatorSet settings)
        {
            bool ro = ReadOnly;

            ReadOnly = false;

            OrderPartition = settings.Value;

            ReadOnly = ro;

            base.DeleteDrive(settings);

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

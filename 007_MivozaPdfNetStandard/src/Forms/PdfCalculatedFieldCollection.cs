/*
 * Two form types live here: a list of calculated fields kept in step with the AcroForm's CO array,
 * and a check box field that builds its own widget annotation dictionary. The collection overrides
 * every Collection<T> mutation so that list index i and CO array index i always refer to the same
 * field dictionary. The check box field reads and writes its state through its PdfCheckBoxWidget
 * widgets and treats the value as the export value of a checked widget. FDF and XFDF imports lift
 * ReadOnly for the duration of the assignment and then restore it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Each insert, replace, remove and clear is applied first to this list and then to the CO
    /// array, keeping both parallel.
    /// </summary>
    public class PdfCalculatedFieldCollection : Collection<PdfField>
    {
        PdfForm form;

        internal PdfCalculatedFieldCollection(PdfForm form)
        {
            this.form = form;

            if (form != null)
            {
                PdfCosArray array = form.AcroForm[PdfNames.CO] as PdfCosArray;

                if (array == null)
                {
                    array = new PdfCosArray();
                    form.AcroForm[PdfNames.CO] = array;
                }
            }
        }

        protected override void InsertItem(int index, PdfField newItem)
        {
            // A field already in the list is skipped silently, and neither the list nor the CO
            // array changes.
            if (this.IndexOf(newItem) == -1)
            {
                PdfCosArray array = form.AcroForm[PdfNames.CO] as PdfCosArray;

                // The CO entry can be gone after ClearItems, so it is recreated before inserting.
                if (array == null)
                {
                    array = new PdfCosArray();
                    form.AcroForm[PdfNames.CO] = array;
                }

                // The field goes into the list first and then into the CO array at the same index,
                // so both orders match.
                base.InsertItem(index, newItem);
                array.Insert(index, newItem.FieldDictionary);
            }
        }

        protected override void SetItem(int index, PdfField newItem)
        {
            base.SetItem(index, newItem);

            PdfCosArray array = form.AcroForm[PdfNames.CO] as PdfCosArray;

            if (array == null)
            {
                array = new PdfCosArray();
                form.AcroForm[PdfNames.CO] = array;
            }

            // Unlike InsertItem, this path has no duplicate check, so the same field can end up at
            // two indices.
            array[index] = newItem.FieldDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // The same index is removed from the list and the CO array.
            base.RemoveItem(index);
            (form.AcroForm[PdfNames.CO] as PdfCosArray).RemoveAt(index);
        }

        protected override void ClearItems()
        {
            // Clearing removes the CO entry entirely rather than emptying it, and the next
            // InsertItem or SetItem recreates it.
            form.AcroForm[PdfNames.CO] = null;
            base.ClearItems();
        }
    }

    public class PdfCheckBoxField : PdfField
    {
        public PdfCheckBoxField(string name)
            : base(name)
        {
            ValidateName(name);

            this.Type = PdfFieldType.CheckBox;
            this.FieldDictionary[PdfNames.FT] = PdfNames.Btn;
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            // The field starts unchecked, with AS and V both Off. The 0,0,1,1 Rect gives a
            // one-unit box, and F 4 sets the PDF Print annotation flag.
            this.FieldDictionary[PdfNames.H] = PdfNames.I;
            this.FieldDictionary[PdfNames.AS] = PdfNames.Off;
            this.FieldDictionary[PdfNames.V] = PdfNames.Off;
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);

            PdfCosDictionary bs = new PdfCosDictionary();
            bs[PdfNames.S] = PdfNames.S;
            bs[PdfNames.W] = new PdfCosNumber(1.0);

            this.FieldDictionary[PdfNames.BS] = bs;

            var npCosDictionary = new PdfCosDictionary();
            // Yes becomes a key in the normal appearance dictionary, naming the on state alongside
            // Off.
            npCosDictionary[PdfNames.Yes] = PdfCosNull.OpenActivity;

            var apCosDictionary = new PdfCosDictionary();
            apCosDictionary[PdfNames.N] = npCosDictionary;

            this.FieldDictionary[PdfNames.AP] = apCosDictionary;

            // The helper's return value replaces the field dictionary, and this has to happen
            // before CreateWidgets runs.
            this.fieldDictionary = IndirectObjectHelper.RegisterIndirectObject(this.FieldDictionary);

            this.CreateWidgets();

            // This constructor uses Widgets[0] directly. Its 1×1 appearances match the one-unit
            // Rect set above.
            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);

            (this.Widgets[0] as PdfCheckBoxWidget).CheckedStateNormalAppearance = new Annotations.PdfAnnotationAppearance(1, 1);
            (this.Widgets[0] as PdfCheckBoxWidget).UncheckedStateNormalAppearance = new Annotations.PdfAnnotationAppearance(1, 1);
        }

        /// <summary>
        /// Wraps an existing dictionary. The name is stored and the dictionary registered only when
        /// inheritName is true.
        /// </summary>
        internal PdfCheckBoxField(string name, PdfCosDictionary dictionary, bool inheritName)
            : base(name)
        {
            this.Type = PdfFieldType.CheckBox;
            this.FieldDictionary = dictionary;

            if (inheritName)
            {
                this.name = name;
                this.fieldDictionary = IndirectObjectHelper.RegisterIndirectObject(this.FieldDictionary);
            }

            this.CreateWidgets();
        }
        
        public bool Checked
        {
            // The getter ORs all widget states, so one checked widget is enough to return true,
            // and a field with no widgets reports false.
            get
            {
                bool result = false;

                for (int i = 0; i < Widgets.Count; i++)
                {
                    PdfCheckBoxWidget widget = Widgets[i] as PdfCheckBoxWidget;

                    result = result || widget.Checked;
                }

                return result;
            }
            // Every widget receives the same state.
            set
            {
                for (int i = 0; i < Widgets.Count; i++)
                {
                    (Widgets[i] as PdfCheckBoxWidget).Checked = value;
                }
            }
        }

        /// <summary>
        /// Returns the export value of the first checked widget, or an empty string when none is
        /// checked.
        /// </summary>
        protected override object GetFieldValue()
        {
            for (int i = 0; i < Widgets.Count; i++)
            {
                PdfCheckBoxWidget widget = Widgets[i] as PdfCheckBoxWidget;

                if (widget.Checked)
                    return widget.ExportValue;
            }

            return "";
        }

        /// <summary>
        /// Null unchecks every widget and a bool sets every widget. Any other value is matched by
        /// ToString against export values: all widgets are cleared, then only the first match is
        /// checked. For example, "B" with widgets A, B, B checks only the second widget, and no
        /// match leaves everything unchecked.
        /// </summary>
        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                this.Checked = false;
                return;
            }
            else if (value.GetType() == typeof(bool))
            {
                this.Checked = (bool)value;
                return;
            }

            string exportValueToCheck = value.ToString();

            this.Checked = false;
            for (int i = 0; i < Widgets.Count; i++)
            {
                PdfCheckBoxWidget widget = Widgets[i] as PdfCheckBoxWidget;
                if (widget.ExportValue == exportValueToCheck)
                {
                    widget.Checked = true;
                    break;
                }
            }
        }

        protected override void SetFieldDefaultValue(object value)
        {
            // Both operands are object, so == compares references here.
            if (value == this.Value)
                return;

            // DV is written as a name, and null becomes an empty name.
            string exportValue = value != null ? value.ToString() : "";
            this.FieldDictionary[PdfNames.DV] = new PdfCosName(exportValue);
        }

        internal override void ImportFdfField(EmulatorSet formData)
        {
            // ReadOnly is saved and lifted so the Value setter can run on read-only fields, then
            // restored afterwards.
            bool isReadOnly = ReadOnly;

            ReadOnly = false;

            if (formData.Value.Length > 0)
            {
                // A leading slash in name syntax is dropped, so "/Yes" becomes "Yes". An empty
                // value skips the assignment but still reaches the base import.
                int startIndex = formData.Value.StartsWith("/") ? 1 : 0;
                Value = formData.Value.Substring(startIndex);
            }

            ReadOnly = isReadOnly;

            base.ImportFdfField(formData);
        }

        internal override void ImportXfdfField(IconInfo xfaData)
        {
            bool oldReadOnly = ReadOnly;
            ReadOnly = false;
            // Unlike the FDF path, nothing strips a slash here and base import is not called.
            Value = xfaData.Value;
            ReadOnly = oldReadOnly;
        }
    }

    /// <summary>
    /// Adds no behaviour to PdfCheckWidget and only routes each constructor to the matching base
    /// constructor.
    /// </summary>
    public class PdfCheckBoxWidget : PdfCheckWidget
    {
        public PdfCheckBoxWidget()
        {

        }

        internal PdfCheckBoxWidget(PdfCosDictionary dictionary)
            : base(dictionary)
        {

        }
    }
}

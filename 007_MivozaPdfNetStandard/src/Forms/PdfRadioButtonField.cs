using System;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a Radio Button field. This is a field that present radio buttons.
    /// </summary>
    public class PdfRadioButtonField : PdfField
    {
        /// <summary>
        /// Bits of /Ff: Radio is 1 &lt;&lt; 15, NoToggleToOff is 1 &lt;&lt; 14 and RadiosInUnison
        /// is 1 &lt;&lt; 25.
        /// </summary>
        private const int RadioFlag = 32768;
        private const int NoToggleToOffFlag = 16384;
        private const int RadiosInUnisonFlag = 33554432;

        /// <summary>
        /// Creates new instance of PdfRadioButtonField class.
        /// </summary>
        public PdfRadioButtonField(string name) : base(name)
        {
            ValidateName(name);

            Type = PdfFieldType.RadioButton;

            FieldDictionary[PdfNames.FT] = PdfNames.Btn;
            FieldDictionary[PdfNames.T] = new PdfCosString(name);
            // A new field starts in the off state with no kids, and only the Radio flag is set.
            FieldDictionary[PdfNames.V] = PdfNames.Off;
            FieldDictionary[PdfNames.Kids] = new PdfCosArray();

            // Standard configuration for radio buttons
            FieldDictionary[PdfNames.Ff] = new PdfCosNumber(RadioFlag);

            HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
        }

        /// <summary>
        /// Specific realization allow to create wrapper 
        /// for exist elements
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <param name="fieldDictionary">Exist object.</param>
        /// <param name="assignName">Whether the name is assigned to the field.</param>
        internal PdfRadioButtonField(string fieldName, PdfCosDictionary fieldDictionary, bool assignName)
            : base(fieldName)
        {
            ValidateName(fieldName);
            Type = PdfFieldType.RadioButton;
            FieldDictionary = fieldDictionary;

            if (assignName)
            {
                name = fieldName;
                HierarchyRoot = MethodAttribute.BuildFieldHierarchy(FieldDictionary);
            }

            CreateWidgets();
        }

        /// <summary>
        /// If set, exactly one radio buttons shall be selected at all times; selecting the 
        /// currently selected button has no effect. If clear, clicking the selected button 
        /// deselects it, leaving no button selected.
        /// </summary>
        public bool NoToggleToOff
        {
            get
            {
                return (FieldFlags & NoToggleToOffFlag) == NoToggleToOffFlag;
            }
            set
            {
                // Read-modify-write of the whole flag word keeps the Radio bit and other flags
                // intact.
                int flags = FieldFlags;

                if (value)
                {
                    flags = flags | NoToggleToOffFlag;
                }
                else
                {
                    flags = flags & ~NoToggleToOffFlag;
                }

                FieldFlags = flags;
            }
        }

        /// <summary>
        /// If set, a group of radio buttons within a radio button field 
        /// that use the same value for the on state will turn on and off in unison; 
        /// that is if one is checked, they are all checked. If clear, the buttons 
        /// are mutually exclusive (the same behavior as HTML radio buttons).
        /// </summary>
        public bool RadiosInUnison
        {
            get
            {
                return (FieldFlags & RadiosInUnisonFlag) == RadiosInUnisonFlag;
            }
            set
            {
                int flags = FieldFlags;

                if (value)
                {
                    flags = flags | RadiosInUnisonFlag;
                }
                else
                {
                    flags = flags & ~RadiosInUnisonFlag;
                }

                FieldFlags = flags;
            }
        }

        /// <summary>
        /// Gets the zero-based index of the selected radio button widget. If none of the widgets is selected,
        /// returns -1;
        /// Get or set the currently selected item in the collection. 
        /// -1 is returned if no item is selected. 
        /// Setting this property to value -1 unselects all items.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                int index = -1;
                // The first checked widget wins. If several are checked, the lowest index is
                // returned.
                for (int i = 0; i < Widgets.Count; i++)
                {
                    if ((Widgets[i] as PdfRadioButtonWidget).Checked)
                    {
                        index = i;
                        break;
                    }
                }

                return index;
            }
            set
            {
                // Valid range is -1 to Count - 1. On a field without widgets only -1 is accepted.
                if (value < -1 || value >= Widgets.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex is out of range.");
                }

                if (value == -1)
                {
                    Checked = false;
                    return;
                }

                (Widgets[value] as PdfRadioButtonWidget).Checked = true;
            }
        }

        /// <summary>
        /// Gets or sets the selected value of radio button field.
        /// </summary>
        internal string SelectedValue
        {
            get
            {
                if (SelectedIndex != -1)
                {
                    return (Widgets[SelectedIndex] as PdfCheckWidget).ExportValue;
                }

                return null;
            }
            set
            {
                // Null or the off-state name "Off" clears the selection.
                if (value == null || value == "Off")
                {
                    SelectedIndex = -1;
                    return;
                }

                bool found = false;
                // With duplicate export values, the first matching widget is selected.
                for (int i = 0; i < Widgets.Count; i++)
                {
                    if ((Widgets[i] as PdfCheckWidget).ExportValue == value)
                    {
                        SelectedIndex = i;
                        found = true;

                        break;
                    }
                }

                if (!found)
                {
                    // An unknown non-empty value throws; an empty string quietly clears the
                    // selection.
                    if (value != string.Empty)
                    {
                        throw new ArgumentOutOfRangeException("SelectedValue", "Field \"" + Name + "\" does not contain the value \"" + value + "\"");
                    }

                    SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether any of the radio buttons is selected.
        /// </summary>
        public bool Checked
        {
            get
            {
                bool isChecked = false;

                for (int i = 0; i < Widgets.Count; i++)
                {
                    PdfRadioButtonWidget w = Widgets[i] as PdfRadioButtonWidget;
                    isChecked = isChecked || w.Checked;
                }

                return isChecked;
            }
            set
            {
                // Applies to every widget, so true checks all of them.
                for (int i = 0; i < Widgets.Count; i++)
                {
                    (Widgets[i] as PdfRadioButtonWidget).Checked = value;
                }
            }
        }

        /// <summary>
        /// Gets the value of this field.
        /// May return String or Boolean value depending on field type.
        /// </summary>
        protected override object GetFieldValue()
        {
            for (int i = 0; i < Widgets.Count; i++)
            {
                PdfRadioButtonWidget w = Widgets[i] as PdfRadioButtonWidget;

                if (w.Checked)
                {
                    return w.ExportValue;
                }
            }

            // No checked widget gives an empty string here, whereas SelectedValue gives null.
            return "";
        }

        /// <summary>
        /// Sets the value of this field. May be a Boolean or String. Other types are converted to String.
        /// </summary>
        protected override void SetFieldValue(object value)
        {
            if (value == null)
            {
                Checked = false;
                return;
            }

            // Only an exact bool is treated this way; true checks every widget.
            if (value.GetType() == typeof(bool))
            {
                Checked = (bool)value;
                return;
            }

            string stringValue = value.ToString();

            // Cleared first, so an unmatched value leaves nothing checked, and unlike
            // SelectedValue no exception is thrown.
            Checked = false;

            for (int i = 0; i < Widgets.Count; i++)
            {
                PdfRadioButtonWidget w = Widgets[i] as PdfRadioButtonWidget;

                if (w.ExportValue == stringValue)
                {
                    w.Checked = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the default value of this field. Values are converted to String.
        /// </summary>
        protected override void SetFieldDefaultValue(object value)
        {
            if (value != Value)
            {
                string stringValue = value != null ? value.ToString() : "";

                FieldDictionary[PdfNames.DV] = new PdfCosName(stringValue);
            }
        }

        /// <summary>
        /// Updates the value of the field using export value.
        /// </summary>
        /// <param name="fieldData">The imported data for the field.</param>
        internal override void ImportFdfField(EmulatorSet fieldData)
        {
            // ReadOnly is lifted around the assignment and restored, so the imported value applies
            // to read-only fields as well.
            bool valueReadOnly = ReadOnly;
            ReadOnly = false;

            if (fieldData.Value.Length > 0)
            {
                // A leading slash from a name value is stripped: "/Yes" becomes "Yes". An empty
                // value changes nothing.
                int start = fieldData.Value.StartsWith(@"/") ? 1 : 0;
                SelectedValue = fieldData.Value.Substring(start);
            }

            ReadOnly = valueReadOnly;

            // Call the base class before changing the field to
            // RadiosInUnison and NoToggleToOff
            base.ImportFdfField(fieldData);

            // long.MaxValue marks a flag entry as absent. A full flag set replaces NoToggleToOff
            // outright and skips the set/clear entries. Otherwise the set mask applies first and
            // the clear mask second, so clear wins when both name the bit.
            if (fieldData.FieldFlags != long.MaxValue)
            {
                NoToggleToOff = (fieldData.FieldFlags & NoToggleToOffFlag) == NoToggleToOffFlag;
                return;
            }
            else if (fieldData.SetFieldFlags != long.MaxValue)
            {
                NoToggleToOff = NoToggleToOff || (fieldData.SetFieldFlags & NoToggleToOffFlag) == NoToggleToOffFlag;
            }

            if (fieldData.ClearFieldFlags != long.MaxValue)
            {
                NoToggleToOff = ((fieldData.ClearFieldFlags & NoToggleToOffFlag) == NoToggleToOffFlag) ? false : NoToggleToOff;
            }
        }

        /// <summary>
        /// Loads the value (radio button's export value) of the field from XFA data.
        /// </summary>
        internal override void ImportXfdfField(IconInfo xfaData)
        {
            bool valueReadOnly = ReadOnly;
            ReadOnly = false;
            // Same rules as SelectedValue: null or "Off" clears, and an unknown non-empty value
            // throws.
            SelectedValue = xfaData.Value;
            ReadOnly = valueReadOnly;
        }
    }
}

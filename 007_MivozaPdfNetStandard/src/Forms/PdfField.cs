/*
 * Base model of an interactive form field, kept as a view over its COS field dictionary. Flag
 * properties read and write bits of /Ff, the values map to /V and /DV, and the JavaScript actions
 * map to /AA entries. Assigning FieldDictionary derives the dotted name from the /Parent chain and
 * loads the actions. CreateWidgets then wraps either the merged dictionary or each /Kids entry in
 * a widget class chosen by Type, so Type must be set first. Renaming goes through the owning
 * form's field tree, and the import methods apply FDF flags and values; PdfComboBoxField extends
 * the FDF import.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents interactive form field.
    /// </summary>
    public class PdfField
    {
        /// <summary>
        /// Dictionary this field reads and writes; when the field is merged with its widget, it is
        /// also the widget annotation dictionary.
        /// </summary>
        internal PdfCosDictionary fieldDictionary;
        /// <summary>
        /// Exposed as HierarchyRoot; holds the dictionary returned by
        /// MethodAttribute.BuildFieldHierarchy.
        /// </summary>
        PdfCosDictionary originalDictionary;
        protected bool updateInProgress;
        PdfForm form;
        PdfFieldWidgetCollection widgets;
        PdfFieldType fieldType;
        /// <summary>
        /// Dotted, fully qualified name such as address.city, set from the /T chain or by Name.
        /// </summary>
        protected string name;
        protected object value;
        protected object defaultValue;
        /// <summary>
        /// Cached wrappers for the /AA entries /K, /F, /V and /C; LoadActions fills them, and the
        /// action properties keep them in step with the dictionary.
        /// </summary>
        PdfJavaScriptAction keyPressAction;
        PdfJavaScriptAction formatAction;
        PdfJavaScriptAction validateAction;
        PdfJavaScriptAction calculateAction;

        /// <summary>
        /// Creates new instance of the <see cref="PdfField"/> class.
        /// </summary>
        internal PdfField(string fieldName)
        {
            name = fieldName;

            widgets = new PdfFieldWidgetCollection(this);

            fieldType = PdfFieldType.Unknown;

            // Starts as an empty dictionary, which constructors either fill in place or replace
            // through the FieldDictionary setter.
            fieldDictionary = new PdfCosDictionaryContainer();
        }

        internal PdfCosDictionary FieldDictionary
        {
            get
            {
                return fieldDictionary;
            }
            set
            {
                fieldDictionary = value;

                // Walks from this dictionary up through /Parent, prepending each /T followed by a
                // dot: a widget with /T city under a parent with /T address yields address.city.
                // An empty /T ends the walk, except on the first dictionary, so a nameless widget
                // takes its parent's name.
                string propStoreName = "";

                PdfCosDictionary temp = fieldDictionary;

                bool first = true;

                while (true)
                {
                    string name = temp.GetKeyValueAsString("/T", "");

                    if (name == "" && first == false)
                    {
                        break;
                    }

                    if (propStoreName != "")
                    {
                        propStoreName = name + "." + propStoreName;
                    }
                    else
                    {
                        propStoreName = name;
                    }

                    PdfCosDictionary parent = temp[PdfNames.Parent] as PdfCosDictionary;

                    first = false;

                    if (parent == null)
                    {
                        break;
                    }

                    temp = parent;
                }

                // Stores the joined result as the field's name, then reloads the /AA actions from
                // the new dictionary.
                name = propStoreName;

                LoadActions();
            }
        }

        internal PdfCosDictionary HierarchyRoot
        {
            get
            {
                return originalDictionary;
            }
            set
            {
                originalDictionary = value;
            }
        }

        internal List<PdfCosDictionary> FieldPath
        {
            get
            {
                // Lists the dictionaries from the topmost ancestor below the form root down to
                // this field. The walk stops at the first parent holding a /Fields array, and that
                // parent is left out. For field F under P under a dictionary with /Fields, the
                // result is [P, F].
                var fieldPath = new List<PdfCosDictionary>();

                fieldPath.Add(fieldDictionary);

                var parent = fieldDictionary;

                while (true)
                {
                    var parentField = parent[PdfNames.Parent] as PdfCosDictionary;

                    if (parentField == null)
                    {
                        break;
                    }

                    parent = parentField;

                    if (parent[PdfNames.Fields] is PdfCosArray)
                    {
                        break;
                    }

                    fieldPath.Insert(0, parent);
                }

                return fieldPath;
            }
        }

        internal int FieldFlags
        {
            get
            {
                // /Ff defaults to 0 when absent; the setter always writes a new number object,
                // even for 0.
                return fieldDictionary.GetKeyValueAsInt("/Ff", 0);
            }
            set
            {
                fieldDictionary[PdfNames.Ff] = new PdfCosNumber(value);
            }
        }

        internal bool UpdateInProgress
        {
            get
            {
                return updateInProgress;
            }
            set
            {
                updateInProgress = value;
            }
        }

        #region Public properties

        /// <summary>
        /// Gets the form that the field belongs to.
        /// </summary>
        public PdfForm Form
        {
            get
            {
                return form;
            }
            internal set
            {
                form = value;
            }
        }

        /// <summary>
        /// Gets a collection of widget annotations belonging to the field.
        /// </summary>
        public PdfFieldWidgetCollection Widgets
        {
            get
            {
                return widgets;
            }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public PdfFieldType Type
        {
            get
            {
                return fieldType;
            }
            internal set
            {
                fieldType = value;
            }
        }

        /// <summary>
        /// Gets or sets the name which uniquely identifies the field.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Validation runs before any change, so an invalid name leaves the field, its
                // dictionary and the form untouched.
                ValidateName(value);

                if (Form != null)
                {
                    // When the form already has a field under the new name, this field is removed
                    // from the form's field collection and from each page's, using RemoveItemOnly,
                    // before the tree is updated.
                    PdfField existingField = Form.Fields[value];

                    if (existingField != null)
                    {
                        Form.Fields.RemoveItemOnly(this);

                        for (int pageIndex = 0; pageIndex < Form.Document.Pages.Count; pageIndex++)
                        {
                            Form.Document.Pages[pageIndex].Fields.RemoveItemOnly(this);
                        }
                    }

                    // The field leaves the form's field tree before /T changes and is re-added
                    // under the new value after the hierarchy is rebuilt. name itself is assigned
                    // last, so these calls still see the old Name.
                    Form.RemoveFromFieldTree(this);
                }

                FieldDictionary[PdfNames.T] = new PdfCosString(value);

                originalDictionary = MethodAttribute.BuildFieldHierarchy(fieldDictionary);

                if (Form != null)
                {
                    Form.AddToFieldTree(this, value);
                }

                name = value;
            }
        }

        /// <summary>
        /// Gets or sets value of the field.
        /// </summary>
        public object Value
        {
            get
            {
                // Value and DefaultValue delegate to the virtual get and set methods, so a
                // subclass changes how values are stored without touching these properties.
                return GetFieldValue();
            }
            set
            {
                SetFieldValue(value);
            }
        }

        /// <summary>
        /// Gets or sets default value of the field.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return GetFieldDefaultValue();
            }
            set
            {
                SetFieldDefaultValue(value);
            }
        }

        /// <summary>
        /// This text is also known as mouse hover text or tooltip. Use this text for accessibility tools.
        /// </summary>
        public virtual string AlternateName
        {
            get
            {
                return fieldDictionary.GetKeyValueAsString("/TU", null);
            }
            set
            {
                // Writes only when the value differs; assigning null stores a null entry under
                // /TU.
                if (value != AlternateName)
                {
                    if (value != null)
                    {
                        fieldDictionary[PdfNames.TU] = new PdfCosString(value);
                    }
                    else
                    {
                        fieldDictionary[PdfNames.TU] = null;
                    }
                }
            }
        }
 
        /// <summary>
        /// Gets or sets the mapping name of the field.
        /// </summary>
        public string MappingName
        {
            get
            {
                return fieldDictionary.GetKeyValueAsString("/TM", null);
            }
            set
            {
                if (value != MappingName)
                {
                    if (value != null)
                    {
                        fieldDictionary[PdfNames.TM] = new PdfCosString(value);
                    }
                    else
                    {
                        fieldDictionary[PdfNames.TM] = null;
                    }
                }
            }
        }
 
        /// <summary>
        /// Indicates whether the field value can be modified by the viewer application.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Bits 0, 1 and 2 of /Ff are ReadOnly, Required and NoExport, so /Ff 5 reads as
                // read-only, not required and not exported.
                return (FieldFlags & (1 << 0)) == (1 << 0);
            }
            set
            {
                int flags = FieldFlags;

                if (value == true)
                {
                    flags |= (1 << 0);
                }
                else
                {
                    flags &= ~(1 << 0);
                }

                FieldFlags = flags;
            }
        }

        /// <summary>
        /// Indicates whether the field value is required to be completed before the form is submitted.
        /// </summary>
        public bool Required
        {
            get
            {
                return (FieldFlags & (1 << 1)) == (1 << 1);
            }
            set
            {
                int flags = FieldFlags;

                if (value == true)
                {
                    flags |= (1 << 1);
                }
                else
                {
                    flags &= ~(1 << 1);
                }

                FieldFlags = flags;
            }
        }

        /// <summary>
        /// Indicates whether the value will be exported to the form data stream or omitted when the form is submitted.
        /// </summary>
        public bool Export
        {
            get
            {
                // Export is the inverse of bit 2: assigning false sets the bit, and assigning true
                // clears it.
                return !((FieldFlags & (1 << 2)) == (1 << 2));
            }
            set
            {
                int flags = FieldFlags;

                if (value == false)
                {
                    flags |= (1 << 2);
                }
                else
                {
                    flags &= ~(1 << 2);
                }

                FieldFlags = flags;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PdfJavaScriptAction"/> object that represents a JavaScript keystroke event action for the form field.
        /// </summary>
        public PdfJavaScriptAction KeyPressAction
        {
            get 
            {
                return keyPressAction;
            }
            set 
            {
                keyPressAction = value;

                // The matching /AA entry is written or cleared through SetAdditionalAction, under
                // /K, /F, /V or /C respectively.
                SetAdditionalAction("/K", keyPressAction);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PdfJavaScriptAction"/> object that represents a JavaScript format event action for the form field.
        /// </summary>
        public PdfJavaScriptAction FormatAction
        {
            get 
            {
                return formatAction;
            }
            set 
            {
                formatAction = value;

                SetAdditionalAction("/F", formatAction);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PdfJavaScriptAction"/> object that represents a JavaScript validate event action for the form field.
        /// </summary>
        public PdfJavaScriptAction ValidateAction
        {
            get 
            { 
                return validateAction;
            }
            set 
            {
                validateAction = value;

                SetAdditionalAction("/V", validateAction);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PdfJavaScriptAction"/> object that represents a JavaScript calculate event action for the form field.
        /// </summary>
        public PdfJavaScriptAction CalculateAction
        {
            get 
            {
                return calculateAction;
            }
            set 
            {
                calculateAction = value;

                SetAdditionalAction("/C", calculateAction);
            }
        }

        #endregion

        #region Protected methods

        protected virtual object GetFieldValue()
        {
            // Returns /V as a string, or an empty string when absent.
            return fieldDictionary.GetKeyValueAsString("/V", "");
        }

        protected virtual void SetFieldValue(object value)
        {
            if (value != Value)
            {
                // null is stored as an empty /V string, and any other value as its ToString()
                // result.
                string fieldValue = value != null ? value.ToString() : "";
                fieldDictionary[PdfNames.V] = new PdfCosString(fieldValue);
            }
        }

        protected virtual object GetFieldDefaultValue()
        {
            return fieldDictionary.GetKeyValueAsString("/DV", "");
        }

        protected virtual void SetFieldDefaultValue(object value)
        {
            if (value != DefaultValue)
            {
                string fieldValue = value != null ? value.ToString() : "";
                fieldDictionary[PdfNames.DV] = new PdfCosString(fieldValue);
            }
        }

        #endregion

        #region Internal methods

        protected internal virtual void CreateAppearance()
        { }

        internal void SeparateWidget()
        {
            // Only a merged field, whose dictionary is also its widget annotation, is split. The
            // widget's position in its page's annotations is captured first, so the same index in
            // the page's /Annots can be pointed at the dictionary that
            // MethodAttribute.SeparateWidget returns. A null result changes nothing, and without a
            // page (index -1) only the widget is repointed.
            if (fieldDictionary.GetKeyValueAsString("/Subtype", "") == "/Widget")
            {
                int pageIndex = -1;

                if (widgets[0].Page != null)
                {
                    if (widgets[0].Page.Annotations != null)
                    {
                        pageIndex = widgets[0].Page.Annotations.IndexOf(widgets[0]);
                    }
                }

                PdfCosDictionary inheritedValueDictionary = MethodAttribute.SeparateWidget(fieldDictionary);

                if (inheritedValueDictionary != null)
                {
                    widgets[0].ViewProcess = inheritedValueDictionary;

                    if (pageIndex != -1)
                    {
                        (widgets[0].Page.ContentStreamContainer[PdfNames.Annots] as PdfCosArray)[pageIndex] = inheritedValueDictionary;
                    }
                }
            }
        }

        internal void ValidateName(string fieldName)
        {
            // null and empty names throw ArgumentNullException. Each dot-separated segment must
            // contain a non-whitespace character, so a.b passes while a..b, .a, a. and a. .b throw
            // ArgumentException.
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentNullException("name", "Name cannot be null or empty.");
            }

            string[] hierarchicalNames = fieldName.Split('.');

            foreach (string part in hierarchicalNames)
            {
                if (part.Trim() == "")
                {
                    throw new ArgumentException("Invalid field name \"" + fieldName + "\". Empty string is not allowed between dots (.)", "name");
                }
            }
        }

        internal void CreateWidgets()
        {
            // A merged dictionary becomes one widget over itself. Otherwise each /Kids entry
            // becomes a widget, and a field without /Kids gets none.
            if (fieldDictionary.GetKeyValueAsString("/Subtype", "") == "/Widget")
            {
                PdfFieldWidget widget = CreateWidget(fieldDictionary);

                widgets.Add(widget);
            }
            else
            {
                PdfCosArray kids = fieldDictionary[PdfNames.Kids] as PdfCosArray;

                if (kids != null)
                {
                    for (int partitionIndex = 0; partitionIndex < kids.Length; partitionIndex++)
                    {
                        PdfCosDictionary partition = kids[partitionIndex] as PdfCosDictionary;

                        PdfFieldWidget widget = CreateWidget(partition);

                        widgets.Add(widget);
                    }
                }
            }
        }

        #endregion Internal methods

        #region Private methods

        PdfFieldWidget CreateWidget(PdfCosDictionary widgetDictionary)
        {
            PdfFieldWidget widget = null;

            // The widget class follows fieldType, so Type has to be assigned before CreateWidgets
            // runs. Unknown gets the base PdfFieldWidget, and a type not listed leaves the result
            // null.
            switch (fieldType)
            {
                case PdfFieldType.TextBox:
                    widget = new PdfTextBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.PushButton:
                    widget = new PdfPushButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.CheckBox:
                    widget = new PdfCheckBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.RadioButton:
                    widget = new PdfRadioButtonWidget(widgetDictionary);
                    break;
                case PdfFieldType.ComboBox:
                    widget = new PdfComboBoxWidget(widgetDictionary);
                    break;
                case PdfFieldType.ListBox:
                    widget = new PdfListBoxWidget(widgetDictionary);
                    break;

                case PdfFieldType.Signature:
                    widget = new PdfSignatureWidget(widgetDictionary);
                    break;

                case PdfFieldType.Unknown:
                    widget = new PdfFieldWidget(widgetDictionary);
                    break;
            }

            return widget;
        }

        private void LoadActions()
        {
            // Reads the /AA entries /C, /F, /V and /K into wrappers; an entry that is absent or
            // not a dictionary leaves its cached action unchanged.
            PdfCosDictionary actions = FieldDictionary[PdfNames.AA] as PdfCosDictionary;

            if (actions != null)
            {
                PdfCosDictionary calculate = actions[PdfNames.C] as PdfCosDictionary;

                if (calculate != null)
                {
                    calculateAction = new PdfJavaScriptAction(calculate);
                }

                PdfCosDictionary format = actions[PdfNames.F] as PdfCosDictionary;

                if (format != null)
                {
                    formatAction = new PdfJavaScriptAction(format);
                }

                PdfCosDictionary validate = actions[PdfNames.V] as PdfCosDictionary;

                if (validate != null)
                {
                    validateAction = new PdfJavaScriptAction(validate);
                }

                PdfCosDictionary keyPress = actions[PdfNames.K] as PdfCosDictionary;

                if (keyPress != null)
                {
                    keyPressAction = new PdfJavaScriptAction(keyPress);
                }
            }
        }

        private void SetAdditionalAction(string key, PdfAction action)
        {
            PdfCosDictionary actions;

            // A non-null action is stored under key, creating /AA when needed. null removes the
            // key and drops /AA entirely once it reports no entries.
            if (action != null)
            {
                actions = FieldDictionary[PdfNames.AA] as PdfCosDictionary;

                if (actions == null)
                {
                    actions = new PdfCosDictionary();
                    FieldDictionary[PdfNames.AA] = actions;
                }

                actions[key] = action.CosAction;
            }
            else
            {
                actions = FieldDictionary[PdfNames.AA] as PdfCosDictionary;

                if (actions != null)
                {
                    // Remove action.
                    actions[key] = null;

                    if (actions.Count == 0)
                    {
                        FieldDictionary[PdfNames.AA] = null;
                    }
                }
            }
        }

        #endregion Private methods

        /// <summary>
        /// <see cref="PdfField"/>: ApplyConfiguration.
        /// </summary>
        internal virtual void ImportFdfField(Mivoza.Pdf.NetStandard.EmulatorSet settings)
        {
            // FieldFlags replaces ReadOnly, Required and Export outright and returns. Otherwise
            // SetFieldFlags can only turn ReadOnly and Required on and Export off, and
            // ClearFieldFlags then reverses those. long.MaxValue in any of the three means its
            // step is skipped. For example SetFieldFlags 3 on a plain field makes it read-only and
            // required.
            if (settings.FieldFlags != long.MaxValue)
            {
                ReadOnly = (settings.FieldFlags & (1 << 0)) == (1 << 0);
                Required = (settings.FieldFlags & (1 << 1)) == (1 << 1);
                Export = !((settings.FieldFlags & (1 << 2)) == (1 << 2));
                return;
            }
            else if (settings.SetFieldFlags != long.MaxValue)
            {
                ReadOnly = ReadOnly || (settings.SetFieldFlags & (1 << 0)) == (1 << 0);
                Required = Required || (settings.SetFieldFlags & (1 << 1)) == (1 << 1);
                Export = Export && !((settings.SetFieldFlags & (1 << 2)) == (1 << 2));
            }

            // Runs after the set step, so a clear wins: set 1 and clear 1 leaves ReadOnly false.
            if (settings.ClearFieldFlags != long.MaxValue)
            {
                ReadOnly = ReadOnly && !((settings.ClearFieldFlags & (1 << 0)) == (1 << 0));
                Required = Required && !((settings.ClearFieldFlags & (1 << 1)) == (1 << 1));
                Export = Export || (settings.ClearFieldFlags & (1 << 2)) == (1 << 2);
            }
        }

        /// <summary>
        /// <see cref="PdfField"/>: Open from data structure.
        /// </summary>
        internal virtual void ImportXfdfField(Mivoza.Pdf.NetStandard.IconInfo data)
        {
            // Goes through Value, so SetFieldValue, which a subclass may override, decides how
            // data.Value is stored.
            Value = data.Value;
        }
 
        /// <summary>
        /// <see cref="PdfField"/>: Open from data structure.
        /// </summary>
        internal virtual void ImportXmlValues(string[] values)
        {
            // Only the first element is used; an empty array throws IndexOutOfRangeException.
            Value = values[0];
        }
    }
}

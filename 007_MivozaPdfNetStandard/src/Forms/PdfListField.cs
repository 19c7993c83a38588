using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// PdfListField class represents a list or combo box in acro form.
    /// PdfAcroForm.Fields collection stores unique instance of PdfListField for a single list.
    /// </summary>
    public abstract class PdfListField : PdfField
    {
        #region ctor.

        /// <summary>
        /// Creates new instance.
        /// </summary>
        internal PdfListField(string name) : base(name)
        {
            // No selection is represented by selectedIndex -1 together with selectedIndexes null;
            // the item collection is bound to this field, so its edits reach this field's Opt
            // array.
            this.edit = false;
            this.isUnlistedValue = false;
            this.managerLength = new PdfListItemCollection(this);
            this.selectedIndex = -1;
            this.selectedIndexes = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of items in the list field.
        /// </summary>
        public PdfListItemCollection Items
        {
            get { return this.managerLength; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the items of a list box or combo box are sorted in alphabetical order. 
        /// </summary>
        /// <remarks>Default is false</remarks>
        public bool Sort
        {
            get
            {
                // Mask 1 << 19 (524288) in the field flags; setting or clearing it keeps every
                // other flag bit.
                return (this.FieldFlags & (1 << 19)) == (1 << 19);
            }
            set
            {
                int ff = this.FieldFlags;

                if (value)
                    ff |= (1 << 19);
                else
                    ff &= ~(1 << 19);

                this.FieldFlags = ff;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the list changes as the user navigates through the options using the keyboard.
        /// </summary>
        /// <remarks>Default is false</remarks>
        public bool CommitOnSelectionChange
        {
            get
            {
                // Mask 1 << 26 (67108864) in the field flags, changed the same way as Sort.
                return (this.FieldFlags & (1 << 26)) == (1 << 26);
            }
            set
            {
                int ff = this.FieldFlags;

                if (value)
                    ff |= (1 << 26);
                else
                    ff &= ~(1 << 26);

                this.FieldFlags = ff;
            }
        }

        /// <summary>
        /// Shared core of the selectors; it does nothing when the index is unchanged, so the
        /// widgets are not redrawn needlessly.
        /// </summary>
        private int SelectedIndexCore
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                if (this.selectedIndex != value)
                {
                    // selectedIndex is assigned first, because SelectedItem below reads it.
                    this.selectedIndex = value;
                    this.selectedIndexes = value == -1 ? null : new int[] { value };
                    // Calls the base implementation directly, bypassing this class's override, to
                    // store the chosen item's Value (or null for -1) as the field value.
                    base.SetFieldValue(this.selectedIndex != -1 ? this.SelectedItem.Value : null);
                    for (int i = 0; i < this.Widgets.Count; i++)
                        this.Widgets[i].CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Select item by index.        
        /// </summary>
        /// <remarks>Default -1</remarks>
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }

            set
            {
                // Accepts -1 (clear) up to Items.Count - 1; any other value throws before any
                // state changes.
                if (value < -1 || value >= this.managerLength.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", "SelectedIndex can not be lower than -1 or greater than or equal to Items.Count");
                }

                this.isUnlistedValue = false;
                this.SelectedIndexCore = value;

                PdfCosArray iArray = null;
                if (this.selectedIndex >= 0)
                    iArray = new PdfCosArray(new double[] { this.selectedIndex });
                this.FieldDictionary[PdfNames.I] = iArray;
            }
        }

        /// <summary>
        /// Gets or sets indexes of the selected items.
        /// </summary>
        public int[] SelectedIndexes
        {
            get
            {
                return this.selectedIndexes;
            }
            set
            {
                this.isUnlistedValue = false;

                PdfCosArray selIndexArray = null;
                PdfCosArray selValues = null;

                List<int> validIndexes = new List<int>();

                if (null != value)
                {
                    //fixed order of indexes to fit selected order.
                    Array.Sort(value);
                    selIndexArray = new PdfCosArray();
                    selValues = new PdfCosArray();

                    //array may have invalid values.
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] >= 0 && value[i] < this.managerLength.Count)
                        {
                            selIndexArray.Add(new PdfCosNumber(value[i]));
                            selValues.Add(new PdfCosString(this.managerLength[value[i]].Value));
                            validIndexes.Add(value[i]);
                        }
                    }

                    if (selIndexArray.Length == 0)
                        selIndexArray = null;

                    if (selValues.Length == 0)
                        selValues = null;

                    if (validIndexes.Count != 0)
                    {
                        this.selectedIndex = validIndexes[0];
                        this.selectedIndexes = validIndexes.ToArray();
                    }
                    else
                    {
                        this.selectedIndex = -1;
                        this.selectedIndexes = null;
                    }
                }
                else
                {
                    this.selectedIndex = -1;
                    this.selectedIndexes = null;
                }

                // Here V is always written as an array, even for one index, and the value is not
                // routed through SetFieldValue.
                this.FieldDictionary[PdfNames.I] = selIndexArray;
                this.FieldDictionary[PdfNames.V] = selValues;

                for (int i = 0; i < this.Widgets.Count; i++)
                    this.Widgets[i].CreateNormalAppearance();
            }
        }

        /// <summary>
        /// Select item
        /// </summary>
        /// <remarks>Item must exist in Items collecton.</remarks>
        public PdfListItem SelectedItem
        {
            get
            {
                // Returns only the first selected item; the others of a multi-selection are
                // reachable only through SelectedIndexes.
                if (this.selectedIndex == -1)
                    return null;
                return this.managerLength[this.selectedIndex];
            }
            set
            {
                // IndexOf compares by reference, since PdfListItem does not override Equals, so a
                // new item with the same text is rejected; null gives -1 and clears the selection.
                int index = this.managerLength.IndexOf(value);
                if (index == -1 && value != null)
                {
                    throw new ArgumentOutOfRangeException("SelectedItem", "The item does not exist in the field.");
                }

                this.isUnlistedValue = false;
                this.SelectedIndex = index;
            }
        }

        /// <summary>
        /// If list is Combo and Combo is edit the selected value in edit box can be not equal to item.value.
        /// </summary>
        internal string SelectedValue
        {
            get
            {
                // An unlisted value is typed text that matches no item; the stored field value is
                // returned as text, with null shown as an empty string.
                if (this.isUnlistedValue)
                {
                    if (value == null)
                        return "";
                    return value.ToString();
                }
                else
                {
                    if (this.selectedIndex == -1)
                        return null;
                    return this.managerLength[this.selectedIndex].Value;
                }
            }
            set
            {
                // A read-only field ignores every assignment, including null.
                if (!this.ReadOnly)
                {
                    if (null == value)
                    {
                        this.isUnlistedValue = false;
                        this.SelectedIndexCore = -1;
                        return;
                    }

                    bool found = false;
                    for (int i = 0; i < this.managerLength.Count; i++)
                    {
                        // Matches on the exact, case-sensitive Value; the first matching item wins
                        // and goes through SelectedIndex, which also writes I.
                        if (this.managerLength[i].Value == value)
                        {
                            this.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }

                    // No match clears the selection; only an editable field then keeps the text as
                    // an unlisted value, otherwise the text is discarded.
                    if (!found)
                    {
                        this.SelectedIndexCore = -1;
                        if (this.edit)
                        {
                            this.isUnlistedValue = true;
                            base.SetFieldValue(value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Fills Items and the selection once from the existing dictionary; items are appended to
        /// the current collection.
        /// </summary>
        protected internal void PopulateField()
        {
            bool singleSelection = true;

            string val = null;
            List<string> listValues = new List<string>();

            List<int> listIndexes = new List<int>();

            List<int> embededIndexes = new List<int>();

            // V may be a single string or an array of strings; either form is collected into
            // listValues.
            PdfCosString selectedValue = this.FieldDictionary[PdfNames.V] as PdfCosString;
            if (selectedValue != null)
            {
                val = selectedValue.Value;
                // one value, counted against the /I indexes that may come with it
                listValues.Add(val);
            }

            PdfCosArray valueArray = this.FieldDictionary[PdfNames.V] as PdfCosArray;

            if (valueArray != null)
            {
                singleSelection = false;
                for (int i = 0; i < valueArray.Length; i++)
                {
                    selectedValue = valueArray[i] as PdfCosString;
                    if (selectedValue != null)
                    {
                        listValues.Add(selectedValue.Value);
                    }
                }
            }

            PdfCosArray indexArray = this.FieldDictionary[PdfNames.I] as PdfCosArray;

            if (indexArray != null)
            {
                singleSelection = false;
                listIndexes.AddRange(indexArray.ToIntArray());
            }

            if (listIndexes.Count != listValues.Count)
            {
                //do not trust it.
                listIndexes.Clear();
            }

            // The edit flag, mask 1 << 18, decides later whether SelectedValue may keep unlisted
            // text.
            this.edit = (this.FieldFlags & (1 << 18)) == (1 << 18);
            // While loading, adding items does not write back into Opt, which is being read here.
            this.managerLength.IsLoading = true;

            PdfCosArray opt = this.FieldDictionary[PdfNames.Opt] as PdfCosArray;
            if (null != opt)
            {
                for (int i = 0; i < opt.Length; i++)
                {

                    PdfListItem item = null;

                    // A pair entry is [export value, display text]: element 0 becomes the item's
                    // Value and element 1 its Name, and a missing half copies the other.
                    PdfCosArray subArray = opt.GetElement(i) as PdfCosArray;
                    if (subArray != null)
                    {
                        string optName = null;
                        string optValue = null;
                        
                        PdfCosString elem = subArray.GetElement(0) as PdfCosString;
                        if (elem != null)
                        {
                            optName = elem.Value;
                        }                        
                        
                        elem = subArray.GetElement(1) as PdfCosString;
                        if (elem != null)
                        {
                            optValue = elem.Value;
                        }                        

                        if (null == optName)
                            optName = optValue;
                        if (null == optValue)
                            optValue = optName;

                        // An entry with neither string yields no item.
                        if (null != optName && null != optValue)
                            item = new PdfListItem(optValue, optName);
                    }
                    else
                    {
                        // A plain string entry is used as both Value and Name and is rewritten in
                        // place as a pair, matching the form InsertItem writes.
                        PdfCosString exportName = opt.GetElement(i) as PdfCosString;
                        if (exportName != null)
                        {
                            item = new PdfListItem(exportName.Value, exportName.Value);

                            subArray = new PdfCosArray();
                            subArray.Add(new PdfCosString(exportName.Value));
                            subArray.Add(new PdfCosString(exportName.Value));

                            opt[i] = subArray;
                        }
                    }

                    if (item != null)
                    {
                        this.managerLength.Add(item);

                        // With a single string V, every item whose Value equals it sets
                        // selectedIndex, so the last such item wins; selectedIndexes stays null in
                        // this mode.
                        if (singleSelection && item.Value == val)
                        {
                            this.selectedIndex = this.managerLength.Count - 1;
                        }
                        else
                        {
                            if (listIndexes.Contains(this.managerLength.Count - 1))
                            {
                                embededIndexes.Add(this.managerLength.Count - 1);
                            }
                            else if (listValues.Contains(item.Value))
                            {
                                embededIndexes.Add(this.managerLength.Count - 1);
                            }
                        }
                    }
                }
            }

            // Any index or value matches override the single-value result; the first matched item
            // becomes selectedIndex.
            if (embededIndexes.Count > 0)
            {
                this.selectedIndex = embededIndexes[0];
                this.selectedIndexes = embededIndexes.ToArray();
            }

            this.managerLength.IsLoading = false;
        }

        /// <summary>
        /// Maps a generic value to a selection: null clears it, an int selects by index, an int
        /// array selects several, and anything else is matched by its text.
        /// </summary>
        protected override void SetFieldValue(object value)
        {
            if (null == value)
            {
                this.SelectedIndexCore = -1;
                // Also cleared here, because SelectedIndexCore does nothing when the index is
                // already -1.
                this.selectedIndexes = null;
                return;
            }

            if (value is int)
            {
                // Goes through SelectedIndexCore, so unlike SelectedIndex it does not write I.
                this.SelectedIndexCore = (int)value;
                return;
            }

            if (value is int[])
            {
                this.SelectedIndexes = value as int[];
                return;
            }

            this.SelectedValue = value.ToString();
        }

        internal override void ImportXfdfField(IconInfo iconInfo)
        {
            // ReadOnly is lifted for the import because SelectedValue ignores writes to a
            // read-only field; it is restored afterwards.
            bool oldRO = this.ReadOnly;
            this.ReadOnly = false;

            // A single XFDF value goes through SelectedValue; multiple values are mapped to item
            // indexes, and unknown ones are dropped.
            if (iconInfo.Values == null)
            {
                this.SelectedValue = iconInfo.Value;
            }
            else
            {
                List<int> indexes = new List<int>();

                int index = -1;
                for (int i = 0; i < iconInfo.Values.Length; i++)
                {
                    index = this.managerLength.IndexOfValue(iconInfo.Values[i]);
                    if (index != -1)
                        indexes.Add(index);
                }

                // If no value matches, the current selection is left unchanged.
                if (indexes.Count > 0)
                {
                    this.SelectedIndexes = indexes.ToArray();
                }
            }
            this.ReadOnly = oldRO;
        }

        /// <summary>
        /// Same mapping as the multi-value XFDF path: each value is looked up with IndexOfValue,
        /// and nothing changes when none match.
        /// </summary>
        internal override void ImportXmlValues(string[] values)
        {
            bool oldRO = this.ReadOnly;
            this.ReadOnly = false;
            List<int> indexes = new List<int>();

            int index = -1;
            for (int i = 0; i < values.Length; i++)
            {
                index = this.managerLength.IndexOfValue(values[i]);
                if (index != -1)
                    indexes.Add(index);
            }

            if (indexes.Count > 0)
            {
                this.SelectedIndexes = indexes.ToArray();
            }
            this.ReadOnly = oldRO;
        }

        #endregion

        #region Fields

        /// <summary>
        /// True when the selection is free text not found among the items.
        /// </summary>
        protected bool isUnlistedValue;

        /// <summary>
        /// Mirrors the edit field flag; it is set only in PopulateField.
        /// </summary>
        protected bool edit;
        internal PdfListItemCollection managerLength;

        /// <summary>
        /// First selected index, or -1 when none.
        /// </summary>
        protected int selectedIndex;
        /// <summary>
        /// Selected indexes in ascending order, a single element when set through
        /// SelectedIndexCore, or null.
        /// </summary>
        protected int[] selectedIndexes;
        #endregion
    }
}

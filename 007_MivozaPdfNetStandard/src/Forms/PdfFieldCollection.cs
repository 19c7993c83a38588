/*
 * Keeps a list of form fields, either for a whole document form or for one page, and keeps widget
 * annotations, the form's field tree and the AcroForm Fields array in step with it. The Page
 * property picks the mode: with no page the collection is the document list, and with a page it is
 * a page list that passes new fields on to its document's list. The public Add, Insert and Remove
 * calls run through the overrides below. AddToForm and the internal methods ending in Only call
 * the base methods directly, so they change the list without those side effects. Fields are
 * matched by Name, and a field added under a name already in use has its widgets merged into the
 * existing field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    public class PdfFieldCollection : Collection<PdfField>
    {
        // Fields
        private PdfForm m_Form;
        private bool m_isBatchBuild;
        private PdfPage m_Page;

        // Methods
        internal PdfFieldCollection(PdfForm form)
        {
            this.m_Form = form;
            if (form != null)
            {
                // If the AcroForm has no Fields entry, or that entry is not an array, an empty
                // array is stored there.
                PdfCosArray dictionary = form.AcroForm[PdfNames.Fields] as PdfCosArray;
                if (dictionary == null)
                {
                    dictionary = new PdfCosArray();
                    form.AcroForm[PdfNames.Fields] = dictionary;
                }
            }
        }

        /// <summary>
        /// Only the list entry is removed; widgets, page annotations and the field tree stay as
        /// they are, and a field not in the list is ignored.
        /// </summary>
        internal void RemoveItemOnly(PdfField propStoreID)
        {
            int index = this.IndexOf(propStoreID);
            if (index != -1)
            {
                base.RemoveItem(index);
            }
        }

        /// <summary>
        /// Returns the first widget, over all fields in list order, whose ViewProcess equals the
        /// given dictionary, or null when none does.
        /// </summary>
        internal PdfFieldWidget FindWidget(PdfCosDictionary dictionary)
        {
            for (int i = 0; i < this.Count; i++)
            {
                PdfFieldWidgetCollection widgets = this[i].Widgets;
                for (int j = 0; j < widgets.Count; j++)
                {
                    if (widgets[j].ViewProcess == dictionary)
                    {
                        return widgets[j];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Registers the field in the form's field tree, then appends it only if no listed field
        /// has that name; base.InsertItem bypasses the page-only check in the override.
        /// </summary>
        internal void AddToForm(PdfField field)
        {
            if (this.m_Page != null)
            {
                throw new InvalidOperationException("This method can be called only for document Fields.");
            }
            field.Form = this.m_Form;
            this.m_Form.AddToFieldTree(field, field.Name);
            if (this[field.Name] == null)
            {
                base.InsertItem(this.Count, field);
            }
        }

        /// <summary>
        /// Appends with no side effects and skips a field that is already present.
        /// </summary>
        internal void AddItemOnly(PdfField field)
        {
            if (this.IndexOf(field) == -1)
            {
                base.InsertItem(this.Count, field);
            }
        }

        internal void InsertItemOnly(int index, PdfField field)
        {
            if (this.IndexOf(field) == -1)
            {
                base.InsertItem(index, field);
            }
        }

        protected override void InsertItem(int index, PdfField newItem)
        {
            // The document list rejects Add and Insert; its fields arrive through AddToForm.
            if (this.m_Page == null)
            {
                throw new ArgumentException("A form field can be added only to the Fields collection of a PdfPage.");
            }
            for (int i = 0; i < newItem.Widgets.Count; i++)
            {
                // A widget with rotation 0 takes the page's rotation, so on a page rotated 90 it
                // gets 90; any nonzero rotation is kept.
                if (newItem.Widgets[i].Rotation == 0)
                {
                    newItem.Widgets[i].Rotation = this.m_Page.Rotation;
                }
                this.m_Page.Annotations.Add((PdfAnnotation) newItem.Widgets[i]);
            }
            bool flag = false;
            // If the name is already on this page, both fields are split into separate widgets and
            // the new widgets move to the existing field. For example, adding "A" with 2 widgets
            // to a page whose "A" has 1 leaves that field with 3 widgets, and the new field is not
            // listed.
            if (this[newItem.Name] != null)
            {
                newItem.SeparateWidget();
                this[newItem.Name].SeparateWidget();
                for (int j = 0; j < newItem.Widgets.Count; j++)
                {
                    newItem.Widgets[j].Field = null;
                    this[newItem.Name].Widgets.Add(newItem.Widgets[j]);
                }
                flag = true;
            }
            // Otherwise a field with the same name in the document form takes the widgets the same
            // way, and that field is the one listed on this page; an unknown name is registered in
            // the document list.
            if ((this.m_Page.Document != null) && !flag)
            {
                PdfField field = this.m_Page.Document.Form.Fields[newItem.Name];
                if (field != null)
                {
                    newItem.SeparateWidget();
                    field.SeparateWidget();
                    for (int k = 0; k < newItem.Widgets.Count; k++)
                    {
                        newItem.Widgets[k].Field = null;
                        field.Widgets.Add(newItem.Widgets[k]);
                    }
                    newItem = field;
                }
                else
                {
                    this.m_Page.Document.Form.Fields.AddToForm(newItem);
                }
            }
            // Nothing is inserted after a merge on this page, or when the document's field is
            // already listed here.
            if (!flag && (this.IndexOf(newItem) == -1))
            {
                base.InsertItem(index, newItem);
            }
        }

        protected override void RemoveItem(int index)
        {
            PdfField field = base[index];
            if (this.m_Page != null)
            {
                // The loop runs backward because removals shrink the widget list, and it drops
                // only the widgets on this page.
                for (int i = field.Widgets.Count - 1; i >= 0; i--)
                {
                    if (field.Widgets[i].Page == this.m_Page)
                    {
                        bool flag1 = field.Widgets.Remove(field.Widgets[i]);
                    }
                }
                // A field with no widgets left is also removed from the document list.
                if (field.Widgets.Count == 0)
                {
                    if (this.m_Page.Document != null)
                    {
                        bool flag2 = this.m_Page.Document.Form.Fields.Remove(field);
                    }
                }
            }
            else
            {
                // Removing a field from the document list takes each of its widgets off its page's
                // annotations and removes the field from the field tree.
                for (int j = field.Widgets.Count - 1; j >= 0; j--)
                {
                    bool flag3 = field.Widgets[j].Page.Annotations.Remove(field.Widgets[j]);
                }
                this.m_Form.RemoveFromFieldTree(field);
            }
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            int num = this.Count;
            if (this.m_Page != null)
            {
                // RemoveAt goes through RemoveItem, so each page field is detached in turn, last
                // first.
                for (int i = num - 1; i >= 0; i--)
                {
                    this.RemoveAt(i);
                }
            }
            else
            {
                // Each page list is cleared first, and those removals can also remove fields from
                // this list; base.ClearItems then empties what remains without calling RemoveItem.
                for (int j = 0; j < this.m_Form.Document.Pages.Count; j++)
                {
                    if (this.m_Form.Document.Pages[j].Fields != null)
                    {
                        this.m_Form.Document.Pages[j].Fields.Clear();
                    }
                }
            }
            base.ClearItems();
        }

        /// <summary>
        /// Removes the first field with this name through RemoveItem; an unknown name does nothing.
        /// </summary>
        public void Remove(string name)
        {
            PdfField field = this[name];
            if (field != null)
            {
                bool removed = base.Remove(field);
            }
        }

        internal bool BatchBuildAction
        {
            get
            {
                return this.m_isBatchBuild;
            }
            set
            {
                this.m_isBatchBuild = value;
            }
        }

        /// <summary>
        /// A linear scan that returns the first field whose Name equals name, using an ordinal
        /// string comparison, or null.
        /// </summary>
        public PdfField this[string name]
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name == name)
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Setting a page turns this into a page list, and null makes it the document list.
        /// </summary>
        internal PdfPage Page
        {
            get
            {
                return this.m_Page;
            }
            set
            {
                this.m_Page = value;
            }
        }
    }

 

}

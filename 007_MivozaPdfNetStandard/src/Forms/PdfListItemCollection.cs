/*
 * Keeps a list field's items and the Opt array of its field dictionary in step: each insert,
 * replace or remove also edits Opt at the same position, storing an item as the two-string array
 * [Value, Name]. While IsLoading is true the Opt writes are skipped, so PopulateField can fill the
 * list from an Opt it is reading. IndexOfValue gives the position of the first item with a given
 * Value.
 */
using System.Collections.ObjectModel;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents a collection of <see cref="PdfListItem"/>.
    /// </summary>
    public class PdfListItemCollection : Collection<PdfListItem>
    {
        #region Construction

        internal PdfListItemCollection(PdfListField owner)
        {
            this.owner = owner;
        }

        #endregion

        #region Internal  properties

        /// <summary>
        /// Backed by changeable; true means the collection is being filled from Opt.
        /// </summary>
        internal bool IsLoading
        {
            get
            {
                return this.changeable;
            }
            set
            {
                this.changeable = value;
            }
        }

        #endregion

        #region Methods

        protected override void InsertItem(int index, PdfListItem newItem)
        {
            // Outside loading, the owner's field dictionary must already hold an Opt array; the
            // pair is inserted at the same index as the item.
            if (!this.changeable)
            {
                PdfCosArray opt = this.owner.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                PdfCosArray values = new PdfCosArray();

                values.Add(new PdfCosString(newItem.Value));
                values.Add(new PdfCosString(newItem.Name));

                opt.Insert(index, values);
            }
            base.InsertItem(index, newItem);
        }

        protected override void SetItem(int index, PdfListItem newItem)
        {
            if (!this.changeable)
            {
                PdfCosArray opt = this.owner.FieldDictionary[PdfNames.Opt] as PdfCosArray;
                PdfCosArray values = new PdfCosArray();
                values.Add(new PdfCosString(newItem.Value));
                values.Add(new PdfCosString(newItem.Name));

                opt[index] = values;
            }
            base.SetItem(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            if (!this.changeable)
            {
                (this.owner.FieldDictionary[PdfNames.Opt] as PdfCosArray).RemoveAt(index);
            }
            base.RemoveItem(index);
        }

        /// <summary>
        /// Opt is cleared even while loading.
        /// </summary>
        protected override void ClearItems()
        {
            (this.owner.FieldDictionary[PdfNames.Opt] as PdfCosArray).Clear();
            base.ClearItems();
        }

        internal int IndexOfValue(string val)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Exact, case-sensitive comparison; the method returns -1 when no item matches.
                if (base[i].Value == val)
                    return i;
            }
            return -1;
        }

        #endregion

        #region fields

        private PdfListField owner;
        private bool changeable;

        #endregion
    }
}

/*
 * Keeps a Collection of PdfNumberFormat wrappers and a PdfCosArray of their dictionaries in step.
 * The overridden InsertItem, SetItem, RemoveItem and ClearItems change the array along with the
 * list, so Add, Insert, an indexer set, Remove or Clear on the collection also edits the array
 * returned by CosArray.
 */
using System.Collections.ObjectModel;


using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Spatial
{
    /// <summary>
    /// Represents a collection of number format dictionaries. Number formats are used to specify how to format and convert a number to real-world units.
    /// </summary>
    public class PdfNumberFormatCollection : Collection<PdfNumberFormat>
    {
        private PdfCosArray cosNumberFormatCollection;

        public PdfNumberFormatCollection()
        {
            cosNumberFormatCollection = new PdfCosArray();
        }

        internal PdfNumberFormatCollection(PdfCosArray cosArray)
        {
            cosNumberFormatCollection = cosArray;
            // Entries that are not dictionaries get no wrapper. base.InsertItem is called
            // directly, so filling the list does not write dictionaries back into the array that
            // already holds them.
            for (int i = 0; i < cosArray.Length; i++)
            {
                PdfCosDictionary cosNumberTreeEntry = cosArray[i] as PdfCosDictionary;
                if (cosNumberTreeEntry != null)
                {
                    PdfNumberFormat numberFormat = new PdfNumberFormat(cosNumberTreeEntry);
                    base.InsertItem(i, numberFormat);
                }
            }
        }

       
        internal PdfCosArray CosArray
        {
            get
            {
                return cosNumberFormatCollection;
            }
        }
       
        protected override void InsertItem(int index, PdfNumberFormat numberFormat)
        {
            base.InsertItem(index, numberFormat);
            // A dictionary that IndexOf already finds in the array is not inserted a second time.
            if (cosNumberFormatCollection.IndexOf(numberFormat.CosDictionary) == -1)
            {
                cosNumberFormatCollection.Insert(index, numberFormat.CosDictionary);
            }
        }

        protected override void SetItem(int index, PdfNumberFormat viewport)
        {
            // The old dictionary is read before base.SetItem replaces the item. It is then swapped
            // for the new dictionary at the same position in the array.
            var oldDictionary = this[index].CosDictionary;
            base.SetItem(index, viewport);
            int cosIndex = cosNumberFormatCollection.IndexOf(oldDictionary);
            if (cosIndex != -1)
            {
                cosNumberFormatCollection.Remove(oldDictionary);
                cosNumberFormatCollection.Insert(cosIndex, viewport.CosDictionary);
            }
        }

        protected override void RemoveItem(int index)
        {
            // The item is fetched before removal, because afterwards this[index] refers to a
            // different element.
            PdfNumberFormat numberFormat = this[index];
            base.RemoveItem(index);
            cosNumberFormatCollection.Remove(numberFormat.CosDictionary);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            cosNumberFormatCollection.Clear();
        }
    }
}

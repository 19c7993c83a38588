using System.Linq;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents collection of DeviceN colorant's names.
    /// </summary>
    public class PdfDeviceNColorantNameCollection : Collection<string>
    {
        PdfCosArray cosArray;

        internal PdfDeviceNColorantNameCollection(PdfCosArray cosArray)
        {
            this.cosArray = cosArray;

            int index = 0;
            for (int i = 0; i < cosArray.Length; i++)
            {
                var name = cosArray.GetElement(i) as PdfCosName;
                if (name != null)
                {
                    string colorantName = Mivoza.Pdf.NetStandard.StubType.UnescapeName(name.Value.Substring(1));
                    base.InsertItem(index, colorantName);
                    index++;
                }

            }
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="newItem">The item to insert.</param>
        protected override void InsertItem(int index, string newItem)
        {
            base.InsertItem(index, newItem);
            cosArray.Insert(index, new PdfCosName('/' + Mivoza.Pdf.NetStandard.StubType.EscapeName(newItem)));
        }

        /// <summary>
        /// Replaces the item at the specified index with the specified item.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace.</param>
        /// <param name="newItem">The new value for the item at the specified index.</param>
        protected override void SetItem(int index, string newItem)
        {
            base.SetItem(index, newItem);
            cosArray[index] = new PdfCosName('/' + Mivoza.Pdf.NetStandard.StubType.EscapeName(newItem));
        }

        /// <summary>
        /// Removes the item at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            cosArray.RemoveAt(index);
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            cosArray.Clear();
        }
    }
}

/*
 * Keeps a list of node wrappers in step with the "/NA" array of a COS dictionary, so edits made
 * through the collection also change the underlying PDF object. The constructor wraps each
 * dictionary element already in the array and skips any element that is not a dictionary. It adds
 * them with base.InsertItem, which bypasses the override, so loading does not write them into the
 * array a second time. Later inserts, replacements and removals each create the array if it is
 * missing, then update the list and the array side by side.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DNodeCollection : Collection<Pdf3DNode>
    {
        /// <summary>
        /// Owning dictionary whose "/NA" entry is read and rewritten on every change, rather than a
        /// cached array.
        /// </summary>
        PdfCosDictionary _map;

        internal Pdf3DNodeCollection(PdfCosDictionary map)
        {
            _map = map;
            var NA = _map.GetKeyValueAsArray("/NA", null);

            if (NA != null)
            {
                for (int i = 0; i < NA.Length; i++)
                {
                    var NA_i = NA[i] as PdfCosDictionary;
                    if (NA_i != null)
                    {
                        var node = new Pdf3DNode(NA_i);
                        base.InsertItem(this.Count, node);
                    }
                }
            }
        }

        protected override void InsertItem(int index, Pdf3DNode newItem)
        {
            var list = _map.GetKeyValueAsArray("/NA", null);

            if (list == null)
            {
                list = new PdfCosArray();
                _map[PdfNames.NA] = list;
            }

            // If the node's dictionary is already in the array, the insert does nothing, so
            // neither the list nor the array gains a duplicate.
            if (list.IndexOf(newItem.CosDictionary) == -1)
            {
                base.InsertItem(index, newItem);
                list.Insert(index, newItem.CosDictionary);
            }
        }

        protected override void SetItem(int index, Pdf3DNode newItem)
        {
            var list = _map.GetKeyValueAsArray("/NA", null);

            if (list == null)
            {
                list = new PdfCosArray();
                _map[PdfNames.NA] = list;
            }

            base.SetItem(index, newItem);
            // Unlike InsertItem, there is no duplicate check, and the array slot at the same index
            // is overwritten.
            list[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            var removedItem = this[index];
            base.RemoveItem(index);

            var list = _map.GetKeyValueAsArray("/NA", null);

            if (list != null)
            {
                list.Remove(removedItem.CosDictionary);
                // When the last node goes, the "/NA" key is cleared rather than left holding an
                // empty array.
                if (list.Length == 0)
                    _map[PdfNames.NA] = null;
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // The whole "/NA" key is dropped instead of the array being emptied element by
            // element.
            _map[PdfNames.NA] = null;
        }
    }
}

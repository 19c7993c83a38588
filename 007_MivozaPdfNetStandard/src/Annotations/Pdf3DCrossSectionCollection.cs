/*
 * Keeps a list of cross-section wrappers in step with the /SA array of an owning dictionary. The
 * constructor loads the existing array into the list without going through the overridden insert.
 * After that, every insert, replace, remove and clear on the collection is also applied to /SA.
 * The array is created only when the first item is added, and it is removed again when it becomes
 * empty.
 */
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DCrossSectionCollection : Collection<Pdf3DCrossSection>
    {
        PdfCosDictionary dictionary;

        internal Pdf3DCrossSectionCollection(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
            // Writing to Items directly skips InsertItem, so loading does not add the existing
            // dictionaries to /SA a second time. Elements that are not dictionaries are skipped.
            PdfCosArray sectionsArray = dictionary.GetKeyValueAsArray("/SA", null);
            if (sectionsArray != null)
            {
                for (int i = 0; i < sectionsArray.Length; i++)
                {
                    PdfCosDictionary sectionDictionary = sectionsArray[i] as PdfCosDictionary;
                    if (sectionDictionary != null)
                    {
                        Pdf3DCrossSection section = new Pdf3DCrossSection(sectionDictionary);
                        Items.Add(section);
                    }
                }
            }
        }

        protected override void InsertItem(int index, Pdf3DCrossSection newItem)
        {
            // A missing /SA is created here on the first insert and stored in the owning
            // dictionary before use.
            PdfCosArray sectionsArray = dictionary.GetKeyValueAsArray("/SA", null);
            if (sectionsArray == null)
            {
                sectionsArray = new PdfCosArray();
                dictionary[PdfNames.SA] = sectionsArray;
            }
            // If this item's dictionary is already in /SA, the insert is silently ignored, and
            // neither the list nor the array changes. Otherwise both get the item at the same
            // index.
            if (sectionsArray.IndexOf(newItem.CosDictionary) == -1)
            {
                base.InsertItem(index, newItem);
                sectionsArray.Insert(index, newItem.CosDictionary);
            }
        }

        protected override void SetItem(int index, Pdf3DCrossSection newItem)
        {
            PdfCosArray sectionsArray = dictionary.GetKeyValueAsArray("/SA", null);
            if (sectionsArray == null)
            {
                sectionsArray = new PdfCosArray();
                dictionary[PdfNames.SA] = sectionsArray;
            }
            // A replacement changes the same index in both the list and the array. Unlike
            // InsertItem, it does not check for duplicates.
            base.SetItem(index, newItem);
            sectionsArray[index] = newItem.CosDictionary;
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, because after the removal this index
            // points at a different element.
            Pdf3DCrossSection removedItem = this[index];
            base.RemoveItem(index);
            PdfCosArray sectionsArray = dictionary[PdfNames.SA] as PdfCosArray;
            if (sectionsArray != null)
            {
                // The dictionary is removed by identity rather than by index. When the last one
                // goes, /SA is set to null so that no empty array is left behind.
                sectionsArray.Remove(removedItem.CosDictionary);
                if (sectionsArray.Length == 0)
                    dictionary[PdfNames.SA] = null;
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Clearing drops the whole /SA entry rather than emptying the array.
            dictionary[PdfNames.SA] = null;
        }
    }
}

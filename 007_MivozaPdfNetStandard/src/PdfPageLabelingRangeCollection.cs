/*
 * Presents the catalog's /PageLabels number tree as a flat list of ranges. Loading walks any /Kids
 * subtrees depth first and reads each /Nums array as pairs of a page index and a label dictionary.
 * Before any edit, GetNumsArray flattens a tree that has /Kids into a single /Nums array built
 * from the current list. Each edit then changes the list and that array together, with list item i
 * matched to array slots 2i and 2i+1.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfPageLabelingRangeCollection : Collection<PdfPageLabelingRange>
	{
		private PdfCosDictionary _pdfDocumentCatalogDict;

		internal PdfPageLabelingRangeCollection(PdfCosDictionary pdfDocumentCatalogDict)
		{
			_pdfDocumentCatalogDict = pdfDocumentCatalogDict;
			PdfCosDictionary pdfCosDictionary = _pdfDocumentCatalogDict[PdfNames.PageLabels] as PdfCosDictionary;
			if (pdfCosDictionary != null)
			{
				LoadRanges(pdfCosDictionary);
			}
		}

		/// <summary>
		/// Kids are loaded before this node's own Nums, so ranges from child nodes come first in
		/// the list.
		/// </summary>
		private void LoadRanges(PdfCosDictionary pageLabelsDict)
		{
			PdfCosArray pdfCosArray = pageLabelsDict[PdfNames.Kids] as PdfCosArray;
			if (pdfCosArray != null)
			{
				for (int i = 0; i < pdfCosArray.Length; i++)
				{
					PdfCosDictionary pageLabelsDict2 = pdfCosArray[i] as PdfCosDictionary;
					if (pageLabelsDict2 != null)
					{
						LoadRanges(pageLabelsDict2);
					}
				}
			}
			PdfCosArray pdfCosArray2 = pageLabelsDict[PdfNames.Nums] as PdfCosArray;
			if (pdfCosArray2 == null)
			{
				return;
			}
			// Stepping by two while stopping before Length - 1 drops a trailing unpaired key; for
			// example, [0 d0 4 d1] yields two ranges, starting at pages 0 and 4.
			for (int j = 0; j < pdfCosArray2.Length - 1; j += 2)
			{
				int intValue = pdfCosArray2.GetElementAsInt(j);
				PdfPageLabelingRange item = new PdfPageLabelingRange(pdfCosArray2[j + 1] as PdfCosDictionary)
				{
					DocumentPageNumber = intValue
				};
				// base.InsertItem adds the range without writing it back into the Nums array it
				// was read from.
				base.InsertItem(base.Count, item);
			}
		}

		/// <summary>
		/// With createNew set, a missing /PageLabels dictionary and /Nums array are created and
		/// attached; without it, null is returned when none exists.
		/// </summary>
		private PdfCosArray GetNumsArray(bool createNew)
		{
			PdfCosArray pdfCosArray = null;
			PdfCosDictionary pdfCosDictionary = _pdfDocumentCatalogDict[PdfNames.PageLabels] as PdfCosDictionary;
			if (pdfCosDictionary == null && createNew)
			{
				pdfCosDictionary = new PdfCosDictionaryContainer();
				_pdfDocumentCatalogDict[PdfNames.PageLabels] = pdfCosDictionary;
			}
			// A tree with Kids is replaced by a new dictionary whose single Nums array holds the
			// pairs rebuilt from the list, so the flat indices used by the edit methods match the
			// list.
			if (pdfCosDictionary != null && pdfCosDictionary[PdfNames.Kids] is PdfCosArray)
			{
				pdfCosDictionary = new PdfCosDictionaryContainer();
				PdfCosArray flatNums = new PdfCosArray();
				for (int i = 0; i < base.Count; i++)
				{
					flatNums.Insert(2 * i, new PdfCosNumber(base[i].DocumentPageNumber));
					flatNums.Insert(2 * i + 1, base[i].CosDictionary);
				}
				pdfCosDictionary[PdfNames.Nums] = flatNums;
				_pdfDocumentCatalogDict[PdfNames.PageLabels] = pdfCosDictionary;
			}
			if (pdfCosDictionary != null)
			{
				pdfCosArray = (pdfCosDictionary[PdfNames.Nums] as PdfCosArray);
				if (pdfCosArray == null && createNew)
				{
					pdfCosArray = new PdfCosArray();
					pdfCosDictionary[PdfNames.Nums] = pdfCosArray;
				}
			}
			return pdfCosArray;
		}

		protected override void InsertItem(int index, PdfPageLabelingRange newItem)
		{
			if (newItem == null)
			{
				throw new System.ArgumentNullException("PageLabelingRange");
			}
			// The array is fetched, and any tree flattened, before the list changes, so the
			// flattened array mirrors the list before this insert, and the new pair then goes in
			// at 2 * index.
			PdfCosArray pdfCosArray = GetNumsArray(createNew: true);
			base.InsertItem(index, newItem);
			pdfCosArray.Insert(2 * index, new PdfCosNumber(newItem.DocumentPageNumber));
			pdfCosArray.Insert(2 * index + 1, newItem.CosDictionary);
		}

		protected override void SetItem(int index, PdfPageLabelingRange newItem)
		{
			if (newItem == null)
			{
				throw new System.ArgumentNullException("PageLabelingRange");
			}
			PdfCosArray pdfCosArray = GetNumsArray(createNew: true);
			base.SetItem(index, newItem);
			pdfCosArray[2 * index] = new PdfCosNumber(newItem.DocumentPageNumber);
			pdfCosArray[2 * index + 1] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			PdfCosArray pdfCosArray = GetNumsArray(createNew: false);
			base.RemoveItem(index);
			if (pdfCosArray != null)
			{
				// After the key at 2 * index is removed the dictionary shifts into that slot, so
				// the same index is removed twice to drop the whole pair.
				pdfCosArray.RemoveAt(2 * index);
				pdfCosArray.RemoveAt(2 * index);
			}
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			// Without createNew this leaves a catalog that has no page labels untouched instead of
			// creating an empty tree.
			PdfCosArray pdfCosArray = GetNumsArray(createNew: false);
			if (pdfCosArray != null)
			{
				pdfCosArray.Clear();
			}
		}
	}
}

/*
 * Mirrors a list of rich media assets onto a /Names array that stores them as flat name and
 * file-specification pairs. Item i sits at array slots 2i and 2i+1, and every override keeps that
 * mapping. The loading constructor creates the array if it is missing. It skips any pair whose key
 * is not a string or whose value is not a dictionary.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaAssetCollection : Collection<PdfRichMediaAsset>
	{
		private PdfCosDictionary cosDictionary;

		internal PdfRichMediaAssetCollection()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Names] = new PdfCosArray();
		}

		internal PdfRichMediaAssetCollection(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
			PdfCosArray pdfCosArray = this.cosDictionary [PdfNames.Names] as PdfCosArray;
			if (pdfCosArray == null) {
				pdfCosArray = new PdfCosArray();
				this.cosDictionary [PdfNames.Names] = pdfCosArray;
			}
			int index = 0;
			// Length / 2 ignores a trailing unpaired element; for example, 5 elements give 2
			// pairs.
			for (int i = 0; i < pdfCosArray.Length / 2; i++) {
				PdfCosString pdfCosString = pdfCosArray [2 * i] as PdfCosString;
				if (pdfCosString != null) {
					PdfCosDictionary pdfCosDictionary = pdfCosArray [2 * i + 1] as PdfCosDictionary;
					if (pdfCosDictionary != null) {
						PdfRichMediaAsset newItem = new PdfRichMediaAsset (pdfCosString.Value, pdfCosDictionary);
						// Uses the base insert because these pairs are already in the array.
						base.InsertItem (index++, newItem);
					}
				}
			}
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return this.cosDictionary;
			}
		}

		protected override void InsertItem (int index, PdfRichMediaAsset newItem)
		{
			PdfCosArray pdfCosArray = this.cosDictionary [PdfNames.Names] as PdfCosArray;
			// An asset whose file-specification dictionary is already in the array is added
			// neither to the array nor to the list. For index 1, the name goes to slot 2 and the
			// dictionary to slot 3.
			if (pdfCosArray.IndexOf (newItem.FileSpecification.Dictionary) == -1) {
				pdfCosArray.Insert (2 * index, new PdfCosString (newItem.AssetName));
				pdfCosArray.Insert (2 * index + 1, newItem.FileSpecification.Dictionary);
				base.InsertItem (index, newItem);
			}
		}

		protected override void SetItem (int index, PdfRichMediaAsset newItem)
		{
			PdfCosArray pdfCosArray = this.cosDictionary [PdfNames.Names] as PdfCosArray;
			// Replacement is skipped entirely when the new dictionary is already present anywhere
			// in the array, including at this index.
			if (pdfCosArray.IndexOf (newItem.FileSpecification.Dictionary) == -1) {
				pdfCosArray [2 * index] = new PdfCosString (newItem.AssetName);
				pdfCosArray [2 * index + 1] = newItem.FileSpecification.Dictionary;
				base.SetItem (index, newItem);
			}
		}

		protected override void RemoveItem (int index)
		{
			base.RemoveItem (index);
			PdfCosArray pdfCosArray = this.cosDictionary [PdfNames.Names] as PdfCosArray;
			// The value slot is removed first so that slot 2*index still points at the name.
			pdfCosArray.RemoveAt (2 * index + 1);
			pdfCosArray.RemoveAt (2 * index);
		}

		protected override void ClearItems ()
		{
			(this.cosDictionary [PdfNames.Names] as PdfCosArray).Clear ();
			base.ClearItems ();
		}
	}
}

/*
 * Makes a shallow copy of a page dictionary so that a page can be changed without altering the
 * dictionary it came from. ClonePage copies the page dictionary first. It then gives the copy its
 * own Annots array of copied annotation dictionaries and its own Contents array. The order matters
 * because the two array helpers write into whichever dictionary they are given.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	internal class FunctionOptions
	{
		public FunctionOptions()
		{
		}

		internal static PdfCosDictionary ClonePage(PdfCosDictionary targetPdf)
		{
			targetPdf = CloneDictionary(targetPdf);
			CloneAnnotations(targetPdf);
			CloneContents(targetPdf);
			return targetPdf;
		}

		internal static PdfCosDictionary CloneDictionary(PdfCosDictionary sourceDictionary)
		{
			// A container source yields a container copy, so its object number can be carried
			// over.
			var cloneTarget = sourceDictionary is PdfCosDictionaryContainer ? new PdfCosDictionaryContainer() : new PdfCosDictionary();
			if (sourceDictionary is PdfCosDictionaryContainer source)
			{
				// the clone still stands for the object it was read from
				((PdfCosDictionaryContainer)cloneTarget).OriginalObjectNumber = source.OriginalObjectNumber;
			}

			foreach (KeyValuePair<PdfCosName, PdfCosObject> tempVariable in sourceDictionary.Items)
            {
				var element = tempVariable;
				// Values are assigned as they stand, so nested entries are shared with the source
				// unless a later step replaces them.
				cloneTarget[element.Key] = element.Value;
			}

			return cloneTarget;
		}

		internal static void CloneAnnotations(PdfCosDictionary pageDictionary)
		{
			// annots
			var cosAnnots = pageDictionary[PdfNames.Annots] as PdfCosArray;
			if (cosAnnots != null)
			{
				var newAnnots = new PdfCosArray();
				for (var c = 0; c < cosAnnots.Length; c++)
				{
					var cosAnnot = cosAnnots[c] as PdfCosDictionary;
					if (cosAnnot != null)
					{
						cosAnnot = CloneDictionary(cosAnnot);
						newAnnots.Add(cosAnnot);
					}
					else
					{
						// Elements that are neither dictionaries nor ProjectAttribute objects are
						// not carried into the new array.
						var signature = cosAnnots[c] as ProjectAttribute;
						if (signature != null)
						{
							newAnnots.Add(signature);
						}
					}
				}

				pageDictionary[PdfNames.Annots] = newAnnots;
			}
		}

		internal static void CloneContents(PdfCosDictionary pageDictionary)
		{
			// contents
			var cosContents = pageDictionary[PdfNames.Contents] as PdfCosArray;
			// A Contents entry that is not an array, such as a single stream, is left shared with
			// the source.
			if (cosContents != null)
			{
				var newContents = new PdfCosArray();
				for (var c = 0; c < cosContents.Length; c++)
				{
					newContents.Add(cosContents[c]);
				}

				pageDictionary[PdfNames.Contents] = newContents;
			}
		}
	}
}

/*
 * Keeps a list of output intents and a COS array of their dictionaries in step, so each insert,
 * replace, remove or clear applied to the list is repeated on the array at the same index. A
 * collection built from an existing array wraps its dictionaries, and an insert is ignored when
 * the item is already present.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
	public class PdfOutputIntentCollection : Collection<PdfOutputIntent>
	{
		private PdfCosArray _outputIntentArray;

		internal PdfCosArray CosArray
		{
			get
			{
				return _outputIntentArray;
			}
			set
			{
				_outputIntentArray = value;
			}
		}

		public PdfOutputIntentCollection()
		{
			_outputIntentArray = new PdfCosArray();
		}

		/// <summary>
		/// Uses base.InsertItem so that loaded intents are not inserted a second time into the
		/// array they came from; elements that are not dictionaries are skipped.
		/// </summary>
		internal PdfOutputIntentCollection(PdfCosArray outputIntentArray)
		{
			_outputIntentArray = outputIntentArray;
			for (int i = 0; i < outputIntentArray.Length; i++)
			{
				PdfCosDictionary outputIntentDict = outputIntentArray[i] as PdfCosDictionary;
				if (outputIntentDict != null)
				{
					PdfOutputIntent item = new PdfOutputIntent(outputIntentDict);
					base.InsertItem(base.Count, item);
				}
			}
		}

		protected override void InsertItem(int index, PdfOutputIntent newItem)
		{
			// An item that IndexOf already finds is dropped silently, leaving both the list and
			// the array unchanged.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);
				_outputIntentArray.Insert(index, newItem.CosDictionary);
			}
		}

		protected override void SetItem(int index, PdfOutputIntent newItem)
		{
			base.SetItem(index, newItem);
			_outputIntentArray[index] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			_outputIntentArray.RemoveAt(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			_outputIntentArray.Clear();
		}
	}
}

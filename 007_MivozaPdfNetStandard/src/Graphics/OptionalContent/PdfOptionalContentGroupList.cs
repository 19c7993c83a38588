/*
 * Keeps a collection of group wrappers in step with a COS array of their dictionaries, so that
 * adding, replacing, removing or clearing wrappers also edits the array. The loading constructor
 * takes the OCGs array, creating it if missing, and wraps each dictionary entry in it. Entries
 * that are not dictionaries are skipped.
 */
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using System;
	using System.Collections.ObjectModel;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;

	internal class PdfOptionalContentGroupList : Collection<PdfOptionalContentGroup>
	{
		/// <summary>
		/// Can be swapped through CosOCGArray; PdfOptionalContentProperties does this to bind lists
		/// to the ON, OFF and Locked arrays.
		/// </summary>
		private PdfCosArray _ocgArray;

		internal PdfOptionalContentGroupList()
		{
			_ocgArray = new PdfCosArray();
		}

		internal PdfOptionalContentGroupList(PdfCosDictionary cosOCPropertiesDictionary)
		{
			_ocgArray = cosOCPropertiesDictionary[PdfNames.OCGs] as PdfCosArray;
			if (_ocgArray == null)
			{
				_ocgArray = new PdfCosArray();
				cosOCPropertiesDictionary[PdfNames.OCGs] = _ocgArray;
			}

			for (int i = 0; i < _ocgArray.Length; i++)
			{
				PdfCosDictionary ocgDictionary = _ocgArray[i] as PdfCosDictionary;
				if (ocgDictionary != null)
				{
					PdfOptionalContentGroup groupKeyword = new PdfOptionalContentGroup(ocgDictionary);
					// Calls the base method to skip the override, because these dictionaries are
					// already in the array.
					base.InsertItem(this.Count, groupKeyword);
				}
			}
		}

		internal PdfCosArray CosOCGArray
		{
			get
			{
				return _ocgArray;				
			}
			set
			{
				_ocgArray = value;
			}
		}

		protected override void InsertItem(int index, PdfOptionalContentGroup newItem)
		{
			// A duplicate wrapper is not added again, but the array check below still runs.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);
			}

			if (_ocgArray.IndexOf(newItem.CosObject) == -1)
			{
				// Indexes can drift when the array holds non-dictionary entries; with Count 3 and
				// Length 2, index 3 appends.
				if (index > _ocgArray.Length)
				{
					_ocgArray.Add(newItem.CosObject);
				}
				else
				{
					_ocgArray.Insert(index, newItem.CosObject);
				}
			}
		}

		protected override void SetItem(int index, PdfOptionalContentGroup newItem)
		{
			base.SetItem(index, newItem);
			_ocgArray[index] = newItem.CosObject;
		}

		protected override void RemoveItem(int index)
		{
			// Removes by dictionary before the wrapper is dropped, while this[index] still exists.
			_ocgArray.Remove(this[index].CosObject);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			_ocgArray.Clear();
		}

		/// <summary>
		/// Returns the first group whose dictionary matches, or null if none does.
		/// </summary>
		internal PdfOptionalContentGroup GetOptionalContentGroupForCosObject(PdfCosObject cosOCG)
		{
			PdfOptionalContentGroup ocg = null;
			foreach (PdfOptionalContentGroup item in this)
			{
				if (object.Equals(item.CosObject, cosOCG))
				{
					ocg = item;
					break;
				}
			}
			return ocg;
		}
	}
}

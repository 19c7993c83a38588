using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a collection of Rich Media Instances.
	/// </summary>
	public class PdfRichMediaInstanceCollection : Collection<PdfRichMediaInstance>
	{
		private PdfRichMediaConfiguration configuration;

		internal PdfRichMediaInstanceCollection(PdfRichMediaConfiguration configuration, PdfRichMediaAssetCollection assets)
		{
			this.configuration = configuration;
			PdfCosArray instanceArray = configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;

			if (instanceArray == null)
			{
				instanceArray = new PdfCosArray();
				configuration.CosDictionary[PdfNames.Instances] = instanceArray;
			}

			int insertionIndex = 0;

			for (int i = 0; i < instanceArray.Length; i++)
			{
				PdfCosDictionary instanceDictionary = instanceArray[i] as PdfCosDictionary;

				if (instanceDictionary != null)
				{
					PdfRichMediaInstance item = new PdfRichMediaInstance(instanceDictionary, assets);
					base.InsertItem(insertionIndex, item);
					insertionIndex++;
				}
			}
		}

		/// <summary>
		/// Insert the item in the list at the specified index.
		/// </summary>
		/// <param name="index">Position at with to insert the item.</param>
		/// <param name="newItem">The item to insert.</param>
		protected override void InsertItem(int index, PdfRichMediaInstance newItem)
		{
			if (IndexOf(newItem) == -1)
			{
				PdfCosArray instanceArray = configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;

				if (instanceArray == null)
				{
					instanceArray = new PdfCosArray();
					configuration.CosDictionary[PdfNames.Instances] = instanceArray;
				}

				base.InsertItem(index, newItem);
				instanceArray.Insert(index, newItem.CosDictionary);
			}
		}

		/// <summary>
		/// Set the item at the specified index.
		/// </summary>
		/// <param name="index">Position of the item.</param>
		/// <param name="newItem">Item to replace with.</param>
		protected override void SetItem(int index, PdfRichMediaInstance newItem)
		{
			PdfRichMediaInstance previous = Items[index];

			base.SetItem(index, newItem);

			PdfCosArray instanceArray = configuration.CosDictionary[PdfNames.Instances] as PdfCosArray;

			if (instanceArray == null)
			{
				instanceArray = new PdfCosArray();
				configuration.CosDictionary[PdfNames.Instances] = instanceArray;
			}

			instanceArray[index] = newItem.CosDictionary;
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">Position of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			PdfRichMediaInstance previous = Items[index];

			base.RemoveItem(index);
			(configuration.CosDictionary[PdfNames.Instances] as PdfCosArray).RemoveAt(index);
		}

		/// <summary>
		/// Clears the list of items.
		/// </summary>
		protected override void ClearItems()
		{
			configuration.CosDictionary[PdfNames.Instances] = null;
			base.ClearItems();
		}
	}
}

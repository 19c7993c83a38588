using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a collection of Rich Media Configurations.
	/// </summary>
	public class PdfRichMediaConfigurationCollection : Collection<PdfRichMediaConfiguration>
	{
		private PdfRichMediaContent content;

		internal PdfRichMediaConfigurationCollection(PdfRichMediaContent content, PdfRichMediaAssetCollection assets)
		{
			this.content = content;
			PdfCosArray configurationsDictionary = content.CosDictionary[PdfNames.Configurations] as PdfCosArray;

			if (configurationsDictionary == null)
			{
				configurationsDictionary = new PdfCosArray();
				content.CosDictionary[PdfNames.Configurations] = configurationsDictionary;
			}

			int insertionIndex = 0;

			for (int i = 0; i < configurationsDictionary.Length; i++)
			{
				PdfCosDictionary configurationDictionary = configurationsDictionary[i] as PdfCosDictionary;

				if (configurationDictionary != null)
				{
					PdfRichMediaConfiguration item = new PdfRichMediaConfiguration(configurationDictionary, assets);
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
		protected override void InsertItem(int index, PdfRichMediaConfiguration newItem)
		{
			if (IndexOf(newItem) == -1)
			{
				PdfCosArray configurationsDictionary = content.CosDictionary[PdfNames.Configurations] as PdfCosArray;

				if (configurationsDictionary == null)
				{
					configurationsDictionary = new PdfCosArray();
					content.CosDictionary[PdfNames.Configurations] = configurationsDictionary;
				}

				base.InsertItem(index, newItem);
				configurationsDictionary.Insert(index, newItem.CosDictionary);
			}
		}

		/// <summary>
		/// Set the item at the specified index.
		/// </summary>
		/// <param name="index">Position of the item.</param>
		/// <param name="newItem">Item to replace with.</param>
		protected override void SetItem(int index, PdfRichMediaConfiguration newItem)
		{
			PdfRichMediaConfiguration previous = Items[index];

			base.SetItem(index, newItem);

			PdfCosArray configurationsDictionary = content.CosDictionary[PdfNames.Configurations] as PdfCosArray;

			if (configurationsDictionary == null)
			{
				configurationsDictionary = new PdfCosArray();
				content.CosDictionary[PdfNames.Configurations] = configurationsDictionary;
			}

			configurationsDictionary[index] = newItem.CosDictionary;
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">Position of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			PdfRichMediaConfiguration previous = Items[index];

			base.RemoveItem(index);

			(content.CosDictionary[PdfNames.Configurations] as PdfCosArray).RemoveAt(index);
		}

		/// <summary>
		/// Clears the list of items.
		/// </summary>
		protected override void ClearItems()
		{
			content.CosDictionary[PdfNames.Configurations] = null;
			base.ClearItems();
		}
	}
}

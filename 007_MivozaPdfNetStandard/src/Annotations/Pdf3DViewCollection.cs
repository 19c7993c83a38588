using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a collection of View dictionaries which specifies a view to apply to the 3D artwork.
	/// </summary>
	public class Pdf3DViewCollection : Collection<Pdf3DView>
	{
		/// <summary>
		/// An array of three-dimensional view dictionaries.
		/// </summary>
		private PdfCosArray viewsArray;

		/// <summary>
		/// Initializes a new instance of the Pdf3DViewCollection class.
		/// </summary>
		/// <param name="viewsArray">The array of view dictionaries backing the collection.</param>
		internal Pdf3DViewCollection(PdfCosArray viewsArray)
		{
			this.viewsArray = viewsArray;

			for (int i = 0; i < viewsArray.Length; i++)
			{
				PdfCosDictionary viewDictionary = viewsArray[i] as PdfCosDictionary;

				if (viewDictionary != null)
				{
					Pdf3DView view = new Pdf3DView(viewDictionary);
					this.Items.Add(view);
				}
			}
		}

		# region Overriden Collection methods

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		protected override void InsertItem(int index, Pdf3DView newItem)
		{
			if (viewsArray.IndexOf(newItem.CosDictionary) == -1)
			{
				base.InsertItem(index, newItem);
				viewsArray.Insert(index, newItem.CosDictionary);
			}
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		protected override void SetItem(int index, Pdf3DView newItem)
		{
			base.SetItem(index, newItem);
			viewsArray[index] = newItem.CosDictionary;
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			Pdf3DView view = this[index];

			base.RemoveItem(index);
			viewsArray.Remove(view.CosDictionary);
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			viewsArray.Clear();
		}

		# endregion Overriden Collection methods
	}
}

/*
 * Keeps a list of viewport wrappers in step with a COS array of their dictionaries. Each insert,
 * replace, remove or clear on the list is repeated on the array.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	public class PdfViewportCollection : Collection<PdfViewport>
	{
		public PdfViewportCollection()
		{
			cosViewport = new PdfCosArray();
		}

		internal PdfViewportCollection(PdfCosArray cosViewport)
		{
			this.cosViewport = cosViewport;

			for (var c = 0; c < cosViewport.Length; c++)
			{
				var cosItem = cosViewport[c] as PdfCosDictionary;
				if (cosItem != null)
				{
					var item = new PdfViewport(cosItem);
					// Calls the base method so that the array being read is not written back to.
					base.InsertItem(c, item);
				}
			}
		}

		internal PdfCosArray CosArray
		{
			get
			{
				return cosViewport;
			}
		}

		protected override void InsertItem(int index, PdfViewport newViewport)
		{
			base.InsertItem(index, newViewport);
			// The dictionary is inserted only if the array does not already hold it, which avoids
			// adding it twice.
			if (cosViewport.IndexOf(newViewport.CosDictionary) == -1)
			{
				cosViewport.Insert(index, newViewport.CosDictionary);
			}
		}

		protected override void SetItem(int index, PdfViewport viewport)
		{
			var oldViewport = this[index];
			base.SetItem(index, viewport);
			// The new dictionary takes the old one's position in the array, or goes at the list
			// index if the old one was not in the array.
			var cosIndex = cosViewport.IndexOf(oldViewport.CosDictionary);
			if (cosIndex != -1)
			{
				cosViewport.Remove(oldViewport.CosDictionary);
				cosViewport.Insert(cosIndex, viewport.CosDictionary);
			}
			else
			{
				cosViewport.Insert(index, viewport.CosDictionary);
			}
		}

		protected override void RemoveItem(int index)
		{
			var viewport = this[index];
			base.RemoveItem(index);
			cosViewport.Remove(viewport.CosDictionary);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			cosViewport.Clear();
		}

		#region Fields

		private PdfCosArray cosViewport;

		#endregion Fields
	}
}

using System.Collections.ObjectModel;
using System.Linq;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents cell collection of the <see cref="PdfFlowTableRow"/>.
	/// </summary>
	public class PdfFlowTableCellCollection : Collection<PdfFlowTableCell>
	{
		PdfFlowTableRow row;

		/// <summary>
		/// Each collection is bound to one row for its lifetime, and cells added to it take that
		/// row as owner.
		/// </summary>
		internal PdfFlowTableCellCollection(PdfFlowTableRow row)
		{
			this.row = row;
		}

		/// <summary>
		/// Inserts <see cref="PdfFlowTableCell"/> instance.
		/// </summary>
		/// <param name="index">The zero-based index at which the item should be inserted.</param>
		/// <param name="newItem">The object to insert. The value can be null for reference types.</param>
		protected override void InsertItem(int index, PdfFlowTableCell newItem)
		{
			if (newItem != null)
			{
				// A null cell is stored as it is, with no owner to set.
				newItem.Row = row;
			}

			base.InsertItem(index, newItem);
		}

		/// <summary>
		/// Replaces <see cref="PdfFlowTableCell"/> instance at the specified index with a new one.
		/// </summary>
		/// <param name="index">The zero-based index of the item to replace.</param>
		/// <param name="newItem">The new value for the item at the specified index. The value can be null for reference types.</param>
		protected override void SetItem(int index, PdfFlowTableCell newItem)
		{
			newItem.Row = row;

			base.SetItem(index, newItem);
		}

		/// <summary>
		/// Removes <see cref="PdfFlowTableCell"/> instance at the specified index to be removed.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			// The cell is read before the base removal, while the index still points at it.
			this[index].Row = null;

			base.RemoveItem(index);
		}

		/// <summary>
		/// Removes all elements from the <see cref="PdfFlowTableCellCollection"/>.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
		}
	}
}

using System.Collections.ObjectModel;
namespace Mivoza.Pdf.FlowDocument
{

	/// <summary>
	/// Represents a collection of PdfFlowContent objects.
	/// </summary>
	public class PdfFlowContentCollection : System.Collections.ObjectModel.Collection<PdfFlowContent>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly can create a collection; outside code
		/// works with one it is handed.
		/// </summary>
		internal PdfFlowContentCollection()
		{

		}
		/// <summary>
		/// Inserts an element into the ObjectModel.Collection at the specified
		/// index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to insert. The value can be null for reference types.</param>
		protected override void InsertItem(int index, PdfFlowContent newItem)
		{
			// Add and Insert both come here. Nothing rejects null or duplicate items, so they are
			// stored as given.
			base.InsertItem(index, newItem);
		}
		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="newItem">The new value for the element at the specified index. The value
		/// can be null for reference types.</param>
		protected override void SetItem(int index, PdfFlowContent newItem)
		{
			// Assigning through the indexer comes here, and the old item is replaced without any
			// check.
			base.SetItem(index, newItem);
		}
		/// <summary>
		/// Removes the element at the specified index of the ObjectModel.Collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
		}
		/// <summary>
		/// Removes all elements from the System.Collections.ObjectModel.Collection.
		/// </summary>
		protected override void ClearItems()
		{
			// Clear comes here and empties the collection in a single step.
			base.ClearItems();
		}
	}

}

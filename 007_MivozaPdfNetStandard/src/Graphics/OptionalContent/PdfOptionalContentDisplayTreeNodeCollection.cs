namespace Mivoza.Pdf.Graphics.OptionalContent
{
	using System.Collections.ObjectModel;
	using Mivoza.Pdf.Core.Cos;

	/// <summary>
	/// Represents <see cref="PdfOptionalContentDisplayTreeNode"/> collection.
	/// </summary>
	public class PdfOptionalContentDisplayTreeNodeCollection : Collection<PdfOptionalContentDisplayTreeNode>
	{
		/// <summary>
		/// Creates a new instance of <see cref="PdfOptionalContentDisplayTreeNodeCollection"/> class.
		/// </summary>
		public PdfOptionalContentDisplayTreeNodeCollection()
		{
		}

		/// <summary>
		/// A string at index 0 makes every later entry a child of that label node, so [(L) A B]
		/// gives one node L with children A and B. A string at any other index is a plain sibling.
		/// </summary>
		internal PdfOptionalContentDisplayTreeNodeCollection(PdfCosArray modesArray, PdfOptionalContentGroupList groupKeywordsList)
		{
			PdfOptionalContentDisplayTreeNodeCollection targetNodeCollection = this;
			// An array replaces the children of the node added just before it. An array that comes
			// before any node is ignored.
			PdfOptionalContentDisplayTreeNode parentNode = null;

			for (int i = 0; i < modesArray.Length; i ++)
			{
				PdfCosDictionaryContainer cosOCG = modesArray[i] as PdfCosDictionaryContainer;
				if (cosOCG != null)
				{
					PdfOptionalContentGroup ocg = groupKeywordsList.GetOptionalContentGroupForCosObject(cosOCG);
					if (ocg != null)
					{
						parentNode = new PdfOptionalContentDisplayTreeNode(ocg);
						targetNodeCollection.Add(parentNode);
					}
				}

				PdfCosString cosGroupLabel = modesArray[i] as PdfCosString;
				if (cosGroupLabel != null)
				{
					parentNode = new PdfOptionalContentDisplayTreeNode(cosGroupLabel.Value);
					targetNodeCollection.Add(parentNode);
					// Once this switch happens, later entries are added to the label's children,
					// and a later array attaches to one of those children.
					if (i == 0)
					{
						targetNodeCollection = parentNode.Nodes;
					}
				}

				PdfCosArray cosGroup = modesArray[i] as PdfCosArray;
				if (cosGroup != null)
				{
					if (parentNode != null)
					{
						parentNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(cosGroup, groupKeywordsList);
					}
				}
			}
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted</param>
		/// <param name="newItem">The object to insert.</param>
		protected override void InsertItem(int index, PdfOptionalContentDisplayTreeNode newItem)
		{
			// A node already in the collection is skipped silently, so adding it twice leaves a
			// single entry.
			if (IndexOf(newItem) == -1)
			{
				base.InsertItem(index, newItem);
			}
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="newItem">The new value for the element at the specified index.</param>
		protected override void SetItem(int index, PdfOptionalContentDisplayTreeNode newItem)
		{
			base.SetItem(index, newItem);
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
		}

		/// <summary>
		/// Concatenates each node's entries, so a group and its child array stay adjacent in one
		/// flat array.
		/// </summary>
		internal PdfCosArray BuildDisplayTreeArray()
		{
			PdfCosArray array = new PdfCosArray();
			for (int i = 0; i < Count; i++)
			{
				PdfCosArray arr = this[i].BuildDisplayTreeArray();
				for (int j = 0; j < arr.Length; j ++)
				{
					array.Add(arr[j]);
				}
			}
			return array;
		}
	}
}

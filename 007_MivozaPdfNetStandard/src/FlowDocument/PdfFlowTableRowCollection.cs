using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents a collection of PdfFlowTableRow objects.
	/// </summary>
	public class PdfFlowTableRowCollection : Collection<PdfFlowTableRow>
	{
		/// <summary>
		/// This is the table that every row in this collection points back to.
		/// </summary>
		private PdfFlowTableContent _table;

		internal PdfFlowTableRowCollection(PdfFlowTableContent table)
		{
			_table = table;
		}

		/// <summary>
		/// Inserts an item at specified index.
		/// </summary>
		/// <param name="index">A casting position.</param>
		/// <param name="newItem">A PdfFlowTableRow instance.</param>
		protected override void InsertItem(int index, PdfFlowTableRow newItem)
		{
			// Add, Insert and the parameterless Add all pass through here, so each inserted row
			// gets this table as its Table.
			newItem.Table = _table;
			base.InsertItem(index, newItem);
		}

		/// <summary>
		/// Sets an item at a specific index.
		/// </summary>
		/// <param name="index">A casting position.</param>
		/// <param name="newItem">A PdfFlowTableRow to set instance.</param>
		protected override void SetItem(int index, PdfFlowTableRow newItem)
		{
			newItem.Table = _table;
			base.SetItem(index, newItem);
		}

		/// <summary>
		/// Removes an item at an index.
		/// </summary>
		/// <param name="index">A removing item index.</param>
		protected override void RemoveItem(int index)
		{
			// A removed row is detached and no longer falls back to this table's MinRowHeight.
			base[index].Table = null;
			base.RemoveItem(index);
		}

		/// <summary>
		/// Clear an items collection.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
		}

		/// <summary>
		/// Adds a new row.
		/// </summary>
		/// <returns>Added row.</returns>
		public PdfFlowTableRow Add()
		{
			PdfFlowTableRow row = new PdfFlowTableRow();
			row.Table = _table;
			base.Add(row);
			return row;
		}

		/// <summary>
		/// Adds a new row with cells.
		/// </summary>
		/// <param name="cellContents">Cell contents.</param>
		public PdfFlowTableRow AddRowWithCells(params object[] cellContents)
		{
			PdfFlowTableRow row = Add();
			if (cellContents != null)
			{
				// This requires the collection to belong to a table. The type of the table's
				// DefaultCell decides which contents go through CreateCell.
				bool isString = (_table.DefaultCell is PdfFlowTableStringCell);
				bool isImage = (_table.DefaultCell is PdfFlowTableImageCell);
				bool isFormXObject = (_table.DefaultCell is PdfFlowTableFormXObjectCell);

				// The checks run in order. Images and form XObjects are tested before cells and
				// flow content, and anything else ends up as text.
				for (int i = 0; i < cellContents.Length; i++)
				{
					// A null entry becomes an empty string cell, which keeps later cells in their
					// columns. The row constructor instead skips nulls.
					if (cellContents[i] == null)
					{
						row.Cells.Add(new PdfFlowTableStringCell());
					}
					else if (cellContents[i] is PdfImage)
					{
						if (isImage)
						{
							row.Cells.Add(_table.CreateCell(cellContents[i]));
						}
						else
						{
							row.Cells.Add(new PdfFlowTableImageCell(cellContents[i] as PdfImage));
						}
					}
					else if (cellContents[i] is PdfFormXObject)
					{
						if (isFormXObject)
						{
							row.Cells.Add(_table.CreateCell(cellContents[i]));
						}
						else
						{
							row.Cells.Add(new PdfFlowTableFormXObjectCell(cellContents[i] as PdfFormXObject));
						}
					}
					else if (cellContents[i] is PdfFlowTableCell)
					{
						// The given cell is added as is, without cloning.
						row.Cells.Add(cellContents[i] as PdfFlowTableCell);
					}
					else if (cellContents[i] is PdfFlowContent)
					{
						// Other flow content is wrapped in a composite cell holding that single
						// item.
						PdfFlowTableCompositeCell compositeCell = new PdfFlowTableCompositeCell();
						compositeCell.Content.Add(cellContents[i] as PdfFlowContent);
						row.Cells.Add(compositeCell);
					}
					else if (isString)
					{
						// Plain values reach CreateCell only when the default cell is a string
						// cell; otherwise they become string cells through ToString.
						row.Cells.Add(_table.CreateCell(cellContents[i]));
					}
					else
					{
						row.Cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
					}
				}
			}
			return row;
		}
	}
}

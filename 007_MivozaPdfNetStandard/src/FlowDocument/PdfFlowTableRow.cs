namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents the table row.
	/// </summary>
	public class PdfFlowTableRow
	{
		private PdfFlowTableContent _table;
		private PdfFlowTableCellCollection _cells;
		private Mivoza.Pdf.Graphics.PdfBrush _background;
		private double _minHeight;
		private bool _enableSplit;

		/// <summary>
		/// Represents the PdfFlowTableRow class constructor.
		/// </summary>
		public PdfFlowTableRow()
		{
			_cells = new PdfFlowTableCellCollection(this);
			_enableSplit = true;
		}

		/// <summary>
		/// Represents the PdfFlowTableRow class constructor.
		/// </summary>
		public PdfFlowTableRow(params object[] cellContents) : this()
		{
			// Null entries are skipped, so the row can have fewer cells than arguments. Every
			// other value becomes a string cell through ToString, whatever its type.
			if (cellContents != null)
			{
				for (int i = 0; i < cellContents.Length; i++)
				{
					if (cellContents[i] != null)
					{
						_cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Gets the value indicating whether row has cell occupying layout area.
		/// </summary>
		internal bool OccupyLayoutArea
		{
			get
			{
				// The row occupies layout area if any non-null cell does. Null slots are allowed
				// and ignored.
				bool res = false;
				for (int i = 0; i < _cells.Count; i++)
				{
					if (_cells[i] != null)
						res = res || _cells[i].OccupyLayoutArea;
				}
				return res;
			}
		}

		/// <summary>
		/// Gets or sets the PdfFlowTableContent.
		/// </summary>
		public PdfFlowTableContent Table
		{
			get
			{
				return _table;
			}
			internal set
			{
				_table = value;
			}
		}

		/// <summary>
		/// Gets a PdfFlowTableCellCollection.
		/// </summary>
		public PdfFlowTableCellCollection Cells
		{
			get
			{
				return _cells;
			}
		}

		/// <summary>
		/// Gets or sets the table background.
		/// </summary>
		public Mivoza.Pdf.Graphics.PdfBrush Background
		{
			get
			{
				return _background;
			}
			set
			{
				_background = value;
			}
		}

		/// <summary>
		/// Gets or sets the min height of table row.
		/// </summary>
		public double MinHeight
		{
			get
			{
				// Zero means unset. The row then uses the table's MinRowHeight, or 0 while it
				// belongs to no table.
				if (_minHeight > 0)
				{
					return _minHeight;
				}
				else
				{
					if (_table != null)
					{
						return _table.MinRowHeight;
					}
				}
				return _minHeight;
			}
			set
			{
				if (value < 0) throw new System.ArgumentOutOfRangeException("MinHeight");
				_minHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether row can be split.
		/// </summary>
		public bool EnableRowSplit
		{
			get
			{
				return _enableSplit;
			}
			set
			{
				_enableSplit = value;
			}
		}

		internal virtual PdfFlowTableRow Clone()
		{
			PdfFlowTableRow row = new PdfFlowTableRow();
			row.EnableRowSplit = _enableSplit;
			// The field is copied rather than the getter, so a clone still falls back to its own
			// table's minimum. The clone has no Table until it is added to a collection.
			row.MinHeight = _minHeight;
			row.Background = _background;
			for (int i = 0; i < _cells.Count; i++)
			{
				if (_cells[i] != null)
				{
					row.Cells.Add(_cells[i].Clone());
				}
				else
				{
					// Null slots are kept so that column positions in the clone match the
					// original.
					row.Cells.Add(null);
				}
			}
			return row;
		}
	}
}

/*
 * Fills a rows-by-columns grid with the position of every bit of every codeword. It walks
 * diagonals up-right and down-left, dropping an eight-cell shape at each free anchor, with special
 * corner shapes for some sizes. Each cell holds 10 * codeword number + bit number, so 0 still
 * means empty. PlaceCodewords sets the size fields that the placement helpers read, so it must run
 * first.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class ControlInfo
	{
		private int numRows;
		private int numColumns;
		private int[] modules;
		internal ControlInfo()
		{
		}
		/// <summary>
		/// Cells left of or above the grid wrap to the opposite edge with an extra shift. The row
		/// case runs first because its column shift can turn col negative: row -1 in 10 rows
		/// becomes row 9, with col moved by 4 - 14 % 8 = -2.
		/// </summary>
		private void PlaceModule(int row, int col, int chr, int bit)
		{
			if (row < 0)
			{
				row += this.numRows;
				col = col + 4 - (this.numRows + 4) % 8;
			}
			if (col < 0)
			{
				col += this.numColumns;
				row = row + 4 - (this.numColumns + 4) % 8;
			}
			// Codeword 3, bit 5 is stored as 35.
			this.modules[row * this.numColumns + col] = 10 * chr + bit;
		}
		private void PlaceUtah(int row, int col, int chr)
		{
			// Bit 1 lies two up and two left of the anchor, and bit 8 sits on the anchor itself.
			this.PlaceModule(row - 2, col - 2, chr, 1);
			this.PlaceModule(row - 2, col - 1, chr, 2);
			this.PlaceModule(row - 1, col - 2, chr, 3);
			this.PlaceModule(row - 1, col - 1, chr, 4);
			this.PlaceModule(row - 1, col, chr, 5);
			this.PlaceModule(row, col - 2, chr, 6);
			this.PlaceModule(row, col - 1, chr, 7);
			this.PlaceModule(row, col, chr, 8);
		}
		private void PlaceCorner1(int chr)
		{
			this.PlaceModule(this.numRows - 1, 0, chr, 1);
			this.PlaceModule(this.numRows - 1, 1, chr, 2);
			this.PlaceModule(this.numRows - 1, 2, chr, 3);
			this.PlaceModule(0, numColumns - 2, chr, 4);
			this.PlaceModule(0, numColumns - 1, chr, 5);
			this.PlaceModule(1, numColumns - 1, chr, 6);
			this.PlaceModule(2, numColumns - 1, chr, 7);
			this.PlaceModule(3, numColumns - 1, chr, 8);
		}
		private void PlaceCorner2(int chr)
		{
			this.PlaceModule(this.numRows - 3, 0, chr, 1);
			this.PlaceModule(this.numRows - 2, 0, chr, 2);
			this.PlaceModule(this.numRows - 1, 0, chr, 3);
			this.PlaceModule(0, numColumns - 4, chr, 4);
			this.PlaceModule(0, numColumns - 3, chr, 5);
			this.PlaceModule(0, numColumns - 2, chr, 6);
			this.PlaceModule(0, numColumns - 1, chr, 7);
			this.PlaceModule(1, numColumns - 1, chr, 8);
		}
		private void PlaceCorner3(int chr)
		{
			this.PlaceModule(this.numRows - 3, 0, chr, 1);
			this.PlaceModule(this.numRows - 2, 0, chr, 2);
			this.PlaceModule(this.numRows - 1, 0, chr, 3);
			this.PlaceModule(0, numColumns - 2, chr, 4);
			this.PlaceModule(0, numColumns - 1, chr, 5);
			this.PlaceModule(1, numColumns - 1, chr, 6);
			this.PlaceModule(2, numColumns - 1, chr, 7);
			this.PlaceModule(3, numColumns - 1, chr, 8);
		}
		private void PlaceCorner4(int chr)
		{
			this.PlaceModule(this.numRows - 1, 0, chr, 1);
			this.PlaceModule(this.numRows - 1, numColumns - 1, chr, 2);
			this.PlaceModule(0, numColumns - 3, chr, 3);
			this.PlaceModule(0, numColumns - 2, chr, 4);
			this.PlaceModule(0, numColumns - 1, chr, 5);
			this.PlaceModule(1, numColumns - 3, chr, 6);
			this.PlaceModule(1, numColumns - 2, chr, 7);
			this.PlaceModule(1, numColumns - 1, chr, 8);
		}
		internal int[] PlaceCodewords(int rows, int columns)
		{
			this.numRows = rows;
			this.numColumns = columns;
			this.modules = new int[rows * columns];
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < columns; j++)
				{
					this.modules[i * columns + j] = 0;
				}
			}
			// Numbering starts at 1 so that a stored value is never 0 and empty cells stay
			// recognisable.
			int chr = 1;
			int row = 4;
			int col = 0;
			do
			{
				if (row == rows && col == 0)
				{
					int current = chr;
					chr++;
					this.PlaceCorner1(current);
				}
				if (row == rows - 2 && col == 0 && columns % 4 != 0)
				{
					int current = chr;
					chr++;
					this.PlaceCorner2(current);
				}
				if (row == rows - 2 && col == 0 && columns % 8 == 4)
				{
					int current = chr;
					chr++;
					this.PlaceCorner3(current);
				}
				if (row == rows + 4 && col == 2 && columns % 8 == 0)
				{
					int current = chr;
					chr++;
					this.PlaceCorner4(current);
				}
				do
				{
					// Up-right pass: a shape goes in only where the anchor lies inside the grid
					// and is still empty.
					if (row < rows && col >= 0 && this.modules[row * columns + col] == 0)
					{
						int current = chr;
						chr++;
						this.PlaceUtah(row, col, current);
					}
					row -= 2;
					col += 2;
				}
				while (row >= 0 && col < columns);
				// Steps from the end of one diagonal to the start of the next, then runs the
				// mirrored down-left pass.
				row++;
				col += 3;
				do
				{
					if (row >= 0 && col < columns && this.modules[row * columns + col] == 0)
					{
						int current = chr;
						chr++;
						this.PlaceUtah(row, col, current);
					}
					row += 2;
					col -= 2;
				}
				while (row < rows && col >= 0);
				row += 3;
				col++;
			}
			while (row < rows || col < columns);
			// If the last cell is still empty, it gets value 1 (bit 1 of codeword 0), and so does
			// the cell at (rows - 2, columns - 2).
			if (this.modules[rows * columns - 1] == 0)
			{
				this.modules[rows * columns - 1] = 1;
				this.modules[rows * columns - columns - 2] = 1;
			}
			return this.modules;
		}
	}
}

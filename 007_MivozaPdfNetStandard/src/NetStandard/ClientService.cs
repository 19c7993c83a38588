/*
 * Holds the fixed layout of one symbol size: its rows, columns, region counts and codeword counts.
 * These are set once by the constructor and only read afterwards. From them it derives the size of
 * each data region and of the matrix that joins all regions.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal class ClientService
	{
		private int symbolRows;
		private int symbolColumns;
		private int horizontalRegions;
		private int verticalRegions;
		private int dataCodewords;
		private int errorCodewords;
		private int interleavedBlocks;
		private int blockDataCodewords;
		internal ClientService(int symbolRows, int symbolColumns, int horizontalRegions, int verticalRegions, int dataCodewords, int errorCodewords, int interleavedBlocks, int blockDataCodewords)
		{
			this.symbolRows = symbolRows;
			this.symbolColumns = symbolColumns;
			this.horizontalRegions = horizontalRegions;
			this.verticalRegions = verticalRegions;
			this.dataCodewords = dataCodewords;
			this.errorCodewords = errorCodewords;
			this.interleavedBlocks = interleavedBlocks;
			this.blockDataCodewords = blockDataCodewords;
		}
		internal int SymbolRows
		{
			get
			{
				return this.symbolRows;
			}
		}
		internal int SymbolColumns
		{
			get
			{
				return this.symbolColumns;
			}
		}
		internal int DataRegionRows
		{
			get
			{
				// Takes two rows off per vertical region, then splits the rest evenly: 32 rows in
				// 2 regions give (32 - 4) / 2 = 14.
				return (this.symbolRows - 2 * this.verticalRegions) / this.verticalRegions;
			}
		}
		internal int DataRegionColumns
		{
			get
			{
				// Same as DataRegionRows, but across columns, using the horizontal region count.
				return (this.symbolColumns - 2 * this.horizontalRegions) / this.horizontalRegions;
			}
		}
		internal int HorizontalRegions
		{
			get
			{
				return this.horizontalRegions;
			}
		}
		internal int VerticalRegions
		{
			get
			{
				return this.verticalRegions;
			}
		}
		internal int MappingMatrixRows
		{
			get
			{
				// Stacks all regions without their two border rows each, giving 14 * 2 = 28 for
				// the example above.
				return this.DataRegionRows * this.verticalRegions;
			}
		}
		internal int MappingMatrixColumns
		{
			get
			{
				return this.DataRegionColumns * this.horizontalRegions;
			}
		}
		internal int DataCodewords
		{
			get
			{
				return this.dataCodewords;
			}
		}
		internal int ErrorCodewords
		{
			get
			{
				return this.errorCodewords;
			}
		}
		internal int InterleavedBlocks
		{
			get
			{
				return this.interleavedBlocks;
			}
		}
		internal int BlockDataCodewords
		{
			get
			{
				return this.blockDataCodewords;
			}
		}
	}
}

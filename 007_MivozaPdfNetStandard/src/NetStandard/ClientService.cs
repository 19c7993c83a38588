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
		internal int JoinQueue
		{
			get
			{
				return this.symbolRows;
			}
		}
		internal int SplitNetwork
		{
			get
			{
				return this.symbolColumns;
			}
		}
		internal int BuildIcon
		{
			get
			{
				return (this.symbolRows - 2 * this.verticalRegions) / this.verticalRegions;
			}
		}
		internal int ClosePciture
		{
			get
			{
				return (this.symbolColumns - 2 * this.horizontalRegions) / this.horizontalRegions;
			}
		}
		internal int DeleteDrive
		{
			get
			{
				return this.horizontalRegions;
			}
		}
		internal int GenerateLine
		{
			get
			{
				return this.verticalRegions;
			}
		}
		internal int ReplaceRegistry
		{
			get
			{
				return this.BuildIcon * this.verticalRegions;
			}
		}
		internal int NavigateImage
		{
			get
			{
				return this.ClosePciture * this.horizontalRegions;
			}
		}
		internal int UpdateDirectory
		{
			get
			{
				return this.dataCodewords;
			}
		}
		internal int SortServer
		{
			get
			{
				return this.errorCodewords;
			}
		}
		internal int RebuildGroup
		{
			get
			{
				return this.interleavedBlocks;
			}
		}
		internal int EnablePartition
		{
			get
			{
				return this.blockDataCodewords;
			}
		}
	}
}

/*
 * Turns each strip of Group 4 fax-coded bytes into packed 1-bit rows in one PdfBlockStream. Decode
 * walks the strips, reverses bit order within each byte when the fill order asks for it, and hands
 * each strip to DecodeStrip together with its row count. DecodeStrip sets the shared bit cursor
 * (stripData, bitPosition) that ReadBit, ReadBits, ReadMode, ReadRun and ReadCode all advance, so
 * those readers only work after it has run. Each coded row is rebuilt as a list of changing
 * elements against the row above. The two lists swap roles after every row.
 */
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
	internal partial class ViewDesigner
	{
		/// <summary>
		/// Pixels per row; every changing element and run end is clamped to this value.
		/// </summary>
		private int imageWidth;
		private int imageHeight;
		/// <summary>
		/// Zero or less makes the whole remaining height a single strip.
		/// </summary>
		private int rowsPerStrip;
		private global::System.Collections.Generic.List<byte[]> strips;
		/// <summary>
		/// Only the value 2 changes anything: it reverses the bits of each byte before decoding.
		/// </summary>
		private int fillOrder;
		private int bytesPerRow;
		/// <summary>
		/// Bit cursor shared by the readers: DecodeStrip sets the strip bytes and resets the
		/// position, and ReadBit advances the position by one bit per call.
		/// </summary>
		private byte[] stripData;
		private const int dataAvailable = 1;
		/// <summary>
		/// ReadMode returns the constants childAddress through captionPosition as mode codes: 0
		/// pass, 1 horizontal, 2 to 8 the seven vertical modes that VerticalOffset maps to offsets.
		/// </summary>
		private const byte childAddress = 0;
		private const byte managerLength = 1;
		private const byte nextValues = 2;
		private const byte nextVersion = 3;
		private const byte containerCollection = 4;
		private const byte currentReason = 5;
		private const byte keywords = 6;
		private const byte urlHandle = 7;
		private const byte captionPosition = 8;
		private const byte sessionSet = 9;
		private const byte addressCache = 10;
		private const byte childVersion = 11;
		private const byte messageHandle = 12;
		private ViewDesigner.NetworkSite windowCount;
		private int valuesLength;
		private int versionSet;
		private int reasonInitialized;
		private int[] lastWrapper;
		private int outputMap;
		private int idCount;
		private int uriHandle;
		private int url;
		private int keywordsCollection;
		private int timerHeader;
		private int reasonToken;
		private bool userDataInitialized;
		private byte[] logCount;
		private int keywordsHeader;
		private int bitPosition;
		private int previousHandler;
		private byte[] rootManager;
		private int previousGenerator;
		private NodeSet logInstance;
		private NodeSet nameList;
		private int cancelAvailable;
		private int previousWrapper;
		private byte[] activeContainer;
		internal ViewDesigner(NodeSet compression, int width, int height, int rowsPerStrip, global::System.Collections.Generic.List<byte[]> strips, int fillOrder)
		{
			nameList = compression;
			this.imageWidth = width;
			this.imageHeight = height;
			this.rowsPerStrip = rowsPerStrip;
			this.strips = strips;
			this.fillOrder = fillOrder;
			// Rows are padded to whole bytes, e.g. width 10 gives 17 / 8 = 2 bytes, and the last 6
			// bits stay 0.
			this.bytesPerRow = (width + 7) / 8;
		}

		/// <summary>
		/// Decodes the CCITT Group 4 (T.6) strips of a TIFF frame into one 1-bit-per-pixel bitmap, rows padded to whole
		/// bytes, 1 for the coding's black pixels. Each strip starts from an all-white reference line; with fill order 2
		/// the bits of each byte come least significant first.
		/// </summary>
		internal PdfBlockStream Decode()
		{
			PdfBlockStream output = new PdfBlockStream();
			int rowsLeft = imageHeight;

			for (int strip = 0; strip < strips.Count && rowsLeft > 0; strip++)
			{
				// For example, height 100 with 64 rows per strip gives 64 rows from strip 0 and
				// then 36 from strip 1; the loop ends when either the strips or the rows run out.
				int rows = rowsPerStrip > 0 ? global::System.Math.Min(rowsPerStrip, rowsLeft) : rowsLeft;
				byte[] data = strips[strip];
				if (fillOrder == 2)
				{
					byte[] reversed = new byte[data.Length];
					for (int i = 0; i < data.Length; i++)
					{
						// The inner loop moves bit 0 of the source to bit 7 of the result and so
						// on, e.g. 0x06 (00000110) becomes 0x60 (01100000).
						int b = data[i], r = 0;
						for (int bit = 0; bit < 8; bit++)
						{
							r = (r << 1) | ((b >> bit) & 1);
						}
						reversed[i] = (byte)r;
					}
					data = reversed;
				}

				DecodeStrip(data, rows, output);
				rowsLeft -= rows;
			}

			// Rewound so the caller reads the bitmap from its first row.
			output.Position = 0;
			return output;
		}

		private void DecodeStrip(byte[] data, int rows, PdfBlockStream output)
		{
			int width = imageWidth;
			// The cursor restarts at bit 0 for every strip, because each strip is coded on its
			// own.
			stripData = data;
			bitPosition = 0;

			// changing elements: even index = start of a black run, odd index = start of a white run
			int[] reference = new int[width + 4];
			int[] current = new int[width + 4];
			// With no reference elements, b1 and b2 fall back to width on the first row, which is
			// how that row is coded against a blank line.
			int referenceCount = 0;
			byte[] row = new byte[this.bytesPerRow];

			for (int y = 0; y < rows; y++)
			{
				reference[referenceCount] = width;
				reference[referenceCount + 1] = width;

				int currentCount = 0;
				// a0 starts at -1, before pixel 0, so that a change at pixel 0 can still count as
				// b1; color 0 is white and 1 is black.
				int a0 = -1;
				int color = 0;
				bool endOfData = false;

				while (a0 < width)
				{
					// This guard keeps writes inside the width + 4 array, since horizontal mode
					// adds two entries per step. It also ends rows whose vertical-left codes never
					// move a0 forward.
					if (currentCount > width)
					{
						// more changes than pixels: damaged data
						endOfData = true;
						break;
					}

					int b1 = 0;
					int index = 0;
					// b1 is the first reference element right of a0 that starts a run of the
					// colour opposite to the current one; even indices start black runs, so color
					// 0 looks for even indices and color 1 for odd ones.
					while (index < referenceCount && (reference[index] <= a0 || (index & 1) != color))
					{
						index++;
					}
					b1 = index < referenceCount ? reference[index] : width;
					int b2 = index + 1 < referenceCount ? reference[index + 1] : width;

					int mode = ReadMode();
					if (mode < 0)
					{
						endOfData = true;
						break;
					}

					if (mode == childAddress)
					{
						// pass mode
						a0 = b2;
					}
					else if (mode == managerLength)
					{
						// horizontal mode
						int start = a0 < 0 ? 0 : a0;
						int run1 = ReadRun(color);
						int run2 = ReadRun(1 - color);
						if (run1 < 0 || run2 < 0)
						{
							endOfData = true;
							break;
						}
						int a1 = global::System.Math.Min(start + run1, width);
						int a2 = global::System.Math.Min(a1 + run2, width);
						current[currentCount++] = a1;
						current[currentCount++] = a2;
						a0 = a2;
					}
					else
					{
						// vertical modes: V0, VR1..VR3, VL1..VL3
						int delta = VerticalOffset(mode);
						int a1 = b1 + delta;
						if (a1 < 0)
						{
							a1 = 0;
						}
						if (a1 > width)
						{
							a1 = width;
						}
						current[currentCount++] = a1;
						a0 = a1;
						color = 1 - color;
					}
				}

				global::System.Array.Clear(row, 0, row.Length);
				// Each pair of elements (even, odd) is a black span; a lone last even element
				// paints black to the row end.
				for (int i = 0; i < currentCount; i += 2)
				{
					int from = current[i];
					int to = i + 1 < currentCount ? current[i + 1] : width;
					for (int x = from; x < to && x < width; x++)
					{
						// Pixels are packed most significant bit first, e.g. x = 10 sets mask 0x20
						// in byte 1.
						row[x >> 3] |= (byte)(0x80 >> (x & 7));
					}
				}
				output.Write(row, 0, row.Length);

				// The finished row becomes the next row's reference. The old reference array is
				// reused as scratch, since currentCount restarts at 0.
				int[] swap = reference;
				reference = current;
				current = swap;
				referenceCount = currentCount;

				// The row where decoding stopped has already been written with whatever it held.
				if (endOfData)
				{
					// the rest of the strip stays white
					global::System.Array.Clear(row, 0, row.Length);
					// After this loop, the outer loop's own y++ puts y past rows, so decoding of
					// the strip ends.
					for (y++; y < rows; y++)
					{
						output.Write(row, 0, row.Length);
					}
				}
			}
		}

		private static int VerticalOffset(int mode)
		{
			// The default case also catches captionPosition (VL3), which gives -3.
			switch (mode)
			{
				case nextValues: return 0;
				case nextVersion: return 1;
				case containerCollection: return 2;
				case currentReason: return 3;
				case keywords: return -1;
				case urlHandle: return -2;
				default: return -3;
			}
		}

		/// <summary>
		/// Reads a two-dimensional mode code; -1 at the end of the data, at EOFB or at an extension code.
		/// </summary>
		private int ReadMode()
		{
			// ReadBit's -1 at the end of the data is not 1, so it falls through; the next ReadBits
			// then returns -1, and the method ends with -1.
			if (ReadBit() == 1) return nextValues;                  // 1: V0
			int b = ReadBits(2);
			if (b < 0) return -1;
			if (b == 3) return nextVersion;                         // 011: VR1
			if (b == 2) return keywords;                            // 010: VL1
			if (b == 1) return managerLength;                       // 001: horizontal
			if (ReadBit() == 1) return childAddress;                // 0001: pass
			b = ReadBits(2);
			if (b == 3) return containerCollection;                 // 000011: VR2
			if (b == 2) return urlHandle;                           // 000010: VL2
			if (b == 1)
			{
				return ReadBit() == 1 ? currentReason : captionPosition;   // 0000011: VR3, 0000010: VL3
			}
			return -1;                                              // 000000: extension or EOFB
		}

		private int ReadRun(int color)
		{
			// Makeup codes (64 and up) add to the total until a terminating code below 64 closes
			// the run, e.g. white 200 is 192 (010111) plus 8 (10011).
			int[,] table = color == 0 ? whiteCodes : blackCodes;
			int total = 0;
			while (true)
			{
				int run = ReadCode(table);
				if (run < 0)
				{
					return -1;
				}
				total += run;
				if (run < 64)
				{
					return total;
				}
			}
		}

		private int ReadCode(int[,] table)
		{
			// The table is matched by reference, so any array other than whiteCodes uses the black
			// lookup.
			global::System.Collections.Generic.Dictionary<int, int> lookup = table == whiteCodes ? whiteLookup : blackLookup;
			int code = 0;
			// Codes are tried one bit longer at a time, up to the 13-bit longest code in the
			// tables. The length is part of the key because equal code values differ by length,
			// e.g. white 0x7 is run 2 at length 4, run 10 at length 5 and run 1 at length 6.
			for (int length = 1; length <= 13; length++)
			{
				int bit = ReadBit();
				if (bit < 0)
				{
					return -1;
				}
				code = (code << 1) | bit;
				int run;
				if (lookup.TryGetValue((length << 16) | code, out run))
				{
					return run;
				}
			}
			return -1;
		}

		private static global::System.Collections.Generic.Dictionary<int, int> BuildLookup(int[,] table)
		{
			var lookup = new global::System.Collections.Generic.Dictionary<int, int>();
			for (int i = 0; i < table.GetLength(0); i++)
			{
				// The key packs the length above bit 16 and the code below it, e.g. length 4 with
				// code 0x7 gives 0x40007.
				lookup[(table[i, 0] << 16) | table[i, 1]] = table[i, 2];
			}
			return lookup;
		}

		private int ReadBits(int count)
		{
			int value = 0;
			for (int i = 0; i < count; i++)
			{
				int bit = ReadBit();
				// Bits read before the failure stay consumed.
				if (bit < 0)
				{
					return -1;
				}
				value = (value << 1) | bit;
			}
			return value;
		}

		private int ReadBit()
		{
			int byteIndex = bitPosition >> 3;
			// Past the last byte the position is not advanced, so every later call also returns
			// -1.
			if (byteIndex >= stripData.Length)
			{
				return -1;
			}
			// For example, bitPosition 10 reads byte 1, shifted right by 7 - 2 = 5.
			int bit = (stripData[byteIndex] >> (7 - (bitPosition & 7))) & 1;
			bitPosition++;
			return bit;
		}

		// { code length, code, run length } (ITU-T T.4 tables 2 and 3)
		private static readonly int[,] whiteCodes = new int[,]
		{
			{ 8, 0x35, 0 }, { 6, 0x7, 1 }, { 4, 0x7, 2 }, { 4, 0x8, 3 },
			{ 4, 0xB, 4 }, { 4, 0xC, 5 }, { 4, 0xE, 6 }, { 4, 0xF, 7 },
			{ 5, 0x13, 8 }, { 5, 0x14, 9 }, { 5, 0x7, 10 }, { 5, 0x8, 11 },
			{ 6, 0x8, 12 }, { 6, 0x3, 13 }, { 6, 0x34, 14 }, { 6, 0x35, 15 },
			{ 6, 0x2A, 16 }, { 6, 0x2B, 17 }, { 7, 0x27, 18 }, { 7, 0xC, 19 },
			{ 7, 0x8, 20 }, { 7, 0x17, 21 }, { 7, 0x3, 22 }, { 7, 0x4, 23 },
			{ 7, 0x28, 24 }, { 7, 0x2B, 25 }, { 7, 0x13, 26 }, { 7, 0x24, 27 },
			{ 7, 0x18, 28 }, { 8, 0x2, 29 }, { 8, 0x3, 30 }, { 8, 0x1A, 31 },
			{ 8, 0x1B, 32 }, { 8, 0x12, 33 }, { 8, 0x13, 34 }, { 8, 0x14, 35 },
			{ 8, 0x15, 36 }, { 8, 0x16, 37 }, { 8, 0x17, 38 }, { 8, 0x28, 39 },
			{ 8, 0x29, 40 }, { 8, 0x2A, 41 }, { 8, 0x2B, 42 }, { 8, 0x2C, 43 },
			{ 8, 0x2D, 44 }, { 8, 0x4, 45 }, { 8, 0x5, 46 }, { 8, 0xA, 47 },
			{ 8, 0xB, 48 }, { 8, 0x52, 49 }, { 8, 0x53, 50 }, { 8, 0x54, 51 },
			{ 8, 0x55, 52 }, { 8, 0x24, 53 }, { 8, 0x25, 54 }, { 8, 0x58, 55 },
			{ 8, 0x59, 56 }, { 8, 0x5A, 57 }, { 8, 0x5B, 58 }, { 8, 0x4A, 59 },
			{ 8, 0x4B, 60 }, { 8, 0x32, 61 }, { 8, 0x33, 62 }, { 8, 0x34, 63 },
			{ 5, 0x1B, 64 }, { 5, 0x12, 128 }, { 6, 0x17, 192 }, { 7, 0x37, 256 },
			{ 8, 0x36, 320 }, { 8, 0x37, 384 }, { 8, 0x64, 448 }, { 8, 0x65, 512 },
			{ 8, 0x68, 576 }, { 8, 0x67, 640 }, { 9, 0xCC, 704 }, { 9, 0xCD, 768 },
			{ 9, 0xD2, 832 }, { 9, 0xD3, 896 }, { 9, 0xD4, 960 }, { 9, 0xD5, 1024 },
			{ 9, 0xD6, 1088 }, { 9, 0xD7, 1152 }, { 9, 0xD8, 1216 }, { 9, 0xD9, 1280 },
			{ 9, 0xDA, 1344 }, { 9, 0xDB, 1408 }, { 9, 0x98, 1472 }, { 9, 0x99, 1536 },
			{ 9, 0x9A, 1600 }, { 6, 0x18, 1664 }, { 9, 0x9B, 1728 }, { 11, 0x8, 1792 },
			{ 11, 0xC, 1856 }, { 11, 0xD, 1920 }, { 12, 0x12, 1984 }, { 12, 0x13, 2048 },
			{ 12, 0x14, 2112 }, { 12, 0x15, 2176 }, { 12, 0x16, 2240 }, { 12, 0x17, 2304 },
			{ 12, 0x1C, 2368 }, { 12, 0x1D, 2432 }, { 12, 0x1E, 2496 }, { 12, 0x1F, 2560 },
		};

		// { code length, code, run length } (ITU-T T.4 tables 2 and 3)
		private static readonly int[,] blackCodes = new int[,]
		{
			{ 10, 0x37, 0 }, { 3, 0x2, 1 }, { 2, 0x3, 2 }, { 2, 0x2, 3 },
			{ 3, 0x3, 4 }, { 4, 0x3, 5 }, { 4, 0x2, 6 }, { 5, 0x3, 7 },
			{ 6, 0x5, 8 }, { 6, 0x4, 9 }, { 7, 0x4, 10 }, { 7, 0x5, 11 },
			{ 7, 0x7, 12 }, { 8, 0x4, 13 }, { 8, 0x7, 14 }, { 9, 0x18, 15 },
			{ 10, 0x17, 16 }, { 10, 0x18, 17 }, { 10, 0x8, 18 }, { 11, 0x67, 19 },
			{ 11, 0x68, 20 }, { 11, 0x6C, 21 }, { 11, 0x37, 22 }, { 11, 0x28, 23 },
			{ 11, 0x17, 24 }, { 11, 0x18, 25 }, { 12, 0xCA, 26 }, { 12, 0xCB, 27 },
			{ 12, 0xCC, 28 }, { 12, 0xCD, 29 }, { 12, 0x68, 30 }, { 12, 0x69, 31 },
			{ 12, 0x6A, 32 }, { 12, 0x6B, 33 }, { 12, 0xD2, 34 }, { 12, 0xD3, 35 },
			{ 12, 0xD4, 36 }, { 12, 0xD5, 37 }, { 12, 0xD6, 38 }, { 12, 0xD7, 39 },
			{ 12, 0x6C, 40 }, { 12, 0x6D, 41 }, { 12, 0xDA, 42 }, { 12, 0xDB, 43 },
			{ 12, 0x54, 44 }, { 12, 0x55, 45 }, { 12, 0x56, 46 }, { 12, 0x57, 47 },
			{ 12, 0x64, 48 }, { 12, 0x65, 49 }, { 12, 0x52, 50 }, { 12, 0x53, 51 },
			{ 12, 0x24, 52 }, { 12, 0x37, 53 }, { 12, 0x38, 54 }, { 12, 0x27, 55 },
			{ 12, 0x28, 56 }, { 12, 0x58, 57 }, { 12, 0x59, 58 }, { 12, 0x2B, 59 },
			{ 12, 0x2C, 60 }, { 12, 0x5A, 61 }, { 12, 0x66, 62 }, { 12, 0x67, 63 },
			{ 10, 0xF, 64 }, { 12, 0xC8, 128 }, { 12, 0xC9, 192 }, { 12, 0x5B, 256 },
			{ 12, 0x33, 320 }, { 12, 0x34, 384 }, { 12, 0x35, 448 }, { 13, 0x6C, 512 },
			{ 13, 0x6D, 576 }, { 13, 0x4A, 640 }, { 13, 0x4B, 704 }, { 13, 0x4C, 768 },
			{ 13, 0x4D, 832 }, { 13, 0x72, 896 }, { 13, 0x73, 960 }, { 13, 0x74, 1024 },
			{ 13, 0x75, 1088 }, { 13, 0x76, 1152 }, { 13, 0x77, 1216 }, { 13, 0x52, 1280 },
			{ 13, 0x53, 1344 }, { 13, 0x54, 1408 }, { 13, 0x55, 1472 }, { 13, 0x5A, 1536 },
			{ 13, 0x5B, 1600 }, { 13, 0x64, 1664 }, { 13, 0x65, 1728 }, { 11, 0x8, 1792 },
			{ 11, 0xC, 1856 }, { 11, 0xD, 1920 }, { 12, 0x12, 1984 }, { 12, 0x13, 2048 },
			{ 12, 0x14, 2112 }, { 12, 0x15, 2176 }, { 12, 0x16, 2240 }, { 12, 0x17, 2304 },
			{ 12, 0x1C, 2368 }, { 12, 0x1D, 2432 }, { 12, 0x1E, 2496 }, { 12, 0x1F, 2560 },
		};

		/// <summary>
		/// Static initializers run in text order, so the tables above are filled before BuildLookup
		/// reads them; moving these lines above the tables would pass null.
		/// </summary>
		private static readonly global::System.Collections.Generic.Dictionary<int, int> whiteLookup = BuildLookup(whiteCodes);

		private static readonly global::System.Collections.Generic.Dictionary<int, int> blackLookup = BuildLookup(blackCodes);
	}
}

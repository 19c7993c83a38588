/*
 * Configures an RM4SCC postal barcode for digits and uppercase letters and computes its single
 * check character. Initialize fills the symbol table: each character gets a four-entry Widths
 * pattern and a Value that packs a row number in the high byte and a column number (0 to 5) in the
 * low byte. The start '(' and stop ')' symbols get one entry each. GetCheckSumSymbols reads those
 * packed values back for each data character and indexes checkSumTable, which exists only after
 * Initialize has run.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Encodes the barcode according to RM4SCC specification.
	/// </summary>
	public class PdfRm4sccBarcode : PdfPostalBarcode
	{
		/// <summary>
		/// Six rows of six characters, indexed [row sum mod 6][column sum mod 6]. Each cell holds
		/// the character whose packed Value has that row and column, so the lookup maps the two
		/// remainders straight back to a symbol.
		/// </summary>
		private char[][] checkSumTable;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRm4sccBarcode"/> class.
		/// </summary>
		public PdfRm4sccBarcode()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfRm4sccBarcode"/> class.
		/// </summary>
		/// <param name="data">The text to encode.</param>
		public PdfRm4sccBarcode(string data)
			: base(data)
		{

		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Runs the base setup first so the start, stop, checksum and symbol settings below are
			// the ones left in place.
			base.Initialize();

			startSymbol = '(';
			stopSymbol = ')';

			// enable check sum
			enableCheckSum = true;

			allowedSymbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

			checkSumTable = new char[6][];

            // Row 0 holds the characters whose high byte is 0, with column 0 first: 'Z' is 0<<8|0
            // and 'U' is 0<<8|1.
            checkSumTable[0] = new char[] { 'Z', 'U', 'V', 'W', 'X', 'Y' };
            checkSumTable[1] = new char[] { '5', '0', '1', '2', '3', '4' };
			checkSumTable[2] = new char[] { 'B', '6', '7', '8', '9', 'A' };
			checkSumTable[3] = new char[] { 'H', 'C', 'D', 'E', 'F', 'G' };
			checkSumTable[4] = new char[] { 'N', 'I', 'J', 'K', 'L', 'M' };
			checkSumTable[5] = new char[] { 'T', 'O', 'P', 'Q', 'R', 'S' };



			// Value is row << 8 | column. Digits 0 to 5 share row 1, and the column wraps to 0 at
			// '5', matching the order of checkSumTable[1].
			previousGenerator['0'] = new PostalBarcodeSymbol('0', 1 << 8 | 1, new byte[] { 0, 0, 2, 2 });
			previousGenerator['1'] = new PostalBarcodeSymbol('1', 1 << 8 | 2, new byte[] { 0, 6, 3, 2 });
			previousGenerator['2'] = new PostalBarcodeSymbol('2', 1 << 8 | 3, new byte[] { 0, 6, 2, 3 });
			previousGenerator['3'] = new PostalBarcodeSymbol('3', 1 << 8 | 4, new byte[] { 6, 0, 3, 2 });
			previousGenerator['4'] = new PostalBarcodeSymbol('4', 1 << 8 | 5, new byte[] { 6, 0, 2, 3 });
			previousGenerator['5'] = new PostalBarcodeSymbol('5', 1 << 8 | 0,  new byte[] { 6, 6, 3, 3 });
			previousGenerator['6'] = new PostalBarcodeSymbol('6', 2 << 8 | 1, new byte[] { 0, 3, 6, 2 });
			previousGenerator['7'] = new PostalBarcodeSymbol('7', 2 << 8 | 2, new byte[] { 0, 2, 0, 2 });
			previousGenerator['8'] = new PostalBarcodeSymbol('8', 2 << 8 | 3, new byte[] { 0, 2, 6, 3 });
			previousGenerator['9'] = new PostalBarcodeSymbol('9', 2 << 8 | 4, new byte[] { 6, 3, 0, 2 });
			previousGenerator['A'] = new PostalBarcodeSymbol('A', 2 << 8 | 5, new byte[] { 6, 3, 6, 3 });
			previousGenerator['B'] = new PostalBarcodeSymbol('B', 2 << 8 | 0,  new byte[] { 6, 2, 0, 3 });
			previousGenerator['C'] = new PostalBarcodeSymbol('C', 3 << 8 | 1, new byte[] { 0, 3, 2, 6 });
			previousGenerator['D'] = new PostalBarcodeSymbol('D', 3 << 8 | 2, new byte[] { 0, 2, 3, 6 });
			previousGenerator['E'] = new PostalBarcodeSymbol('E', 3 << 8 | 3, new byte[] { 0, 2, 2, 0 });
			previousGenerator['F'] = new PostalBarcodeSymbol('F', 3 << 8 | 4, new byte[] { 6, 3, 3, 6 });
			previousGenerator['G'] = new PostalBarcodeSymbol('G', 3 << 8 | 5, new byte[] { 6, 3, 2, 0 });
			previousGenerator['H'] = new PostalBarcodeSymbol('H', 3 << 8 | 0,  new byte[] { 6, 2, 3, 0 });
			previousGenerator['I'] = new PostalBarcodeSymbol('I', 4 << 8 | 1, new byte[] { 3, 0, 6, 2 });
			previousGenerator['J'] = new PostalBarcodeSymbol('J', 4 << 8 | 2, new byte[] { 3, 6, 0, 2 });
			previousGenerator['K'] = new PostalBarcodeSymbol('K', 4 << 8 | 3, new byte[] { 3, 6, 6, 3 });
			previousGenerator['L'] = new PostalBarcodeSymbol('L', 4 << 8 | 4, new byte[] { 2, 0, 0, 2 });
			previousGenerator['M'] = new PostalBarcodeSymbol('M', 4 << 8 | 5, new byte[] { 2, 0, 6, 3 });
			previousGenerator['N'] = new PostalBarcodeSymbol('N', 4 << 8 | 0, new byte[] { 2, 6, 0, 3 });
			previousGenerator['O'] = new PostalBarcodeSymbol('O', 5 << 8 | 1, new byte[] { 3, 0, 2, 6 });
			previousGenerator['P'] = new PostalBarcodeSymbol('P', 5 << 8 | 2, new byte[] { 3, 6, 3, 6 });
			previousGenerator['Q'] = new PostalBarcodeSymbol('Q', 5 << 8 | 3, new byte[] { 3, 6, 2, 0 });
			previousGenerator['R'] = new PostalBarcodeSymbol('R', 5 << 8 | 4, new byte[] { 2, 0, 3, 6 });
			previousGenerator['S'] = new PostalBarcodeSymbol('S', 5 << 8 | 5, new byte[] { 2, 0, 2, 0 });
			previousGenerator['T'] = new PostalBarcodeSymbol('T', 5 << 8 | 0, new byte[] { 2, 6, 3, 0 });
			previousGenerator['U'] = new PostalBarcodeSymbol('U', 0 << 8 | 1, new byte[] { 3, 3, 6, 6 });
			previousGenerator['V'] = new PostalBarcodeSymbol('V', 0 << 8 | 2, new byte[] { 3, 2, 0, 6 });
			previousGenerator['W'] = new PostalBarcodeSymbol('W', 0 << 8 | 3, new byte[] { 3, 2, 6, 0 });
			previousGenerator['X'] = new PostalBarcodeSymbol('X', 0 << 8 | 4, new byte[] { 2, 3, 0, 6 });
			previousGenerator['Y'] = new PostalBarcodeSymbol('Y', 0 << 8 | 5, new byte[] { 2, 3, 6, 0 });
			previousGenerator['Z'] = new PostalBarcodeSymbol('Z', 0 << 8 | 0, new byte[] { 2, 2, 0, 0 });
			// Start and stop markers carry Value 0 and a single-entry pattern instead of four.
			previousGenerator['('] = new PostalBarcodeSymbol('(', 0, new byte[] { 3 });
			previousGenerator[')'] = new PostalBarcodeSymbol(')', 0, new byte[] { 2 });
		}

		/// <summary>
		/// Gets the check sum symbols.
		/// </summary>
		/// <returns>The check sum symbols.</returns>
		protected internal override char[] GetCheckSumSymbols()
		{
			if (enableCheckSum)
			{
				// total character value
				char[] symbols = new char[1];
				int sum1 = 0, sum2 = 0;

				for (int i = 0; i < data.Length; i++)
				{
					PostalBarcodeSymbol ch = (PostalBarcodeSymbol)previousGenerator[data[i]];
					// The shift and mask split the packed Value; for example, 'A' (2<<8|5) adds 2
					// to sum1 and 5 to sum2.
					sum1 += ch.Value >> 8;
					sum2 += ch.Value & 0xFF;
				}

				// Reducing both sums mod 6 keeps each index within 0 to 5, the bounds of the
				// table. For example, "A1" gives sums 3 and 7, so row 3, column 1.
				sum1 %= 6;
				sum2 %= 6;

				// Continuing the example, checkSumTable[3][1] is 'C', whose own Value is 3<<8|1.
				symbols[0] = checkSumTable[sum1][sum2];

				return symbols;
			}

			// With checksum disabled, null signals that no check character is added.
			return null;
		}
	}
}

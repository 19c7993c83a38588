/*
 * Builds an EAN 128 barcode on top of the Code 128 class by placing an application identifier in
 * front of the data. Initialize runs the base setup and then assigns its own start symbol and
 * allowed character set. It also writes previousGenerator entries for space through DEL, for the
 * seven characters ð to ö, and for 'ý' and 'ÿ'. GetDataToEncode prefixes 'ð' and the identifier to
 * the data. GetBarcodeSymbols wraps that result with the optional start and stop symbols and the
 * first checksum symbol. GetBarcodeText builds the readable line with the identifier in
 * parentheses. ApplicationIdentifier is read on each of these calls, so setting it changes every
 * later output.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Specifies the EAN 128 Barcode that encodes alphanumeric data.
	/// </summary>
	public class PdfEan128Barcode : PdfCode128Barcode
	{
		/// <summary>
		/// Starts out null. String concatenation treats null as empty, so with no identifier the
		/// encoded data begins directly after 'ð' and the readable text begins with "()".
		/// </summary>
		private string applicationIdentifier;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan128Barcode"/> class.
		/// </summary>
		public PdfEan128Barcode()
		{
			// Assigned after the base constructor has finished, so this value replaces anything
			// that constructor set.
			isMixedBarcode = false;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfEan128Barcode"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public PdfEan128Barcode(string data) : base(data)
		{
			// Same reset as in the parameterless constructor, applied after base(data) has run.
			isMixedBarcode = false;
		}
		/// <summary>
		/// Gets or sets the application identifier.
		/// </summary>
		/// <value>
		/// The application identifier.
		/// </value>
		public string ApplicationIdentifier
		{
			get { return applicationIdentifier; }
			// Stored as given with no checks, so null or characters outside allowedSymbols reach
			// the next GetDataToEncode and GetBarcodeText calls unchanged.
			set { applicationIdentifier = value; }
		}
		/// <summary>
		/// Initialize dependant data for the barcode.
		/// </summary>
		protected override void Initialize()
		{
			// Base setup runs first, so the start symbol, allowed set and previousGenerator
			// entries assigned below overwrite any matching values it left.
			base.Initialize();

			// GetBarcodeSymbols emits this start symbol only when showStartStopCharacters is true
			// and the symbol is not '\0'.
			startSymbol = 'ý';
			// Covers the 96 characters from space (0x20) to DEL (0x7F) in code order, followed by
			// ð, ñ, ò, ó and ô.
			allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007fðñòóô";

			// For space through DEL, the second argument equals the character code minus 32; for
			// example 'A' (65) gets 33 and '~' (126) gets 94. Each of these entries gets a
			// six-element byte array.
			previousGenerator[' '] = new FileCollection(' ', 0, new byte[6] { 2, 1, 2, 2, 2, 2 });
			previousGenerator['!'] = new FileCollection('!', 1, new byte[6] { 2, 2, 2, 1, 2, 2 });
			previousGenerator['"'] = new FileCollection('"', 2, new byte[6] { 2, 2, 2, 2, 2, 1 });
			previousGenerator['#'] = new FileCollection('#', 3, new byte[6] { 1, 2, 1, 2, 2, 3 });
			previousGenerator['$'] = new FileCollection('$', 4, new byte[6] { 1, 2, 1, 3, 2, 2 });
			previousGenerator['%'] = new FileCollection('%', 5, new byte[6] { 1, 3, 1, 2, 2, 2 });
			previousGenerator['&'] = new FileCollection('&', 6, new byte[6] { 1, 2, 2, 2, 1, 3 });
			// char.Parse("'") yields the single-quote character, the same key the literal '\''
			// would give.
			previousGenerator[char.Parse("'")] = new FileCollection(char.Parse("'"), 7, new byte[6] { 1, 2, 2, 3, 1, 2 });
			previousGenerator['('] = new FileCollection('(', 8, new byte[6] { 1, 3, 2, 2, 1, 2 });
			previousGenerator[')'] = new FileCollection(')', 9, new byte[6] { 2, 2, 1, 2, 1, 3 });
			previousGenerator['*'] = new FileCollection('*', 10, new byte[6] { 2, 2, 1, 3, 1, 2 });
			previousGenerator['+'] = new FileCollection('+', 11, new byte[6] { 2, 3, 1, 2, 1, 2 });
			previousGenerator[','] = new FileCollection(',', 12, new byte[6] { 1, 1, 2, 2, 3, 2 });
			previousGenerator['-'] = new FileCollection('-', 13, new byte[6] { 1, 2, 2, 1, 3, 2 });
			previousGenerator['.'] = new FileCollection('.', 14, new byte[6] { 1, 2, 2, 2, 3, 1 });
			previousGenerator['/'] = new FileCollection('/', 15, new byte[6] { 1, 1, 3, 2, 2, 2 });
			previousGenerator['0'] = new FileCollection('0', 16, new byte[6] { 1, 2, 3, 1, 2, 2 });
			previousGenerator['1'] = new FileCollection('1', 17, new byte[6] { 1, 2, 3, 2, 2, 1 });
			previousGenerator['2'] = new FileCollection('2', 18, new byte[6] { 2, 2, 3, 2, 1, 1 });
			previousGenerator['3'] = new FileCollection('3', 19, new byte[6] { 2, 2, 1, 1, 3, 2 });
			previousGenerator['4'] = new FileCollection('4', 20, new byte[6] { 2, 2, 1, 2, 3, 1 });
			previousGenerator['5'] = new FileCollection('5', 21, new byte[6] { 2, 1, 3, 2, 1, 2 });
			previousGenerator['6'] = new FileCollection('6', 22, new byte[6] { 2, 2, 3, 1, 1, 2 });
			previousGenerator['7'] = new FileCollection('7', 23, new byte[6] { 3, 1, 2, 1, 3, 1 });
			previousGenerator['8'] = new FileCollection('8', 24, new byte[6] { 3, 1, 1, 2, 2, 2 });
			previousGenerator['9'] = new FileCollection('9', 25, new byte[6] { 3, 2, 1, 1, 2, 2 });
			previousGenerator[':'] = new FileCollection(':', 26, new byte[6] { 3, 2, 1, 2, 2, 1 });
			previousGenerator[';'] = new FileCollection(';', 27, new byte[6] { 3, 1, 2, 2, 1, 2 });
			previousGenerator['<'] = new FileCollection('<', 28, new byte[6] { 3, 2, 2, 1, 1, 2 });
			previousGenerator['='] = new FileCollection('=', 29, new byte[6] { 3, 2, 2, 2, 1, 1 });
			previousGenerator['>'] = new FileCollection('>', 30, new byte[6] { 2, 1, 2, 1, 2, 3 });
			previousGenerator['?'] = new FileCollection('?', 31, new byte[6] { 2, 1, 2, 3, 2, 1 });
			previousGenerator['@'] = new FileCollection('@', 32, new byte[6] { 2, 3, 2, 1, 2, 1 });
			previousGenerator['A'] = new FileCollection('A', 33, new byte[6] { 1, 1, 1, 3, 2, 3 });
			previousGenerator['B'] = new FileCollection('B', 34, new byte[6] { 1, 3, 1, 1, 2, 3 });
			previousGenerator['C'] = new FileCollection('C', 35, new byte[6] { 1, 3, 1, 3, 2, 1 });
			previousGenerator['D'] = new FileCollection('D', 36, new byte[6] { 1, 1, 2, 3, 1, 3 });
			previousGenerator['E'] = new FileCollection('E', 37, new byte[6] { 1, 3, 2, 1, 1, 3 });
			previousGenerator['F'] = new FileCollection('F', 38, new byte[6] { 1, 3, 2, 3, 1, 1 });
			previousGenerator['G'] = new FileCollection('G', 39, new byte[6] { 2, 1, 1, 3, 1, 3 });
			previousGenerator['H'] = new FileCollection('H', 40, new byte[6] { 2, 3, 1, 1, 1, 3 });
			previousGenerator['I'] = new FileCollection('I', 41, new byte[6] { 2, 3, 1, 3, 1, 1 });
			previousGenerator['J'] = new FileCollection('J', 42, new byte[6] { 1, 1, 2, 1, 3, 3 });
			previousGenerator['K'] = new FileCollection('K', 43, new byte[6] { 1, 1, 2, 3, 3, 1 });
			previousGenerator['L'] = new FileCollection('L', 44, new byte[6] { 1, 3, 2, 1, 3, 1 });
			previousGenerator['M'] = new FileCollection('M', 45, new byte[6] { 1, 1, 3, 1, 2, 3 });
			previousGenerator['N'] = new FileCollection('N', 46, new byte[6] { 1, 1, 3, 3, 2, 1 });
			previousGenerator['O'] = new FileCollection('O', 47, new byte[6] { 1, 3, 3, 1, 2, 1 });
			previousGenerator['P'] = new FileCollection('P', 48, new byte[6] { 3, 1, 3, 1, 2, 1 });
			previousGenerator['Q'] = new FileCollection('Q', 49, new byte[6] { 2, 1, 1, 3, 3, 1 });
			previousGenerator['R'] = new FileCollection('R', 50, new byte[6] { 2, 3, 1, 1, 3, 1 });
			previousGenerator['S'] = new FileCollection('S', 51, new byte[6] { 2, 1, 3, 1, 1, 3 });
			previousGenerator['T'] = new FileCollection('T', 52, new byte[6] { 2, 1, 3, 3, 1, 1 });
			previousGenerator['U'] = new FileCollection('U', 53, new byte[6] { 2, 1, 3, 1, 3, 1 });
			previousGenerator['V'] = new FileCollection('V', 54, new byte[6] { 3, 1, 1, 1, 2, 3 });
			previousGenerator['W'] = new FileCollection('W', 55, new byte[6] { 3, 1, 1, 3, 2, 1 });
			previousGenerator['X'] = new FileCollection('X', 56, new byte[6] { 3, 3, 1, 1, 2, 1 });
			previousGenerator['Y'] = new FileCollection('Y', 57, new byte[6] { 3, 1, 2, 1, 1, 3 });
			previousGenerator['Z'] = new FileCollection('Z', 58, new byte[6] { 3, 1, 2, 3, 1, 1 });
			previousGenerator['['] = new FileCollection('[', 59, new byte[6] { 3, 3, 2, 1, 1, 1 });
			// The key is a single backslash; the doubled backslash is only the C# escape.
			previousGenerator['\\'] = new FileCollection('\\', 60, new byte[6] { 3, 1, 4, 1, 1, 1 });
			previousGenerator[']'] = new FileCollection(']', 61, new byte[6] { 2, 2, 1, 4, 1, 1 });
			previousGenerator['^'] = new FileCollection('^', 62, new byte[6] { 4, 3, 1, 1, 1, 1 });
			previousGenerator['_'] = new FileCollection('_', 63, new byte[6] { 1, 1, 1, 2, 2, 4 });
			previousGenerator['`'] = new FileCollection('`', 64, new byte[6] { 1, 1, 1, 4, 2, 2 });
			previousGenerator['a'] = new FileCollection('a', 65, new byte[6] { 1, 2, 1, 1, 2, 4 });
			previousGenerator['b'] = new FileCollection('b', 66, new byte[6] { 1, 2, 1, 4, 2, 1 });
			previousGenerator['c'] = new FileCollection('c', 67, new byte[6] { 1, 4, 1, 1, 2, 2 });
			previousGenerator['d'] = new FileCollection('d', 68, new byte[6] { 1, 4, 1, 2, 2, 1 });
			previousGenerator['e'] = new FileCollection('e', 69, new byte[6] { 1, 1, 2, 2, 1, 4 });
			previousGenerator['f'] = new FileCollection('f', 70, new byte[6] { 1, 1, 2, 4, 1, 2 });
			previousGenerator['g'] = new FileCollection('g', 71, new byte[6] { 1, 2, 2, 1, 1, 4 });
			previousGenerator['h'] = new FileCollection('h', 72, new byte[6] { 1, 2, 2, 4, 1, 1 });
			previousGenerator['i'] = new FileCollection('i', 73, new byte[6] { 1, 4, 2, 1, 1, 2 });
			previousGenerator['j'] = new FileCollection('j', 74, new byte[6] { 1, 4, 2, 2, 1, 1 });
			previousGenerator['k'] = new FileCollection('k', 75, new byte[6] { 2, 4, 1, 2, 1, 1 });
			previousGenerator['l'] = new FileCollection('l', 76, new byte[6] { 2, 2, 1, 1, 1, 4 });
			previousGenerator['m'] = new FileCollection('m', 77, new byte[6] { 4, 1, 3, 1, 1, 1 });
			previousGenerator['n'] = new FileCollection('n', 78, new byte[6] { 2, 4, 1, 1, 1, 2 });
			previousGenerator['o'] = new FileCollection('o', 79, new byte[6] { 1, 3, 4, 1, 1, 1 });
			previousGenerator['p'] = new FileCollection('p', 80, new byte[6] { 1, 1, 1, 2, 4, 2 });
			previousGenerator['q'] = new FileCollection('q', 81, new byte[6] { 1, 2, 1, 1, 4, 2 });
			previousGenerator['r'] = new FileCollection('r', 82, new byte[6] { 1, 2, 1, 2, 4, 1 });
			previousGenerator['s'] = new FileCollection('s', 83, new byte[6] { 1, 1, 4, 2, 1, 2 });
			previousGenerator['t'] = new FileCollection('t', 84, new byte[6] { 1, 2, 4, 1, 1, 2 });
			previousGenerator['u'] = new FileCollection('u', 85, new byte[6] { 1, 2, 4, 2, 1, 1 });
			previousGenerator['v'] = new FileCollection('v', 86, new byte[6] { 4, 1, 1, 2, 1, 2 });
			previousGenerator['w'] = new FileCollection('w', 87, new byte[6] { 4, 2, 1, 1, 1, 2 });
			previousGenerator['x'] = new FileCollection('x', 88, new byte[6] { 4, 2, 1, 2, 1, 1 });
			previousGenerator['y'] = new FileCollection('y', 89, new byte[6] { 2, 1, 2, 1, 4, 1 });
			previousGenerator['z'] = new FileCollection('z', 90, new byte[6] { 2, 1, 4, 1, 2, 1 });
			previousGenerator['{'] = new FileCollection('{', 91, new byte[6] { 4, 1, 2, 1, 2, 1 });
			previousGenerator['|'] = new FileCollection('|', 92, new byte[6] { 1, 1, 1, 1, 4, 3 });
			previousGenerator['}'] = new FileCollection('}', 93, new byte[6] { 1, 1, 1, 3, 4, 1 });
			previousGenerator['~'] = new FileCollection('~', 94, new byte[6] { 1, 3, 1, 1, 4, 1 });
			previousGenerator['\x007F'] = new FileCollection('\x007F', 95, new byte[6] { 1, 1, 4, 1, 1, 3 });

			// These seven characters take the numbers 96 to 102, but not in the order of their
			// character codes. For example, 'ð' gets 102 while 'ò' gets 96, so no fixed offset
			// derives these values.
			previousGenerator['ð'] = new FileCollection('ð', 102, new byte[6] { 4, 1, 1, 1, 3, 1 });
			previousGenerator['ñ'] = new FileCollection('ñ', 97, new byte[6] { 4, 1, 1, 1, 1, 3 });
			previousGenerator['ò'] = new FileCollection('ò', 96, new byte[6] { 1, 1, 4, 3, 1, 1 });
			previousGenerator['ó'] = new FileCollection('ó', 100, new byte[6] { 1, 1, 4, 1, 3, 1 });
			previousGenerator['ô'] = new FileCollection('ô', 98, new byte[6] { 4, 1, 1, 3, 1, 1 });
			previousGenerator['õ'] = new FileCollection('õ', 99, new byte[6] { 1, 1, 3, 1, 4, 1 });
			previousGenerator['ö'] = new FileCollection('ö', 101, new byte[6] { 3, 1, 1, 1, 4, 1 });

			// Keyed by the literal 'ý' but built from startSymbol, so the key and the entry's
			// character agree only while startSymbol is 'ý'.
			previousGenerator['ý'] = new FileCollection(startSymbol, 104, new byte[6] { 2, 1, 1, 2, 1, 4 });
			// Unlike every other entry here, this one gets -1 as its number and a seven-element
			// array.
			previousGenerator['ÿ'] = new FileCollection('ÿ', -1, new byte[7] { 2, 3, 3, 1, 1, 1, 2 });
		}
		/// <summary>
		/// Gets the data to encode from the specified original data.
		/// </summary>
		/// <param name="originalData">The original data.</param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData)
		{
			// There is no separator between the identifier and the data. For example, identifier
			// "01" and data "123" give "ð01123". GetBarcodeSymbols passes the data with the
			// checksum already appended, so the checksum lands at the end.
			return "ð" + applicationIdentifier + originalData;
		}
		/// <summary>
		/// Gets the barcode text.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeText()
		{
			// Stays empty unless a checksum is both requested and available.
			string checkSumText = string.Empty;
			if (showCheckSum)
			{
				char[] checkSumSymbols = GetCheckSumSymbols();
				// A null result leaves checkSumText empty instead of failing.
				if (checkSumSymbols != null)
				{
					// Only the first checksum symbol is shown, as a one-character string.
					checkSumText = new string(checkSumSymbols[0], 1);
				}
			}
			// For example, identifier "01", data "123" and first checksum symbol c give
			// "(01)123c". Without showCheckSum the result is "(01)123".
			return "(" + applicationIdentifier + ")" + data + checkSumText;
		}
		/// <summary>
		/// Gets the barcode symbols.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeSymbols()
		{
			// The start symbol becomes an empty string when showStartStopCharacters is false or
			// startSymbol is '\0'.
			string barcodeStart = startSymbol == '\0' || !showStartStopCharacters ? string.Empty : new string(startSymbol, 1);
			// The same rule applies to stopSymbol, which this class does not assign.
			string barcodeStop = stopSymbol == '\0' || !showStartStopCharacters ? string.Empty : new string(stopSymbol, 1);
			char[] checkSumCharacters = GetCheckSumSymbols();
			// Only the first checksum symbol is used, matching the one GetBarcodeText displays.
			string checkSum = new string(checkSumCharacters[0], 1);

			// The checksum is appended before GetDataToEncode runs, so the order is start, 'ð',
			// identifier, data, checksum, stop. With start 'ý', identifier "01", data "123" and
			// checksum c, the result is "ýð01123c" followed by the stop symbol when it is shown.
			return barcodeStart + GetDataToEncode(data + checkSum) + barcodeStop;
		}
	}
}

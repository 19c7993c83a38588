/*
 * Sets up a Code 128 barcode for the character set B by supplying data to the shared
 * PdfCode128Barcode base class: a start character, the characters input may contain, and a lookup
 * table keyed by character. Initialize runs the base setup first and then fills previousGenerator
 * with one entry per character. Each entry holds the character, an integer value and a byte
 * pattern. Both constructors mark the barcode as not mixed. GetDataToEncode hands the caller's
 * text to the inherited encoding unchanged.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents the Code128b barcode symbology.
	/// </summary>
	public class PdfCode128BBarcode : PdfCode128Barcode
	{
		#region Internal fields

		/// <summary>
		/// These are the keys of the table entries with values 98, 99 and 101. Only shiftASymbol is
		/// also listed in allowedSymbols, so codeCSymbol and codeASymbol have table entries but are
		/// not accepted as input characters.
		/// </summary>
		internal const char shiftASymbol = 'ô';
		internal const char codeCSymbol = 'ü';
		internal const char codeASymbol = 'ú';
		#endregion
		
		#region Constructors

		/// <summary>
		/// Initializes new instance of the PdfCode128BBarcode class.
		/// </summary>
		public PdfCode128BBarcode()
		{
			// Sets isMixedBarcode to false for an instance created without data.
			this.isMixedBarcode = false;
		}

		/// <summary>
		/// Initializes new instance of the PdfCode128BBarcode class.
		/// </summary>
		/// <param name="data">string to encode as barcode.</param>
		public PdfCode128BBarcode (string data) : base (data)
		{
			// This assignment runs after base(data) has finished, so whatever the base constructor
			// left in isMixedBarcode is replaced with false.
			this.isMixedBarcode = false;
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Calls base.Initialize before anything else, so the start symbol, allowed set and table
		/// entries written here land after the base setup. If the order were reversed,
		/// base.Initialize could overwrite them if it sets the same fields.
		/// </summary>
		protected override void Initialize ()
		{
			base.Initialize ();

			// 'ý' is also the key of the table entry with value 104. It is absent from
			// allowedSymbols, so it can start the barcode without being listed as a data
			// character.
			this.startSymbol = 'ý';

			this.allowedSymbols = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";

			this.previousGenerator [' '] = new FileCollection (' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			this.previousGenerator ['!'] = new FileCollection ('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			this.previousGenerator ['\"'] = new FileCollection ('\"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			this.previousGenerator ['#'] = new FileCollection ('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			this.previousGenerator ['$'] = new FileCollection ('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			this.previousGenerator ['%'] = new FileCollection ('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			this.previousGenerator ['&'] = new FileCollection ('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			this.previousGenerator ['\''] = new FileCollection ('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			this.previousGenerator ['('] = new FileCollection ('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			this.previousGenerator [')'] = new FileCollection (')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			this.previousGenerator ['*'] = new FileCollection ('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			this.previousGenerator ['+'] = new FileCollection ('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			this.previousGenerator [','] = new FileCollection (',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			this.previousGenerator ['-'] = new FileCollection ('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			this.previousGenerator ['.'] = new FileCollection ('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			this.previousGenerator ['/'] = new FileCollection ('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			this.previousGenerator ['0'] = new FileCollection ('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			this.previousGenerator ['1'] = new FileCollection ('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			this.previousGenerator ['2'] = new FileCollection ('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			this.previousGenerator ['3'] = new FileCollection ('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			this.previousGenerator ['4'] = new FileCollection ('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			this.previousGenerator ['5'] = new FileCollection ('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			this.previousGenerator ['6'] = new FileCollection ('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			this.previousGenerator ['7'] = new FileCollection ('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			this.previousGenerator ['8'] = new FileCollection ('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			this.previousGenerator ['9'] = new FileCollection ('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			this.previousGenerator [':'] = new FileCollection (':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			this.previousGenerator [';'] = new FileCollection (';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			this.previousGenerator ['<'] = new FileCollection ('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			this.previousGenerator ['='] = new FileCollection ('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			this.previousGenerator ['>'] = new FileCollection ('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			this.previousGenerator ['?'] = new FileCollection ('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			this.previousGenerator ['@'] = new FileCollection ('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			this.previousGenerator ['A'] = new FileCollection ('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			this.previousGenerator ['B'] = new FileCollection ('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			this.previousGenerator ['C'] = new FileCollection ('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			this.previousGenerator ['D'] = new FileCollection ('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			this.previousGenerator ['E'] = new FileCollection ('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			this.previousGenerator ['F'] = new FileCollection ('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			this.previousGenerator ['G'] = new FileCollection ('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			this.previousGenerator ['H'] = new FileCollection ('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			this.previousGenerator ['I'] = new FileCollection ('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			this.previousGenerator ['J'] = new FileCollection ('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			this.previousGenerator ['K'] = new FileCollection ('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			this.previousGenerator ['L'] = new FileCollection ('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			this.previousGenerator ['M'] = new FileCollection ('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			this.previousGenerator ['N'] = new FileCollection ('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			this.previousGenerator ['O'] = new FileCollection ('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			this.previousGenerator ['P'] = new FileCollection ('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			this.previousGenerator ['Q'] = new FileCollection ('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			this.previousGenerator ['R'] = new FileCollection ('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			this.previousGenerator ['S'] = new FileCollection ('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			this.previousGenerator ['T'] = new FileCollection ('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			this.previousGenerator ['U'] = new FileCollection ('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			this.previousGenerator ['V'] = new FileCollection ('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			this.previousGenerator ['W'] = new FileCollection ('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			this.previousGenerator ['X'] = new FileCollection ('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			this.previousGenerator ['Y'] = new FileCollection ('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			this.previousGenerator ['Z'] = new FileCollection ('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			this.previousGenerator ['['] = new FileCollection ('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			this.previousGenerator ['\\'] = new FileCollection ('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			this.previousGenerator [']'] = new FileCollection (']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			this.previousGenerator ['^'] = new FileCollection ('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			this.previousGenerator ['_'] = new FileCollection ('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			this.previousGenerator ['`'] = new FileCollection ('`', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			this.previousGenerator ['a'] = new FileCollection ('a', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			this.previousGenerator ['b'] = new FileCollection ('b', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			this.previousGenerator ['c'] = new FileCollection ('c', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			this.previousGenerator ['d'] = new FileCollection ('d', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			this.previousGenerator ['e'] = new FileCollection ('e', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			this.previousGenerator ['f'] = new FileCollection ('f', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			this.previousGenerator ['g'] = new FileCollection ('g', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			this.previousGenerator ['h'] = new FileCollection ('h', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			this.previousGenerator ['i'] = new FileCollection ('i', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			this.previousGenerator ['j'] = new FileCollection ('j', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			this.previousGenerator ['k'] = new FileCollection ('k', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			this.previousGenerator ['l'] = new FileCollection ('l', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			this.previousGenerator ['m'] = new FileCollection ('m', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			this.previousGenerator ['n'] = new FileCollection ('n', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			this.previousGenerator ['o'] = new FileCollection ('o', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			this.previousGenerator ['p'] = new FileCollection ('p', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			this.previousGenerator ['q'] = new FileCollection ('q', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			this.previousGenerator ['r'] = new FileCollection ('r', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			this.previousGenerator ['s'] = new FileCollection ('s', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			this.previousGenerator ['t'] = new FileCollection ('t', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			this.previousGenerator ['u'] = new FileCollection ('u', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			this.previousGenerator ['v'] = new FileCollection ('v', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			this.previousGenerator ['w'] = new FileCollection ('w', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			this.previousGenerator ['x'] = new FileCollection ('x', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			this.previousGenerator ['y'] = new FileCollection ('y', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			this.previousGenerator ['z'] = new FileCollection ('z', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			this.previousGenerator ['{'] = new FileCollection ('{', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			this.previousGenerator ['|'] = new FileCollection ('|', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			this.previousGenerator ['}'] = new FileCollection ('}', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			this.previousGenerator ['~'] = new FileCollection ('~', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			this.previousGenerator ['\u007F'] = new FileCollection ('\u007F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			// From here on the values no longer follow character order; each one is given
			// explicitly. For example, ð comes before ñ in allowedSymbols but gets 102 against ñ's
			// 97. Taken with the values 0 to 95 above, every integer from 0 to 102, plus 104, is
			// used exactly once.
			this.previousGenerator ['ð'] = new FileCollection ('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			this.previousGenerator ['ñ'] = new FileCollection ('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			this.previousGenerator ['ò'] = new FileCollection ('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			this.previousGenerator ['ó'] = new FileCollection ('ó', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			// The constants serve as keys and as first arguments, so changing a constant's
			// character moves its entry to that character without touching the value or pattern.
			this.previousGenerator [shiftASymbol] = new FileCollection (shiftASymbol, 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			this.previousGenerator [codeCSymbol] = new FileCollection (codeCSymbol, 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			this.previousGenerator [codeASymbol] = new FileCollection (codeASymbol, 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			// This is the entry for the start symbol chosen above, with the value 104.
			this.previousGenerator ['ý'] = new FileCollection ('ý', 104, new byte[] { 2, 1, 1, 2, 1, 4 });
			// This is the only entry with a negative value (-1) and the only pattern with seven
			// bytes instead of six. 'ÿ' is neither the start symbol nor in allowedSymbols.
			this.previousGenerator ['ÿ'] = new FileCollection ('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <summary>
		/// Preprocesses the original data for encoding.
		/// </summary>
		/// <param name="originalData">The original data to preprocess.</param>
		/// <returns>Preprocessed data.</returns>
		protected override string GetDataToEncode (string originalData)
		{
			// Returns the input as given, null and empty strings included. Characters outside
			// allowedSymbols are neither removed nor rewritten here.
			return originalData;
		}
		#endregion
	}
}

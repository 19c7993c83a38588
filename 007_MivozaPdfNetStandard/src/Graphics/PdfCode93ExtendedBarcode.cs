/*
 * Encodes any 7-bit ASCII character in a Code 93 barcode by replacing each input character with
 * one or two symbols. Initialize first runs the base setup. It then widens allowedSymbols to all
 * 128 characters from 0x00 to 0x7F and fills extendedEncodings with one entry per character.
 * GetDataToEncode walks the input and concatenates each character's entry. Its output is made only
 * of the symbols that appear as values in that table. The table exists only after Initialize has
 * run, so that call has to come before any encoding.
 */
using System.Collections.Generic;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	///  Specifies the Code93 Extended barcode that can represent the complete 128 ASCII character set.
	/// </summary>
	public class PdfCode93ExtendedBarcode : PdfCode93Barcode
	{
		/// <summary>
		/// Lookup from each input character to the symbols that replace it. Its keys cover every
		/// code from 0x00 to 0x7F, 128 entries in all, and each value holds either one symbol or
		/// two. It stays null until Initialize assigns it.
		/// </summary>
		private Dictionary<char, char[]> extendedEncodings;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode93ExtendedBarcode" /> class.
		/// </summary>
		public PdfCode93ExtendedBarcode()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCode93ExtendedBarcode"/> class with the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		public PdfCode93ExtendedBarcode(string data) : base(data)
		{
		}
		/// <summary>
		/// Initialize dependant data for the barcode.
		/// </summary>
		protected override void Initialize()
		{
			// The base setup runs first, so the allowedSymbols value assigned on the next line is
			// the one left in effect for this class.
			base.Initialize();
			// Lists all 128 characters from 0x00 to 0x7F in code order, which is exactly the set
			// given keys in extendedEncodings below, so every allowed character has a table entry.
			allowedSymbols = "\0\x0001\x0002\x0003\x0004\x0005\x0006\a\b\t\n\v\f\r\x000E\x000F\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001a\x001b\x001c\x001d\x001e\x001f !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007f";

			// Each character maps either to a single symbol or to a shift symbol followed by the character to code.
			extendedEncodings = new Dictionary<char, char[]>();

			// NUL
			extendedEncodings['\x0000'] = new char[] { 'ü', 'U' };
			// SOH
			extendedEncodings['\x0001'] = new [] { 'û', 'A' };
			// STX
			extendedEncodings['\x0002'] = new [] { 'û', 'B' };
			// ETX
			extendedEncodings['\x0003'] = new [] { 'û', 'C' };
			// EOT
			extendedEncodings['\x0004'] = new [] { 'û', 'D' };
			// ENQ
			extendedEncodings['\x0005'] = new [] { 'û', 'E' };
			// ACK
			extendedEncodings['\x0006'] = new [] { 'û', 'F' };
			// BEL
			extendedEncodings['\x0007'] = new [] { 'û', 'G' };
			// BS
			extendedEncodings['\x0008'] = new [] { 'û', 'H' };
			// HT
			extendedEncodings['\x0009'] = new [] { 'û', 'I' };
			// LF
			extendedEncodings['\x000A'] = new [] { 'û', 'J' };
			// VT
			extendedEncodings['\x000B'] = new [] { 'û', 'K' };
			// FF
			extendedEncodings['\x000C'] = new [] { 'û', 'L' };
			// CR
			extendedEncodings['\x000D'] = new [] { 'û', 'M' };
			// SO
			extendedEncodings['\x000E'] = new [] { 'û', 'N' };
			// SI
			extendedEncodings['\x000F'] = new [] { 'û', 'O' };
			// DLE
			extendedEncodings['\x0010'] = new [] { 'û', 'P' };
			// DC1
			extendedEncodings['\x0011'] = new [] { 'û', 'Q' };
			// DC2
			extendedEncodings['\x0012'] = new [] { 'û', 'R' };
			// DC3
			extendedEncodings['\x0013'] = new [] { 'û', 'S' };
			// DC4
			extendedEncodings['\x0014'] = new [] { 'û', 'T' };
			// NAK
			extendedEncodings['\x0015'] = new [] { 'û', 'U' };
			// SYN
			extendedEncodings['\x0016'] = new [] { 'û', 'V' };
			// ETB
			extendedEncodings['\x0017'] = new [] { 'û', 'W' };
			// CAN
			extendedEncodings['\x0018'] = new [] { 'û', 'X' };
			// EM
			extendedEncodings['\x0019'] = new [] { 'û', 'Y' };
			// SUB
			extendedEncodings['\x001A'] = new [] { 'û', 'Z' };
			// ESC
			extendedEncodings['\x001B'] = new [] { 'ü', 'A' };
			// FS
			extendedEncodings['\x001C'] = new [] { 'ü', 'B' };
			// GS
			extendedEncodings['\x001D'] = new [] { 'ü', 'C' };
			// RS
			extendedEncodings['\x001E'] = new [] { 'ü', 'D' };
			// US
			extendedEncodings['\x001F'] = new [] { 'ü', 'E' };
			// SP
			extendedEncodings['\x0020'] = new [] { ' ' };
			// !
			extendedEncodings['\x0021'] = new [] { 'ý', 'A' };
			// "
			extendedEncodings['\x0022'] = new [] { 'ý', 'B' };
			// #
			extendedEncodings['\x0023'] = new [] { 'ý', 'C' };
			// $
			extendedEncodings['\x0024'] = new [] { 'ý', 'D' };
			// %
			extendedEncodings['\x0025'] = new [] { 'ý', 'E' };
			// &
			extendedEncodings['\x0026'] = new [] { 'ý', 'F' };
			// '
			extendedEncodings['\x0027'] = new [] { 'ý', 'G' };
			// (
			extendedEncodings['\x0028'] = new [] { 'ý', 'H' };
			// )
			extendedEncodings['\x0029'] = new [] { 'ý', 'I' };
			// *
			extendedEncodings['\x002A'] = new [] { 'ý', 'J' };
			// +
			extendedEncodings['\x002B'] = new [] { 'ý', 'K' };
			// ,
			extendedEncodings['\x002C'] = new [] { 'ý', 'L' };
			// -
			extendedEncodings['\x002D'] = new [] { 'ý', 'M' };
			// .
			extendedEncodings['\x002E'] = new [] { 'ý', 'N' };
			// /
			extendedEncodings['\x002F'] = new [] { 'ý', 'O' };

			// 0-9
			extendedEncodings['\x0030'] = new[] { '0' };
			// Digits map to a one-element array holding the digit itself, so GetDataToEncode
			// copies them unchanged; for example '7' stays '7'.
			extendedEncodings['\x0031'] = new[] { '1' };
			extendedEncodings['\x0032'] = new[] { '2' };
			extendedEncodings['\x0033'] = new[] { '3' };
			extendedEncodings['\x0034'] = new[] { '4' };
			extendedEncodings['\x0035'] = new[] { '5' };
			extendedEncodings['\x0036'] = new[] { '6' };
			extendedEncodings['\x0037'] = new[] { '7' };
			extendedEncodings['\x0038'] = new[] { '8' };
			extendedEncodings['\x0039'] = new[] { '9' };
			// :
			extendedEncodings['\x003A'] = new [] { 'ý', 'Z' };
			// ;
			extendedEncodings['\x003B'] = new [] { 'ü', 'F' };
			// <
			extendedEncodings['\x003C'] = new [] { 'ü', 'G' };
			// =
			extendedEncodings['\x003D'] = new [] { 'ü', 'H' };
			// >
			extendedEncodings['\x003E'] = new [] { 'ü', 'I' };
			// ?
			extendedEncodings['\x003F'] = new [] { 'ü', 'J' };
			// @
			extendedEncodings['\x0040'] = new [] { 'ü', 'V' };

			// Uppercase letters also map to themselves. Together with the digits and space they
			// are the only one-symbol entries; every other character becomes a pair, such as 'a'
			// becoming 'þ','A'.
			extendedEncodings['\x0041'] = new[] { 'A' };
			extendedEncodings['\x0042'] = new[] { 'B' };
			extendedEncodings['\x0043'] = new[] { 'C' };
			extendedEncodings['\x0044'] = new[] { 'D' };
			extendedEncodings['\x0045'] = new[] { 'E' };
			extendedEncodings['\x0046'] = new[] { 'F' };
			extendedEncodings['\x0047'] = new[] { 'G' };
			extendedEncodings['\x0048'] = new[] { 'H' };
			extendedEncodings['\x0049'] = new[] { 'I' };
			extendedEncodings['\x004A'] = new[] { 'J' };
			extendedEncodings['\x004B'] = new[] { 'K' };
			extendedEncodings['\x004C'] = new[] { 'L' };
			extendedEncodings['\x004D'] = new[] { 'M' };
			extendedEncodings['\x004E'] = new[] { 'N' };
			extendedEncodings['\x004F'] = new[] { 'O' };
			extendedEncodings['\x0050'] = new[] { 'P' };
			extendedEncodings['\x0051'] = new[] { 'Q' };
			extendedEncodings['\x0052'] = new[] { 'R' };
			extendedEncodings['\x0053'] = new[] { 'S' };
			extendedEncodings['\x0054'] = new[] { 'T' };
			extendedEncodings['\x0055'] = new[] { 'U' };
			extendedEncodings['\x0056'] = new[] { 'V' };
			extendedEncodings['\x0057'] = new[] { 'W' };
			extendedEncodings['\x0058'] = new[] { 'X' };
			extendedEncodings['\x0059'] = new[] { 'Y' };
			extendedEncodings['\x005A'] = new[] { 'Z' };

			// [
			extendedEncodings['\x005B'] = new [] { 'ü', 'K' };
			// \
			extendedEncodings['\x005C'] = new [] { 'ü', 'L' };
			// ]
			extendedEncodings['\x005D'] = new [] { 'ü', 'M' };
			// ^
			extendedEncodings['\x005E'] = new [] { 'ü', 'N' };
			// _
			extendedEncodings['\x005F'] = new [] { 'ü', 'O' };
			// `
			extendedEncodings['\x0060'] = new [] { 'ü', 'W' };
			// a
			extendedEncodings['\x0061'] = new [] { 'þ', 'A' };
			// b
			extendedEncodings['\x0062'] = new [] { 'þ', 'B' };
			// c
			extendedEncodings['\x0063'] = new [] { 'þ', 'C' };
			// d
			extendedEncodings['\x0064'] = new [] { 'þ', 'D' };
			// e
			extendedEncodings['\x0065'] = new [] { 'þ', 'E' };
			// f
			extendedEncodings['\x0066'] = new [] { 'þ', 'F' };
			// g
			extendedEncodings['\x0067'] = new [] { 'þ', 'G' };
			// h
			extendedEncodings['\x0068'] = new [] { 'þ', 'H' };
			// i
			extendedEncodings['\x0069'] = new [] { 'þ', 'I' };
			// j
			extendedEncodings['\x006A'] = new [] { 'þ', 'J' };
			// k
			extendedEncodings['\x006B'] = new [] { 'þ', 'K' };
			// l
			extendedEncodings['\x006C'] = new [] { 'þ', 'L' };
			// m
			extendedEncodings['\x006D'] = new [] { 'þ', 'M' };
			// n
			extendedEncodings['\x006E'] = new [] { 'þ', 'N' };
			// o
			extendedEncodings['\x006F'] = new [] { 'þ', 'O' };
			// p
			extendedEncodings['\x0070'] = new [] { 'þ', 'P' };
			// q
			extendedEncodings['\x0071'] = new [] { 'þ', 'Q' };
			// r
			extendedEncodings['\x0072'] = new [] { 'þ', 'R' };
			// s
			extendedEncodings['\x0073'] = new [] { 'þ', 'S' };
			// t
			extendedEncodings['\x0074'] = new [] { 'þ', 'T' };
			// u
			extendedEncodings['\x0075'] = new [] { 'þ', 'U' };
			// v
			extendedEncodings['\x0076'] = new [] { 'þ', 'V' };
			// w
			extendedEncodings['\x0077'] = new [] { 'þ', 'W' };
			// x
			extendedEncodings['\x0078'] = new [] { 'þ', 'X' };
			// y
			extendedEncodings['\x0079'] = new [] { 'þ', 'Y' };
			// z
			extendedEncodings['\x007A'] = new [] { 'þ', 'Z' };

			// {
			extendedEncodings['\x007B'] = new [] { 'ü', 'P' };
			// |
			extendedEncodings['\x007C'] = new [] { 'ü', 'Q' };
			// }
			extendedEncodings['\x007D'] = new [] { 'ü', 'R' };
			// ~
			extendedEncodings['\x007E'] = new [] { 'ü', 'S' };
			// DEL
			extendedEncodings['\x007F'] = new [] { 'ü', 'T' };
		}
		/// <summary>
		/// Gets the data to encode from the specified original data.
		/// </summary>
		/// <param name="originalData">The original data.</param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData)
		{
			// Collects the expanded symbols. Because each entry holds one or two symbols, the
			// result is between the input length and twice that length.
			StringBuilder sb = new StringBuilder();

			// Walks the input in order, so the output keeps the character order. An empty string
			// yields an empty result, and a null string throws when Length is read.
			for (int i = 0; i < originalData.Length; i++)
			{
				// The Dictionary indexer throws KeyNotFoundException for any character outside
				// 0x00 to 0x7F, such as 'é', because only those 128 codes have keys.
				char[] encoded = extendedEncodings[originalData[i]];

				if (encoded != null)
				{
					// Appends the entry's symbols in order. For example, "a:" produces 'þ','A' and
					// then 'ý','Z', giving "þAýZ", while "A1" stays "A1".
					for (int k = 0; k < encoded.Length; k++)
					{
						sb.Append(encoded[k]);
					}
				}
			}

			// The returned string contains only shift characters, digits, uppercase letters and
			// space, since those are the only symbols stored as values in extendedEncodings.
			return sb.ToString();
		}
	}
}

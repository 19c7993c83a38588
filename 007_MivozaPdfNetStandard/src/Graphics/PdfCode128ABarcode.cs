/*
 * Defines the Code 128 set A variant. It fills previousGenerator with a fixed table of
 * FileCollection entries and encodes its data one character at a time. Initialize runs the base
 * setup first, then sets the start symbol and narrows allowedSymbols to control characters, space
 * through underscore and five extra characters. Because GetDataToEncode returns the data
 * unchanged, each data character is its own lookup key in that table. Both constructors clear
 * isMixedBarcode, so the base GetCheckSumSymbols turns the weighted sum into a symbol through
 * GetSymbolByValue instead of symbolOffset. The three internal char constants are markers that the
 * mixed encoder in PdfCode128Barcode appends and looks up.
 */
namespace Mivoza.Pdf.Graphics
{
  /// <summary>
  /// Represents Code 128 A barcode.
  /// </summary>
  public class PdfCode128ABarcode : PdfCode128Barcode
  {
    /// <summary>
    /// Shift symbol.
    /// </summary>
    internal const char shiftSymbol = 'ô';
    /// <summary>
    /// Switch to code set C symbol.
    /// </summary>
    internal const char codeCSymbol = 'ü';
    /// <summary>
    /// Switch to code set B symbol.
    /// </summary>
    internal const char codeBSymbol = 'û';

    /// <summary>
    /// Initializes a new instance of PdfCode128ABarcode class.
    /// </summary>
    public PdfCode128ABarcode()
    {
      // The base constructor has already set this flag to true. Clearing it afterwards makes
      // GetCheckSumSymbols pick the check character with GetSymbolByValue, which relies on the
      // fixed table built in Initialize, instead of the computed keys and symbolOffset that the
      // mixed encoder produces.
      isMixedBarcode = false;
    }

    /// <summary>
    /// Initializes a new instance of PdfCode128ABarcode class.
    /// </summary>
    /// <param name="data">Data.</param>
    public PdfCode128ABarcode(string data) : base(data)
    {
      // base(data) chains to the parameterless base constructor and assigns Data before this line
      // runs, so the flag is still true during that assignment and only turns false here.
      isMixedBarcode = false;
    }

    /// <summary>
    /// Initialize barcode.
    /// </summary>
    protected override void Initialize()
    {
      // The base Initialize sets the stop symbol, a zero intercharacter gap, checksum on but
      // hidden, and a wider allowedSymbols list. It must run first, because the assignment below
      // replaces that list; in the opposite order the base list would overwrite the set A list.
      base.Initialize();
      // 'ù' is registered below with value 103, and GetCheckSumSymbols seeds its running sum with
      // the value of previousGenerator[startSymbol], so every checksum for this set starts from
      // 103.
      startSymbol = 'ù';
      
      allowedSymbols =
          "\0\u0001\u0002\u0003\u0004\u0005\u0006\u0007\b\t\n\u000B\f\r\u000E\u000F\u0010\u0011\u0012\u0013\u0014" +
          "\u0015\u0016\u0017\u0018\u0019\u001A\u001B\u001C\u001D\u001E\u001F !\"#$%&'()*+,-./0123456789:;<=>?@ABCD" +
          "EFGHIJKLMNOPQRSTUVWXYZ[\\]^_ðñòóô";

      previousGenerator['\0'] = new Mivoza.Pdf.NetStandard.FileCollection('\0', 64, new byte[] { 1, 1, 1, 4, 2, 2 });
      previousGenerator['\u0001'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0001', 65, new byte[] { 1, 2, 1, 1, 2, 4 });
      previousGenerator['\u0002'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0002', 66, new byte[] { 1, 2, 1, 4, 2, 1 });
      previousGenerator['\u0003'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0003', 67, new byte[] { 1, 4, 1, 1, 2, 2 });
      previousGenerator['\u0004'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0004', 68, new byte[] { 1, 4, 1, 2, 2, 1 });
      previousGenerator['\u0005'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0005', 69, new byte[] { 1, 1, 2, 2, 1, 4 });
      previousGenerator['\u0006'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0006', 70, new byte[] { 1, 1, 2, 4, 1, 2 });
      previousGenerator['\u0007'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0007', 71, new byte[] { 1, 2, 2, 1, 1, 4 });
      previousGenerator['\b'] = new Mivoza.Pdf.NetStandard.FileCollection('\b', 72, new byte[] { 1, 2, 2, 4, 1, 1 });
      previousGenerator['\t'] = new Mivoza.Pdf.NetStandard.FileCollection('\t', 73, new byte[] { 1, 4, 2, 1, 1, 2 });
      previousGenerator['\n'] = new Mivoza.Pdf.NetStandard.FileCollection('\n', 74, new byte[] { 1, 4, 2, 2, 1, 1 });
      previousGenerator['\u000B'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000B', 75, new byte[] { 2, 4, 1, 2, 1, 1 });
      previousGenerator['\u000C'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000C', 76, new byte[] { 2, 2, 1, 1, 1, 4 });
      previousGenerator['\r'] = new Mivoza.Pdf.NetStandard.FileCollection('\r', 77, new byte[] { 4, 1, 3, 1, 1, 1 });
      previousGenerator['\u000E'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000E', 78, new byte[] { 2, 4, 1, 1, 1, 2 });
      previousGenerator['\u000F'] = new Mivoza.Pdf.NetStandard.FileCollection('\u000F', 79, new byte[] { 1, 3, 4, 1, 1, 1 });
      previousGenerator['\u0010'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0010', 80, new byte[] { 1, 1, 1, 2, 4, 2 });
      previousGenerator['\u0011'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0011', 81, new byte[] { 1, 2, 1, 1, 4, 2 });
      previousGenerator['\u0012'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0012', 82, new byte[] { 1, 2, 1, 2, 4, 1 });
      previousGenerator['\u0013'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0013', 83, new byte[] { 1, 1, 4, 2, 1, 2 });
      previousGenerator['\u0014'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0014', 84, new byte[] { 1, 2, 4, 1, 1, 2 });
      previousGenerator['\u0015'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0015', 85, new byte[] { 1, 2, 4, 2, 1, 1 });
      previousGenerator['\u0016'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0016', 86, new byte[] { 4, 1, 1, 2, 1, 2 });
      previousGenerator['\u0017'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0017', 87, new byte[] { 4, 2, 1, 1, 1, 2 });
      previousGenerator['\u0018'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0018', 88, new byte[] { 4, 2, 1, 2, 1, 1 });
      previousGenerator['\u0019'] = new Mivoza.Pdf.NetStandard.FileCollection('\u0019', 89, new byte[] { 2, 1, 2, 1, 4, 1 });
      previousGenerator['\u001A'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001A', 90, new byte[] { 2, 1, 4, 1, 2, 1 });
      previousGenerator['\u001B'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001B', 91, new byte[] { 4, 1, 2, 1, 2, 1 });
      previousGenerator['\u001C'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001C', 92, new byte[] { 1, 1, 1, 1, 4, 3 });
      previousGenerator['\u001D'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001D', 93, new byte[] { 1, 1, 1, 3, 4, 1 });
      previousGenerator['\u001E'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001E', 94, new byte[] { 1, 3, 1, 1, 4, 1 });
      previousGenerator['\u001F'] = new Mivoza.Pdf.NetStandard.FileCollection('\u001F', 95, new byte[] { 1, 1, 4, 1, 1, 3 });
      // From space on, the value is the character code minus 32: space (32) gets 0, 'A' (65) gets
      // 33 and '_' (95) gets 63. These are the values that GetCheckSumSymbols multiplies by
      // position.
      previousGenerator[' '] = new Mivoza.Pdf.NetStandard.FileCollection(' ', 0, new byte[] { 2, 1, 2, 2, 2, 2 });
      previousGenerator['!'] = new Mivoza.Pdf.NetStandard.FileCollection('!', 1, new byte[] { 2, 2, 2, 1, 2, 2 });
      previousGenerator['"'] = new Mivoza.Pdf.NetStandard.FileCollection('"', 2, new byte[] { 2, 2, 2, 2, 2, 1 });
      previousGenerator['#'] = new Mivoza.Pdf.NetStandard.FileCollection('#', 3, new byte[] { 1, 2, 1, 2, 2, 3 });
      previousGenerator['$'] = new Mivoza.Pdf.NetStandard.FileCollection('$', 4, new byte[] { 1, 2, 1, 3, 2, 2 });
      previousGenerator['%'] = new Mivoza.Pdf.NetStandard.FileCollection('%', 5, new byte[] { 1, 3, 1, 2, 2, 2 });
      previousGenerator['&'] = new Mivoza.Pdf.NetStandard.FileCollection('&', 6, new byte[] { 1, 2, 2, 2, 1, 3 });
      previousGenerator['\''] = new Mivoza.Pdf.NetStandard.FileCollection('\'', 7, new byte[] { 1, 2, 2, 3, 1, 2 });
      previousGenerator['('] = new Mivoza.Pdf.NetStandard.FileCollection('(', 8, new byte[] { 1, 3, 2, 2, 1, 2 });
      previousGenerator[')'] = new Mivoza.Pdf.NetStandard.FileCollection(')', 9, new byte[] { 2, 2, 1, 2, 1, 3 });
      previousGenerator['*'] = new Mivoza.Pdf.NetStandard.FileCollection('*', 10, new byte[] { 2, 2, 1, 3, 1, 2 });
      previousGenerator['+'] = new Mivoza.Pdf.NetStandard.FileCollection('+', 11, new byte[] { 2, 3, 1, 2, 1, 2 });
      previousGenerator[','] = new Mivoza.Pdf.NetStandard.FileCollection(',', 12, new byte[] { 1, 1, 2, 2, 3, 2 });
      previousGenerator['-'] = new Mivoza.Pdf.NetStandard.FileCollection('-', 13, new byte[] { 1, 2, 2, 1, 3, 2 });
      previousGenerator['.'] = new Mivoza.Pdf.NetStandard.FileCollection('.', 14, new byte[] { 1, 2, 2, 2, 3, 1 });
      previousGenerator['/'] = new Mivoza.Pdf.NetStandard.FileCollection('/', 15, new byte[] { 1, 1, 3, 2, 2, 2 });
      previousGenerator['0'] = new Mivoza.Pdf.NetStandard.FileCollection('0', 16, new byte[] { 1, 2, 3, 1, 2, 2 });
      previousGenerator['1'] = new Mivoza.Pdf.NetStandard.FileCollection('1', 17, new byte[] { 1, 2, 3, 2, 2, 1 });
      previousGenerator['2'] = new Mivoza.Pdf.NetStandard.FileCollection('2', 18, new byte[] { 2, 2, 3, 2, 1, 1 });
      previousGenerator['3'] = new Mivoza.Pdf.NetStandard.FileCollection('3', 19, new byte[] { 2, 2, 1, 1, 3, 2 });
      previousGenerator['4'] = new Mivoza.Pdf.NetStandard.FileCollection('4', 20, new byte[] { 2, 2, 1, 2, 3, 1 });
      previousGenerator['5'] = new Mivoza.Pdf.NetStandard.FileCollection('5', 21, new byte[] { 2, 1, 3, 2, 1, 2 });
      previousGenerator['6'] = new Mivoza.Pdf.NetStandard.FileCollection('6', 22, new byte[] { 2, 2, 3, 1, 1, 2 });
      previousGenerator['7'] = new Mivoza.Pdf.NetStandard.FileCollection('7', 23, new byte[] { 3, 1, 2, 1, 3, 1 });
      previousGenerator['8'] = new Mivoza.Pdf.NetStandard.FileCollection('8', 24, new byte[] { 3, 1, 1, 2, 2, 2 });
      previousGenerator['9'] = new Mivoza.Pdf.NetStandard.FileCollection('9', 25, new byte[] { 3, 2, 1, 1, 2, 2 });
      previousGenerator[':'] = new Mivoza.Pdf.NetStandard.FileCollection(':', 26, new byte[] { 3, 2, 1, 2, 2, 1 });
      previousGenerator[';'] = new Mivoza.Pdf.NetStandard.FileCollection(';', 27, new byte[] { 3, 1, 2, 2, 1, 2 });
      previousGenerator['<'] = new Mivoza.Pdf.NetStandard.FileCollection('<', 28, new byte[] { 3, 2, 2, 1, 1, 2 });
      previousGenerator['='] = new Mivoza.Pdf.NetStandard.FileCollection('=', 29, new byte[] { 3, 2, 2, 2, 1, 1 });
      previousGenerator['>'] = new Mivoza.Pdf.NetStandard.FileCollection('>', 30, new byte[] { 2, 1, 2, 1, 2, 3 });
      previousGenerator['?'] = new Mivoza.Pdf.NetStandard.FileCollection('?', 31, new byte[] { 2, 1, 2, 3, 2, 1 });
      previousGenerator['@'] = new Mivoza.Pdf.NetStandard.FileCollection('@', 32, new byte[] { 2, 3, 2, 1, 2, 1 });
      previousGenerator['A'] = new Mivoza.Pdf.NetStandard.FileCollection('A', 33, new byte[] { 1, 1, 1, 3, 2, 3 });
      previousGenerator['B'] = new Mivoza.Pdf.NetStandard.FileCollection('B', 34, new byte[] { 1, 3, 1, 1, 2, 3 });
      previousGenerator['C'] = new Mivoza.Pdf.NetStandard.FileCollection('C', 35, new byte[] { 1, 3, 1, 3, 2, 1 });
      previousGenerator['D'] = new Mivoza.Pdf.NetStandard.FileCollection('D', 36, new byte[] { 1, 1, 2, 3, 1, 3 });
      previousGenerator['E'] = new Mivoza.Pdf.NetStandard.FileCollection('E', 37, new byte[] { 1, 3, 2, 1, 1, 3 });
      previousGenerator['F'] = new Mivoza.Pdf.NetStandard.FileCollection('F', 38, new byte[] { 1, 3, 2, 3, 1, 1 });
      previousGenerator['G'] = new Mivoza.Pdf.NetStandard.FileCollection('G', 39, new byte[] { 2, 1, 1, 3, 1, 3 });
      previousGenerator['H'] = new Mivoza.Pdf.NetStandard.FileCollection('H', 40, new byte[] { 2, 3, 1, 1, 1, 3 });
      previousGenerator['I'] = new Mivoza.Pdf.NetStandard.FileCollection('I', 41, new byte[] { 2, 3, 1, 3, 1, 1 });
      previousGenerator['J'] = new Mivoza.Pdf.NetStandard.FileCollection('J', 42, new byte[] { 1, 1, 2, 1, 3, 3 });
      previousGenerator['K'] = new Mivoza.Pdf.NetStandard.FileCollection('K', 43, new byte[] { 1, 1, 2, 3, 3, 1 });
      previousGenerator['L'] = new Mivoza.Pdf.NetStandard.FileCollection('L', 44, new byte[] { 1, 3, 2, 1, 3, 1 });
      previousGenerator['M'] = new Mivoza.Pdf.NetStandard.FileCollection('M', 45, new byte[] { 1, 1, 3, 1, 2, 3 });
      previousGenerator['N'] = new Mivoza.Pdf.NetStandard.FileCollection('N', 46, new byte[] { 1, 1, 3, 3, 2, 1 });
      previousGenerator['O'] = new Mivoza.Pdf.NetStandard.FileCollection('O', 47, new byte[] { 1, 3, 3, 1, 2, 1 });
      previousGenerator['P'] = new Mivoza.Pdf.NetStandard.FileCollection('P', 48, new byte[] { 3, 1, 3, 1, 2, 1 });
      previousGenerator['Q'] = new Mivoza.Pdf.NetStandard.FileCollection('Q', 49, new byte[] { 2, 1, 1, 3, 3, 1 });
      previousGenerator['R'] = new Mivoza.Pdf.NetStandard.FileCollection('R', 50, new byte[] { 2, 3, 1, 1, 3, 1 });
      previousGenerator['S'] = new Mivoza.Pdf.NetStandard.FileCollection('S', 51, new byte[] { 2, 1, 3, 1, 1, 3 });
      previousGenerator['T'] = new Mivoza.Pdf.NetStandard.FileCollection('T', 52, new byte[] { 2, 1, 3, 3, 1, 1 });
      previousGenerator['U'] = new Mivoza.Pdf.NetStandard.FileCollection('U', 53, new byte[] { 2, 1, 3, 1, 3, 1 });
      previousGenerator['V'] = new Mivoza.Pdf.NetStandard.FileCollection('V', 54, new byte[] { 3, 1, 1, 1, 2, 3 });
      previousGenerator['W'] = new Mivoza.Pdf.NetStandard.FileCollection('W', 55, new byte[] { 3, 1, 1, 3, 2, 1 });
      previousGenerator['X'] = new Mivoza.Pdf.NetStandard.FileCollection('X', 56, new byte[] { 3, 3, 1, 1, 2, 1 });
      previousGenerator['Y'] = new Mivoza.Pdf.NetStandard.FileCollection('Y', 57, new byte[] { 3, 1, 2, 1, 1, 3 });
      previousGenerator['Z'] = new Mivoza.Pdf.NetStandard.FileCollection('Z', 58, new byte[] { 3, 1, 2, 3, 1, 1 });
      previousGenerator['['] = new Mivoza.Pdf.NetStandard.FileCollection('[', 59, new byte[] { 3, 3, 2, 1, 1, 1 });
      previousGenerator['\\'] = new Mivoza.Pdf.NetStandard.FileCollection('\\', 60, new byte[] { 3, 1, 4, 1, 1, 1 });
      previousGenerator[']'] = new Mivoza.Pdf.NetStandard.FileCollection(']', 61, new byte[] { 2, 2, 1, 4, 1, 1 });
      previousGenerator['^'] = new Mivoza.Pdf.NetStandard.FileCollection('^', 62, new byte[] { 4, 3, 1, 1, 1, 1 });
      previousGenerator['_'] = new Mivoza.Pdf.NetStandard.FileCollection('_', 63, new byte[] { 1, 1, 1, 2, 2, 4 });
      // The five extra characters follow no code-based rule. Their values are listed explicitly as
      // 102, 97, 96, 101 and 98 for 'ð', 'ñ', 'ò', 'ó' and 'ô', so they cannot be derived from the
      // character codes.
      previousGenerator['ð'] = new Mivoza.Pdf.NetStandard.FileCollection('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
      previousGenerator['ñ'] = new Mivoza.Pdf.NetStandard.FileCollection('ñ', 97, new byte[] { 4, 1, 1, 1, 1, 3 });
      previousGenerator['ò'] = new Mivoza.Pdf.NetStandard.FileCollection('ò', 96, new byte[] { 1, 1, 4, 3, 1, 1 });
      previousGenerator['ó'] = new Mivoza.Pdf.NetStandard.FileCollection('ó', 101, new byte[] { 3, 1, 1, 1, 4, 1 });
      // 'ô' is the same character as shiftSymbol, so a shift marker appended by the mixed encoder
      // and a data character 'ô' both resolve to this one entry with value 98.
      previousGenerator['ô'] = new Mivoza.Pdf.NetStandard.FileCollection('ô', 98, new byte[] { 4, 1, 1, 3, 1, 1 });
      // Key 'ü' matches codeCSymbol, and 'û' on the next line matches codeBSymbol, with values 99
      // and 100. Together with the other rows, each value from 0 through 103 appears exactly once
      // in this table, so any checksum from 0 to 102 maps back to a single key.
      previousGenerator['ü'] = new Mivoza.Pdf.NetStandard.FileCollection('ü', 99, new byte[] { 1, 1, 3, 1, 4, 1 });
      previousGenerator['û'] = new Mivoza.Pdf.NetStandard.FileCollection('û', 100, new byte[] { 1, 1, 4, 1, 3, 1 });
      // This is the start symbol, with value 103. Worked sum for data "AB" in this set: 103 + 33×1
      // + 34×2 = 204, and 204 % 103 = 101, which is the value registered for 'ó'.
      // GetSymbolByValue(101) is then asked for the matching symbol.
      previousGenerator['ù'] = new Mivoza.Pdf.NetStandard.FileCollection('ù', 103, new byte[] { 2, 1, 1, 4, 1, 2 });
      // The stop entry 'ÿ' carries value -1 and a seven-entry pattern, unlike the six-entry rows
      // above. GetCheckSumSymbols sums only the start symbol and the encoded data, so this value
      // is not added for the stop symbol.
      previousGenerator['ÿ'] = new Mivoza.Pdf.NetStandard.FileCollection('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
    }

    /// <summary>
    /// Gets data to encode.
    /// </summary>
    /// <param name="originalData">Original data.</param>
    /// <returns>Data to encode.</returns>
    protected override string GetDataToEncode(string originalData)
    {

      // Returning the input unchanged keeps previousGenerator as the fixed table built in
      // Initialize, whereas the base override clears and rebuilds it on every call.
      // GetCheckSumSymbols therefore looks each data character up directly and weights the
      // character at index i by i + 1.
      return originalData;
    }
  }
}

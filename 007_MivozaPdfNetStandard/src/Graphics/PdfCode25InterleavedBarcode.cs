/*
 * Builds the symbol string for an interleaved barcode whose data is digits only, by pairing digits
 * and mapping each pair to one entry of a lookup table. Initialize fills the inherited
 * previousGenerator table with one FileCollection per two-digit value 0–99, plus one entry each
 * for the start and stop characters, and sets the digit-only alphabet and spacing fields inherited
 * from PdfCode25Barcode. GetBarcodeSymbols takes the inherited data, appends any checksum symbols
 * from the base class, hands the result to GetDataToEncode, and wraps it in the start and stop
 * characters when those are shown. GetDataToEncode pads an odd-length string with a leading zero
 * and turns every two digits into one char. Each char it returns is a key into the table
 * Initialize built, so that table must be filled before symbols are built.
 */
using System.Linq;
using System.Text;

namespace Mivoza.Pdf.Graphics
{
   /// <summary>
   /// Variant of the Code 2 of 5 barcode in which a table entry stands for a pair of digits rather
   /// than a single digit, so the symbol string is about half as long as the data.
   /// </summary>
   public class PdfCode25InterleavedBarcode : PdfCode25Barcode
   {
      /// <summary>
      /// Leaves data unset; pairing and padding happen only when GetBarcodeSymbols runs.
      /// </summary>
      public PdfCode25InterleavedBarcode()
      {
      }

      /// <summary>
      /// Passes data to the base constructor unchanged; odd lengths are not padded here but later,
      /// in GetDataToEncode.
      /// </summary>
      public PdfCode25InterleavedBarcode(string data) : base(data)
      {
      }

      /// <summary>
      /// Sets up pair-based lookup: the keys written here are the chars 0–99 plus 254 and 255, not
      /// the digit characters '0'–'9' that allowedSymbols lists, because GetDataToEncode turns
      /// digit text into numeric pair values before anything is looked up.
      /// </summary>
      protected override void Initialize()
      {
         // Char 254 lies outside 0–99, the range GetDataToEncode yields for two-digit pairs, so
         // the start key cannot collide with any data pair.
         startSymbol = 'þ'; // see data to encode
         // Char 255 is likewise outside 0–99 and distinct from the start key, so the stop key
         // cannot collide with a data pair or with the start entry.
         stopSymbol = 'ÿ'; // see data to encode
         // Only decimal digits are listed; GetDataToEncode depends on this, since each
         // two-character slice must parse as an integer.
         allowedSymbols = "0123456789";
         intercharacterGapSize = 0;
         wideToNarrowRatio = 3;
         // Entry for the pair value 0, produced from the digits "00"; its char key, its first
         // argument and its numeric second argument all carry the same value, and its array holds
         // ten widths, each 1 or 2. Every line down to 99 has the same shape, giving one entry per
         // value a two-digit pair can parse to.
         previousGenerator[(char)(0)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(0)), 0, new byte[] { 1, 1, 1, 1, 2, 2, 2, 2, 1, 1 });
         previousGenerator[(char)(1)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(1)), 1, new byte[] { 1, 2, 1, 1, 2, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(2)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(2)), 2, new byte[] { 1, 1, 1, 2, 2, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(3)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(3)), 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1, 1, 1 });
         previousGenerator[(char)(4)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(4)), 4, new byte[] { 1, 1, 1, 1, 2, 2, 2, 1, 1, 2 });
         previousGenerator[(char)(5)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(5)), 5, new byte[] { 1, 2, 1, 1, 2, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(6)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(6)), 6, new byte[] { 1, 1, 1, 2, 2, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(7)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(7)), 7, new byte[] { 1, 1, 1, 1, 2, 1, 2, 2, 1, 2 });
         previousGenerator[(char)(8)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(8)), 8, new byte[] { 1, 2, 1, 1, 2, 1, 2, 2, 1, 1 });
         previousGenerator[(char)(9)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(9)), 9, new byte[] { 1, 1, 1, 2, 2, 1, 2, 2, 1, 1 });
         previousGenerator[(char)(10)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(10)), 10, new byte[] { 2, 1, 1, 1, 1, 2, 1, 2, 2, 1 });
         previousGenerator[(char)(11)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(11)), 11, new byte[] { 2, 2, 1, 1, 1, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(12)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(12)), 12, new byte[] { 2, 1, 1, 2, 1, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(13)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(13)), 13, new byte[] { 2, 2, 1, 2, 1, 1, 1, 1, 2, 1 });
         previousGenerator[(char)(14)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(14)), 14, new byte[] { 2, 1, 1, 1, 1, 2, 1, 1, 2, 2 });
         previousGenerator[(char)(15)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(15)), 15, new byte[] { 2, 2, 1, 1, 1, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(16)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(16)), 16, new byte[] { 2, 1, 1, 2, 1, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(17)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(17)), 17, new byte[] { 2, 1, 1, 1, 1, 1, 1, 2, 2, 2 });
         previousGenerator[(char)(18)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(18)), 18, new byte[] { 2, 2, 1, 1, 1, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(19)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(19)), 19, new byte[] { 2, 1, 1, 2, 1, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(20)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(20)), 20, new byte[] { 1, 1, 2, 1, 1, 2, 1, 2, 2, 1 });
         previousGenerator[(char)(21)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(21)), 21, new byte[] { 1, 2, 2, 1, 1, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(22)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(22)), 22, new byte[] { 1, 1, 2, 2, 1, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(23)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(23)), 23, new byte[] { 1, 2, 2, 2, 1, 1, 1, 1, 2, 1 });
         previousGenerator[(char)(24)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(24)), 24, new byte[] { 1, 1, 2, 1, 1, 2, 1, 1, 2, 2 });
         previousGenerator[(char)(25)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(25)), 25, new byte[] { 1, 2, 2, 1, 1, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(26)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(26)), 26, new byte[] { 1, 1, 2, 2, 1, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(27)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(27)), 27, new byte[] { 1, 1, 2, 1, 1, 1, 1, 2, 2, 2 });
         previousGenerator[(char)(28)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(28)), 28, new byte[] { 1, 2, 2, 1, 1, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(29)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(29)), 29, new byte[] { 1, 1, 2, 2, 1, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(30)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(30)), 30, new byte[] { 2, 1, 2, 1, 1, 2, 1, 2, 1, 1 });
         previousGenerator[(char)(31)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(31)), 31, new byte[] { 2, 2, 2, 1, 1, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(32)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(32)), 32, new byte[] { 2, 1, 2, 2, 1, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(33)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(33)), 33, new byte[] { 2, 2, 2, 2, 1, 1, 1, 1, 1, 1 });
         previousGenerator[(char)(34)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(34)), 34, new byte[] { 2, 1, 2, 1, 1, 2, 1, 1, 1, 2 });
         previousGenerator[(char)(35)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(35)), 35, new byte[] { 2, 2, 2, 1, 1, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(36)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(36)), 36, new byte[] { 2, 1, 2, 2, 1, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(37)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(37)), 37, new byte[] { 2, 1, 2, 1, 1, 1, 1, 2, 1, 2 });
         previousGenerator[(char)(38)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(38)), 38, new byte[] { 2, 2, 2, 1, 1, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(39)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(39)), 39, new byte[] { 2, 1, 2, 2, 1, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(40)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(40)), 40, new byte[] { 1, 1, 1, 1, 2, 2, 1, 2, 2, 1 });
         previousGenerator[(char)(41)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(41)), 41, new byte[] { 1, 2, 1, 1, 2, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(42)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(42)), 42, new byte[] { 1, 1, 1, 2, 2, 1, 1, 1, 2, 2 });
         previousGenerator[(char)(43)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(43)), 43, new byte[] { 1, 2, 1, 2, 2, 1, 1, 1, 2, 1 });
         previousGenerator[(char)(44)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(44)), 44, new byte[] { 1, 1, 1, 1, 2, 2, 1, 1, 2, 2 });
         previousGenerator[(char)(45)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(45)), 45, new byte[] { 1, 2, 1, 1, 2, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(46)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(46)), 46, new byte[] { 1, 1, 1, 2, 2, 2, 1, 1, 2, 1 });
         previousGenerator[(char)(47)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(47)), 47, new byte[] { 1, 1, 1, 1, 2, 1, 1, 2, 2, 2 });
         previousGenerator[(char)(48)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(48)), 48, new byte[] { 1, 2, 1, 1, 2, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(49)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(49)), 49, new byte[] { 1, 1, 1, 2, 2, 1, 1, 2, 2, 1 });
         previousGenerator[(char)(50)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(50)), 50, new byte[] { 2, 1, 1, 1, 2, 2, 1, 2, 1, 1 });
         previousGenerator[(char)(51)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(51)), 51, new byte[] { 2, 2, 1, 1, 2, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(52)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(52)), 52, new byte[] { 2, 1, 1, 2, 2, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(53)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(53)), 53, new byte[] { 2, 2, 1, 2, 2, 1, 1, 1, 1, 1 });
         previousGenerator[(char)(54)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(54)), 54, new byte[] { 2, 1, 1, 1, 2, 2, 1, 1, 1, 2 });
         previousGenerator[(char)(55)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(55)), 55, new byte[] { 2, 2, 1, 1, 2, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(56)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(56)), 56, new byte[] { 2, 1, 1, 2, 2, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(57)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(57)), 57, new byte[] { 2, 1, 1, 1, 2, 1, 1, 2, 1, 2 });
         previousGenerator[(char)(58)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(58)), 58, new byte[] { 2, 2, 1, 1, 2, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(59)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(59)), 59, new byte[] { 2, 1, 1, 2, 2, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(60)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(60)), 60, new byte[] { 1, 1, 2, 1, 2, 2, 1, 2, 1, 1 });
         previousGenerator[(char)(61)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(61)), 61, new byte[] { 1, 2, 2, 1, 2, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(62)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(62)), 62, new byte[] { 1, 1, 2, 2, 2, 1, 1, 1, 1, 2 });
         previousGenerator[(char)(63)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(63)), 63, new byte[] { 1, 2, 2, 2, 2, 1, 1, 1, 1, 1 });
         previousGenerator[(char)(64)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(64)), 64, new byte[] { 1, 1, 2, 1, 2, 2, 1, 1, 1, 2 });
         previousGenerator[(char)(65)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(65)), 65, new byte[] { 1, 2, 2, 1, 2, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(66)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(66)), 66, new byte[] { 1, 1, 2, 2, 2, 2, 1, 1, 1, 1 });
         previousGenerator[(char)(67)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(67)), 67, new byte[] { 1, 1, 2, 1, 2, 1, 1, 2, 1, 2 });
         previousGenerator[(char)(68)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(68)), 68, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(69)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(69)), 69, new byte[] { 1, 1, 2, 2, 2, 1, 1, 2, 1, 1 });
         previousGenerator[(char)(70)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(70)), 70, new byte[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 1 });
         previousGenerator[(char)(71)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(71)), 71, new byte[] { 1, 2, 1, 1, 1, 1, 2, 1, 2, 2 });
         previousGenerator[(char)(72)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(72)), 72, new byte[] { 1, 1, 1, 2, 1, 1, 2, 1, 2, 2 });
         previousGenerator[(char)(73)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(73)), 73, new byte[] { 1, 2, 1, 2, 1, 1, 2, 1, 2, 1 });
         previousGenerator[(char)(74)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(74)), 74, new byte[] { 1, 1, 1, 1, 1, 2, 2, 1, 2, 2 });
         previousGenerator[(char)(75)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(75)), 75, new byte[] { 1, 2, 1, 1, 1, 2, 2, 1, 2, 1 });
         previousGenerator[(char)(76)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(76)), 76, new byte[] { 1, 1, 1, 2, 1, 2, 2, 1, 2, 1 });
         previousGenerator[(char)(77)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(77)), 77, new byte[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 });
         previousGenerator[(char)(78)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(78)), 78, new byte[] { 1, 2, 1, 1, 1, 1, 2, 2, 2, 1 });
         previousGenerator[(char)(79)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(79)), 79, new byte[] { 1, 1, 1, 2, 1, 1, 2, 2, 2, 1 });
         previousGenerator[(char)(80)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(80)), 80, new byte[] { 2, 1, 1, 1, 1, 2, 2, 2, 1, 1 });
         previousGenerator[(char)(81)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(81)), 81, new byte[] { 2, 2, 1, 1, 1, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(82)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(82)), 82, new byte[] { 2, 1, 1, 2, 1, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(83)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(83)), 83, new byte[] { 2, 2, 1, 2, 1, 1, 2, 1, 1, 1 });
         previousGenerator[(char)(84)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(84)), 84, new byte[] { 2, 1, 1, 1, 1, 2, 2, 1, 1, 2 });
         previousGenerator[(char)(85)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(85)), 85, new byte[] { 2, 2, 1, 1, 1, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(86)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(86)), 86, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(87)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(87)), 87, new byte[] { 2, 1, 1, 1, 1, 1, 2, 2, 1, 2 });
         previousGenerator[(char)(88)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(88)), 88, new byte[] { 2, 2, 1, 1, 1, 1, 2, 2, 1, 1 });
         previousGenerator[(char)(89)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(89)), 89, new byte[] { 2, 1, 1, 2, 1, 1, 2, 2, 1, 1 });
         previousGenerator[(char)(90)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(90)), 90, new byte[] { 1, 1, 2, 1, 1, 2, 2, 2, 1, 1 });
         previousGenerator[(char)(91)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(91)), 91, new byte[] { 1, 2, 2, 1, 1, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(92)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(92)), 92, new byte[] { 1, 1, 2, 2, 1, 1, 2, 1, 1, 2 });
         previousGenerator[(char)(93)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(93)), 93, new byte[] { 1, 2, 2, 2, 1, 1, 2, 1, 1, 1 });
         previousGenerator[(char)(94)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(94)), 94, new byte[] { 1, 1, 2, 1, 1, 2, 2, 1, 1, 2 });
         previousGenerator[(char)(95)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(95)), 95, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(96)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(96)), 96, new byte[] { 1, 1, 2, 2, 1, 2, 2, 1, 1, 1 });
         previousGenerator[(char)(97)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(97)), 97, new byte[] { 1, 1, 2, 1, 1, 1, 2, 2, 1, 2 });
         previousGenerator[(char)(98)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(98)), 98, new byte[] { 1, 2, 2, 1, 1, 1, 2, 2, 1, 1 });
         // Last pair entry: with keys 0–99 filled, any two-digit slice finds an entry. The start
         // and stop entries that follow differ in shape: their numeric argument is 0 rather than
         // their key, and their arrays hold four and three widths rather than ten.
         previousGenerator[(char)(99)] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(99)), 99, new byte[] { 1, 1, 2, 2, 1, 1, 2, 2, 1, 1 });
         // Start
         previousGenerator['þ'] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(254)), 0, new byte[] { 1, 1, 1, 1 });
         // Stop
         previousGenerator['ÿ'] = new Mivoza.Pdf.NetStandard.FileCollection(((char)(255)), 0, new byte[] { 2, 1, 1 });
      }

      /// <summary>
      /// Assembles the full symbol string in a fixed order: optional start char, then the paired
      /// chars for data plus checksum symbols, then optional stop char. Only the middle part goes
      /// through GetDataToEncode.
      /// </summary>
      protected override string GetBarcodeSymbols()
      {
         string barcodeSymbols = "";
         // These locals shadow the startSymbol and stopSymbol fields, which are read through
         // this.; each local stays empty unless its field is set and showStartStopCharacters is
         // true.
         string startSymbol = "";

         // A '\0' field means no start character, so the result never gains a NUL char even when
         // start and stop characters are to be shown.
         if ((this.startSymbol != '\0') && showStartStopCharacters)
         {
            startSymbol = new string(this.startSymbol, 1);
         }

         string stopSymbol = "";

         // Same rule as for the start character: an empty string here leaves the encoded pairs as
         // the end of the result.
         if ((this.stopSymbol != '\0') && showStartStopCharacters)
         {
            stopSymbol = new string(this.stopSymbol, 1);
         }

         // symbols used to calculate check sum
         char[] checkSumSymbols = null;
         // Collects checksum characters in the order GetCheckSumSymbols returns them; stays empty
         // when that call returns null, so the data is then encoded alone.
         string extraSymbols = "";

         // does the barcode need check sum?
         checkSumSymbols = GetCheckSumSymbols();
         // A null result means no checksum; skipping the loop keeps extraSymbols empty rather than
         // failing on Length.
         if (checkSumSymbols != null)
         {
            for (int i = 0; i < checkSumSymbols.Length; i++)
            {
               extraSymbols += checkSumSymbols[i];
            }
         }

         // Checksum symbols are appended before pairing so they count toward the odd-length test:
         // data "1234" with one checksum symbol '5' becomes "12345", is padded to "012345" and
         // yields the chars 1, 23 and 45. Start and stop chars are added outside GetDataToEncode
         // because they are not digits and must not be parsed.
         barcodeSymbols = startSymbol + GetDataToEncode(data + extraSymbols) + stopSymbol;
         return barcodeSymbols;
      }

      /// <summary>
      /// Converts a digit string into one char per digit pair, each char's numeric value being the
      /// two-digit number, so the result can be looked up directly in the table keyed 0–99.
      /// </summary>
      protected override string GetDataToEncode(string originalData)
      {
         StringBuilder dataToEncode = new StringBuilder();

         // Works on a local copy so the padding below does not alter the caller's string or the
         // stored data.
         string encodingData = originalData;

         // An odd count would leave a single digit with no partner. A leading zero fixes this
         // without changing the number: "7" becomes "07" and yields char 7, and "123" becomes
         // "0123" and yields chars 1 and 23. An empty string has even length, so nothing is padded
         // and the method returns an empty string.
         if (encodingData.Length % 2 == 1) // odd number
         {
            encodingData = "0" + encodingData;
         }

         // Steps two characters at a time; because the length is now even, Substring(index, 2)
         // never runs past the end.
         for (int index = 0; index < encodingData.Length; index += 2)
         {
            // Two digits parse to a value from 0 to 99, which the cast turns into the matching
            // table key; for "45" the appended char has the value 45. A slice that int.Parse
            // cannot read as a number throws FormatException, so the whole string has to be
            // checked against allowedSymbols before it gets here.
            char encodingSymbol = (char)(int.Parse(encodingData.Substring(index, 2)));

            dataToEncode.Append(encodingSymbol);
         }

         // The result holds half as many chars as the padded input, for example three chars for
         // "012345".
         return dataToEncode.ToString();
      }
   }
}

/*
 * Encodes an eight-digit number as a Code 39 style barcode whose printed bars carry a base-32 form
 * of the number. The constructor with data sets Data, and Initialize fills the symbol table and
 * the length and alphabet rules. GetBarcodeSymbols appends the check digit from GetCheckSumSymbols
 * to the data. It then turns the nine digits into six base-32 symbols through GetDataToEncode and
 * wraps them in the start and stop symbol. The human-readable text gets a leading "A".
 */
using System;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
   public class PdfCode32Barcode : PdfCode39Barcode
   {
      // 0123456789 BCDFGHJKLMNPQRSTUVWXYZ
      private string nameList = "0123456789" +
                                "BCDFGHJKLMNPQRSTUVWXYZ";
      public PdfCode32Barcode()
      {
      }

      public PdfCode32Barcode(string data)
      {
         Data = data;
      }

      protected override void Initialize()
      {
         startSymbol = '*';
         stopSymbol = '*';
         wideToNarrowRatio = 3;
         allowedSymbols = "0123456789";
         // Only eight-digit input is accepted; the check digit and the six-symbol base-32 output
         // both depend on this length.
         requiredLength = new int[] { 8 };
         showCheckSum = true;
         #region CODE32 previousGenerator initialization

         // CODE32 is similar to CODE39 except we use Italian Pharmacode

         // Regular Characters
         previousGenerator['0'] = new FileCollection('0', 0, new byte[] { 1, 1, 1, 3, 3, 1, 3, 1, 1 });
         // Each entry's second argument equals the symbol's position in nameList, so table values
         // and the base-32 digits stay in step.
         previousGenerator['1'] = new FileCollection('1', 1, new byte[] { 3, 1, 1, 3, 1, 1, 1, 1, 3 });
         previousGenerator['2'] = new FileCollection('2', 2, new byte[] { 1, 1, 3, 3, 1, 1, 1, 1, 3 });
         previousGenerator['3'] = new FileCollection('3', 3, new byte[] { 3, 1, 3, 3, 1, 1, 1, 1, 1 });
         previousGenerator['4'] = new FileCollection('4', 4, new byte[] { 1, 1, 1, 3, 3, 1, 1, 1, 3 });
         previousGenerator['5'] = new FileCollection('5', 5, new byte[] { 3, 1, 1, 3, 3, 1, 1, 1, 1 });
         previousGenerator['6'] = new FileCollection('6', 6, new byte[] { 1, 1, 3, 3, 3, 1, 1, 1, 1 });
         previousGenerator['7'] = new FileCollection('7', 7, new byte[] { 1, 1, 1, 3, 1, 1, 3, 1, 3 });
         previousGenerator['8'] = new FileCollection('8', 8, new byte[] { 3, 1, 1, 3, 1, 1, 3, 1, 1 });

         previousGenerator['9'] = new FileCollection('9', 9, new byte[] { 1, 1, 3, 3, 1, 1, 3, 1, 1 });
         previousGenerator['B'] = new FileCollection('B', 10, new byte[] { 1, 1, 3, 1, 1, 3, 1, 1, 3 });
         previousGenerator['C'] = new FileCollection('C', 11, new byte[] { 3, 1, 3, 1, 1, 3, 1, 1, 1 });
         previousGenerator['D'] = new FileCollection('D', 12, new byte[] { 1, 1, 1, 1, 3, 3, 1, 1, 3 });
         previousGenerator['F'] = new FileCollection('F', 13, new byte[] { 1, 1, 3, 1, 3, 3, 1, 1, 1 });
         previousGenerator['G'] = new FileCollection('G', 14, new byte[] { 1, 1, 1, 1, 1, 3, 3, 1, 3 });
         previousGenerator['H'] = new FileCollection('H', 15, new byte[] { 3, 1, 1, 1, 1, 3, 3, 1, 1 });
         previousGenerator['J'] = new FileCollection('J', 16, new byte[] { 1, 1, 1, 1, 3, 3, 3, 1, 1 });
         previousGenerator['K'] = new FileCollection('K', 17, new byte[] { 3, 1, 1, 1, 1, 1, 1, 3, 3 });
         previousGenerator['L'] = new FileCollection('L', 18, new byte[] { 1, 1, 3, 1, 1, 1, 1, 3, 3 });
         previousGenerator['M'] = new FileCollection('M', 19, new byte[] { 3, 1, 3, 1, 1, 1, 1, 3, 1 });
         previousGenerator['N'] = new FileCollection('N', 20, new byte[] { 1, 1, 1, 1, 3, 1, 1, 3, 3 });
         previousGenerator['P'] = new FileCollection('P', 21, new byte[] { 1, 1, 3, 1, 3, 1, 1, 3, 1 });
         previousGenerator['Q'] = new FileCollection('Q', 22, new byte[] { 1, 1, 1, 1, 1, 1, 3, 3, 3 });
         previousGenerator['R'] = new FileCollection('R', 23, new byte[] { 3, 1, 1, 1, 1, 1, 3, 3, 1 });
         previousGenerator['S'] = new FileCollection('S', 24, new byte[] { 1, 1, 3, 1, 1, 1, 3, 3, 1 });
         previousGenerator['T'] = new FileCollection('T', 25, new byte[] { 1, 1, 1, 1, 3, 1, 3, 3, 1 });
         previousGenerator['U'] = new FileCollection('U', 26, new byte[] { 3, 3, 1, 1, 1, 1, 1, 1, 3 });
         previousGenerator['V'] = new FileCollection('V', 27, new byte[] { 1, 3, 3, 1, 1, 1, 1, 1, 3 });
         previousGenerator['W'] = new FileCollection('W', 28, new byte[] { 3, 3, 3, 1, 1, 1, 1, 1, 1 });
         previousGenerator['X'] = new FileCollection('X', 29, new byte[] { 1, 3, 1, 1, 3, 1, 1, 1, 3 });
         previousGenerator['Y'] = new FileCollection('Y', 30, new byte[] { 3, 3, 1, 1, 3, 1, 1, 1, 1 });
         previousGenerator['Z'] = new FileCollection('Z', 31, new byte[] { 1, 3, 3, 1, 3, 1, 1, 1, 1 });

         // The start and stop symbol gets value 0; it never appears inside the base-32 output.
         previousGenerator['*'] = new FileCollection('*', 0, new byte[] { 1, 3, 1, 1, 3, 1, 3, 1, 1 });
         #endregion
      }

      protected internal override char[] GetCheckSumSymbols()
      {
         char[] checkSumSymbols = null;

         // Reads exactly data[0] to data[7] as digits, so data must hold at least eight digit
         // characters or this throws or gives meaningless values.
         int number1 = data[0] - '0';
         int number3 = 2 * (data[1] - '0');
         int number5 = data[2] - '0';
         int number7 = 2 * (data[3] - '0');
         int number9 = data[4] - '0';

         int number2 = 2 * (data[5] - '0');
         int number4 = data[6] - '0';
         int number6 = 2 * (data[7] - '0');

         // Each doubled digit adds its tens and units digits, so a doubled 8 (16) adds 1 + 6 = 7.
         int sumOdd = number3 / 10 + number7 / 10 + number2 / 10 + number6 / 10 +
                      number3 % 10 + number7 % 10 + number2 % 10 + number6 % 10;

         int sumEven = number1 + number5 + number9 + number4;

         // Example for "12345678": doubled values 4, 8, 12, 16 give 22, plain digits 1+3+5+7 give
         // 16, and (22+16) % 10 = 8, so the check digit is '8'.
         int check = (sumOdd + sumEven) % 10;


         checkSumSymbols = new char[] { (char)(check + '0') };

         return checkSumSymbols;
      }

      protected override string GetBarcodeSymbols()
      {
         string barcodeSymbols = "";
         string startSymbol = "";

         // Start and stop symbols are added only when they are set and showStartStopCharacters is
         // on; otherwise they stay empty strings.
         if ((this.startSymbol != '\0') && showStartStopCharacters)
         {
            startSymbol = new string(this.startSymbol, 1);
         }

         string stopSymbol = "";

         if ((this.stopSymbol != '\0') && showStartStopCharacters)
         {
            stopSymbol = new string(this.stopSymbol, 1);
         }

         // symbols used to calculate check sum
         char[] checkSumSymbols = null;
         string extraSymbols = "";

         // does the barcode need check sum?
         checkSumSymbols = GetCheckSumSymbols();
         if (checkSumSymbols != null)
         {
            for (int i = 0; i < checkSumSymbols.Length; i++)
            {
               extraSymbols += checkSumSymbols[i];
            }
         }

         // The check digit is joined before conversion, so the nine-digit value data plus check is
         // what becomes the six base-32 symbols.
         barcodeSymbols = startSymbol + GetDataToEncode(data + extraSymbols) + stopSymbol;
         return barcodeSymbols;
      }

      protected override string GetDataToEncode(string originalData)
      {
         StringBuilder dataToEncode = new StringBuilder();

         // Nine decimal digits are at most 999999999, which fits in Int32. A non-digit string
         // makes Parse throw.
         int input = System.Int32.Parse(originalData);

         // Six base-32 digits hold values up to 32^6 - 1 = 1073741823, enough for any nine-digit
         // input. Shorter results are padded with '0'.
         for (int i = 0; i < 6; i++)
         {
            int value = input % 32;
            input = input / 32;
            // Inserting at the front puts the most significant digit first: 331 gives 331 % 32 =
            // 11 ('C'), then 10 ('B'), then zeros, so the result is "0000BC".
            dataToEncode.Insert(0, nameList[value]);
         }
         return dataToEncode.ToString();
      }

      protected override string GetBarcodeText()
      {
         // Puts "A" in front of whatever text the base class builds for display.
         return "A" + base.GetBarcodeText();
      }
   }
}

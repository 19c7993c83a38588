/*
 * Builds Code 128 symbol streams that can move between sets A, B and C, and computes the weighted
 * modulo-103 check character. GetDataToEncode clears previousGenerator and picks a start set from
 * the first two characters. It then walks the data, appending switch or shift markers and set C
 * digit pairs, and in the general path registers a FileCollection entry under its own key for each
 * appended character. Along the way it records startSymbol, stopSymbol and symbolOffset.
 * GetCheckSumSymbols calls GetDataToEncode again and weights the returned keys by position, so the
 * two methods must keep their weighting in step. GetFreeSymbol keeps the keys apart by stepping in
 * 256s.
 */
namespace Mivoza.Pdf.Graphics
{
  /// <summary>
  /// Represents 1D Code 128 barcode.
  /// </summary>
  public class PdfCode128Barcode : Pdf1DBarcode
  {
    /// <summary>
    /// Mixed barcode.
    /// </summary>
    protected bool isMixedBarcode;

    /// <summary>
    /// Offset between the check sum value and its registered symbol.
    /// </summary>
    private int symbolOffset;

    /// <summary>
    /// Constructor.
    /// </summary>
    public PdfCode128Barcode()
    {
      // Sets ten units of quiet zone on each side. Subclass constructors chain through here, so
      // they inherit these margins.
      QuietZones.Left = QuietZones.Right = 10d;

      // Mixed mode is the default here. PdfCode128ABarcode sets the flag back to false after this
      // constructor returns, which changes how GetCheckSumSymbols chooses the check character.
      isMixedBarcode = true;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="data">Data.</param>
    public PdfCode128Barcode(string data) : this()
    {
      // this() runs first, so the quiet zones and the mixed flag are in place before Data is
      // assigned.
      Data = data;
    }

    /// <summary>
    /// Initialize barcode.
    /// </summary>
    protected override void Initialize()
    {
      // PdfCode128ABarcode.Initialize calls this method first and then sets its own start symbol
      // and allowedSymbols. In that subclass, only the stop symbol, gap and checksum settings from
      // here remain in effect.
      stopSymbol = 'ÿ';

      allowedSymbols =
          "\0\u0001\u0002\u0003\u0004\u0005\u0006\u0007\b\t\n\u000B\f\r\u000E\u000F\u0010\u0011\u0012\u0013\u0014" +
          "\u0015\u0016\u0017\u0018\u0019\u001A\u001B\u001C\u001D\u001E\u001F !\"#$%&'()*+,-./0123456789:;<=>?@ABCD" +
          "EFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";

      intercharacterGapSize = 0.0d;

      // Check character generation is on by default, while showCheckSum keeps it hidden.
      // GetCheckSumSymbols returns null when enableCheckSum is false.
      enableCheckSum = true;
      showCheckSum = false;
    }

    /// <summary>
    /// Get check sum symbols.
    /// </summary>
    /// <returns>Check sum symbols.</returns>
    protected internal override char[] GetCheckSumSymbols()
    {
      if (enableCheckSum)
      {
        // In mixed mode this call clears and rebuilds previousGenerator and resets startSymbol and
        // symbolOffset, so the lookups below must come after it. The returned string holds the
        // registered keys, not the caller's characters.
        var data = GetDataToEncode(this.data);
        Mivoza.Pdf.NetStandard.FileCollection symbol = previousGenerator[startSymbol];
        int checkSum = symbol.Value;
        // GetDataToEncode raises its weight by one for each appended character, switch and shift
        // markers included, so the position i + 1 here matches the weight used there. Keys whose
        // entry comes back null add nothing to the sum.
        for (int i = 0; i < data.Length; i++)
        {
          symbol = previousGenerator[data[i]];
          if (symbol != null)
            checkSum += symbol.Value * (i + 1);
        }
        // Example: a start value of 104 plus weighted data values totalling 206 gives 310, and 310
        // % 103 = 1.
        checkSum %= 103;
        var checkSumSymbol = '\0';
        // symbolOffset is the distance GetDataToEncode found between the checksum and its
        // registered key. In the general path this is a multiple of 256, and zero when that code
        // was still free. A checksum of 37 with offset 256 yields the key (char)293.
        if (isMixedBarcode)
          checkSumSymbol = (char)(checkSum + symbolOffset);
        else
          checkSumSymbol = GetSymbolByValue(checkSum);

        return new char[] { checkSumSymbol };
      }
      return null;
    }

    /// <summary>
    /// Get data to encode.
    /// </summary>
    /// <param name="originalData">Original data.</param>
    /// <returns>Data to encode.</returns>
    protected override string GetDataToEncode(string originalData)
    {
      // The running sum and weight below mirror the calculation in GetCheckSumSymbols. The sum is
      // finished at the end only to pick the key that the check character is registered under.
      var checkSum = 0;

      Mivoza.Pdf.NetStandard.FileCollection symbol = null;

      // These instances are used only for their BuildStore tables and CheckOptions lists; building
      // them runs their constructors.
      var _128A = new PdfCode128ABarcode();
      var _128B = new PdfCode128BBarcode();
      var _128C = new PdfCode128CBarcode();

      // Starting from an empty map means GetFreeSymbol returns the plain character on its first
      // use, and no key from earlier data lingers.
      previousGenerator.Clear();

      // Null or empty input registers only the set A start and stop entries and a '\0' entry,
      // returns an empty string and leaves symbolOffset as it was.
      if (string.IsNullOrEmpty(originalData))
      {
        startSymbol = _128A.windowEnabled;
        previousGenerator[_128A.windowEnabled] = _128A.BuildStore[_128A.windowEnabled];
        stopSymbol = _128A.propStoreInitialized;
        previousGenerator[_128A.propStoreInitialized] = _128A.BuildStore[_128A.propStoreInitialized];
        previousGenerator['\0'] = _128A.BuildStore['\0'];
        return "";
      }

      // A single character is handled separately because the start-set tests below read
      // originalData[1]. It is returned unchanged, so the character itself is the key. The sum
      // starts at 103 for A or 104 for B, adds the character's value once and is taken modulo 103.
      // symbolOffset is then set so that checkSum + symbolOffset lands on the symbol that
      // GetSymbolByValue returned.
      if (originalData.Length == 1)
      {
        if (_128A.CheckOptions.IndexOf(originalData[0]) != -1 /* 128A */)
        {
          checkSum = 103;
          startSymbol = _128A.windowEnabled;
          previousGenerator[_128A.windowEnabled] = _128A.BuildStore[_128A.windowEnabled];
          stopSymbol = _128A.propStoreInitialized;
          previousGenerator[_128A.propStoreInitialized] = _128A.BuildStore[_128A.propStoreInitialized];
          previousGenerator[originalData[0]] = _128A.BuildStore[originalData[0]];
          symbol = _128A.BuildStore[originalData[0]];
          checkSum = (int)((checkSum + symbol.Value) % 103);
          var logChar = _128A.GetSymbolByValue(checkSum);
          symbolOffset = logChar - checkSum;
          previousGenerator[logChar] = _128A.BuildStore[logChar];
          return originalData;
        }
        else /* 128B */
        {
          checkSum = 104;
          startSymbol = _128B.windowEnabled;
          previousGenerator[_128B.windowEnabled] = _128B.BuildStore[_128B.windowEnabled];
          stopSymbol = _128B.propStoreInitialized;
          previousGenerator[_128B.propStoreInitialized] = _128B.BuildStore[_128B.propStoreInitialized];
          previousGenerator[originalData[0]] = _128B.BuildStore[originalData[0]];
          symbol = _128B.BuildStore[originalData[0]];
          checkSum = (int)((checkSum + symbol.Value) % 103);
          var logChar = _128B.GetSymbolByValue(checkSum);
          symbolOffset = logChar - checkSum;
          previousGenerator[logChar] = _128B.BuildStore[logChar];
          return originalData;
        }
      }

      // newSet names the current set as "A", "B" or "C". weight is the 1-based position of the
      // next appended character.
      var newSet = "";
      var i = 0;
      var sb = new System.Text.StringBuilder();
      var weight = 1;

      // The start set is chosen in this order: two leading digits select C, both characters in
      // _128B.CheckOptions select B, both in _128A.CheckOptions select A, a first character in B
      // selects B, and anything else falls back to A. B is tested before A, so two characters
      // listed in both sets start in B.
      if (char.IsDigit(originalData[0]) && char.IsDigit(originalData[1]))
      {
        newSet = "C";
        checkSum = 105;
        startSymbol = _128C.windowEnabled;
        previousGenerator[_128C.windowEnabled] = _128C.BuildStore[_128C.windowEnabled];
        // Two digit characters become one set C value: "42" gives 4 × 10 + 2 = 42, stored as
        // (char)42 and looked up in the set C table under that code.
        var fp = (char)((originalData[0] - '0') * 10 + (originalData[1] - '0'));
        // The pair value's code can equal a character already used as a key, so the key comes from
        // GetFreeSymbol while the entry still comes from the set C table at the plain code.
        var fc = GetFreeSymbol(fp);
        previousGenerator[fc] = _128C.BuildStore[fp];
        sb.Append(fc);
        i += 2;
        symbol = _128C.BuildStore[fp];
        checkSum += symbol.Value * weight;
        ++weight;
      }
      else if (_128B.CheckOptions.IndexOf(originalData[0]) != -1 && _128B.CheckOptions.IndexOf(originalData[1]) != -1)
      {
        newSet = "B";
        checkSum = 104;
        startSymbol = _128B.windowEnabled;
        previousGenerator[_128B.windowEnabled] = _128B.BuildStore[_128B.windowEnabled];
        var rg = GetFreeSymbol(originalData[0]);
        previousGenerator[rg] = _128B.BuildStore[originalData[0]];
        sb.Append(rg);
        rg = GetFreeSymbol(originalData[1]);
        previousGenerator[rg] = _128B.BuildStore[originalData[1]];
        sb.Append(rg);
        i += 2;
        symbol = _128B.BuildStore[originalData[0]];
        checkSum += symbol.Value * weight;
        ++weight;
        symbol = _128B.BuildStore[originalData[1]];
        checkSum += symbol.Value * weight;
        ++weight;
      }
      else if (_128A.CheckOptions.IndexOf(originalData[0]) != -1 && _128A.CheckOptions.IndexOf(originalData[1]) != -1)
      {
        newSet = "A";
        checkSum = 103;
        startSymbol = _128A.windowEnabled;
        previousGenerator[_128A.windowEnabled] = _128A.BuildStore[_128A.windowEnabled];
        var ru = GetFreeSymbol(originalData[0]);
        previousGenerator[ru] = _128A.BuildStore[originalData[0]];
        sb.Append(ru);
        ru = GetFreeSymbol(originalData[1]);
        previousGenerator[ru] = _128A.BuildStore[originalData[1]];
        sb.Append(ru);
        i += 2;
        symbol = _128A.BuildStore[originalData[0]];
        checkSum += symbol.Value * weight;
        ++weight;
        symbol = _128A.BuildStore[originalData[1]];
        checkSum += symbol.Value * weight;
        ++weight;
      }
      else if (_128B.CheckOptions.IndexOf(originalData[0]) != -1)
      {
        newSet = "B";
        checkSum = 104;
        startSymbol = _128B.windowEnabled;
        previousGenerator[_128B.windowEnabled] = _128B.BuildStore[_128B.windowEnabled];
        var sp = GetFreeSymbol(originalData[0]);
        previousGenerator[sp] = _128B.BuildStore[originalData[0]];
        sb.Append(sp);
        i++;
        symbol = _128B.BuildStore[originalData[0]];
        checkSum += symbol.Value * weight;
        ++weight;
      }
      else
      {
        newSet = "A";
        checkSum = 103;
        startSymbol = _128A.windowEnabled;
        previousGenerator[_128A.windowEnabled] = _128A.BuildStore[_128A.windowEnabled];
        var first = GetFreeSymbol(originalData[0]);
        previousGenerator[first] = _128A.BuildStore[originalData[0]];
        sb.Append(first);
        i++;
        symbol = _128A.BuildStore[originalData[0]];
        checkSum += symbol.Value * weight;
        ++weight;
      }

      // Each pass either appends one data character or pair, or appends a set switch and
      // continues. After a switch, the block for the new set handles the character on the next
      // pass.
      while (i < originalData.Length)
      {
        if (newSet == "A")
        {
          // Counts consecutive digits from i; k stops at the first non-digit or at the end of the
          // data.
          int k = 0;
          for (; i + k < originalData.Length; k++)
          {
            if (!char.IsDigit(originalData[i + k]))
              break;
          }
          // A run of four or more digits, for example the "1234" in "AB1234", switches to set C;
          // shorter runs stay in the current set.
          if (k >= 4)
          {
            newSet = "C";
            sb.Append(PdfCode128ABarcode.codeCSymbol);
            previousGenerator[PdfCode128ABarcode.codeCSymbol] = _128A.BuildStore[PdfCode128ABarcode.codeCSymbol];
            symbol = _128A.BuildStore[PdfCode128ABarcode.codeCSymbol];
            checkSum += symbol.Value * weight;
            ++weight;
            continue;
          }
          else if (_128A.CheckOptions.IndexOf(originalData[i]) != -1)
          {
            var c = GetFreeSymbol(originalData[i]);
            sb.Append(c);
            previousGenerator[c] = _128A.BuildStore[originalData[i]];
            symbol = _128A.BuildStore[originalData[i]];
            checkSum += symbol.Value * weight;
            ++weight;
            ++i;
          }
          else if (_128B.CheckOptions.IndexOf(originalData[i]) != -1)
          {
            if (i + 1 < originalData.Length)
            {
              if (_128B.CheckOptions.IndexOf(originalData[i + 1]) != -1)
              {
                newSet = "B";
                sb.Append(PdfCode128ABarcode.codeBSymbol);
                previousGenerator[PdfCode128ABarcode.codeBSymbol] = _128A.BuildStore[PdfCode128ABarcode.codeBSymbol];
                symbol = _128A.BuildStore[PdfCode128ABarcode.codeBSymbol];
                checkSum += symbol.Value * weight;
                ++weight;
                continue;
              }
            }

            // The shift marker's entry and value come from the current set's table, and the
            // shifted character's entry and value come from the other set's table.
            sb.Append(PdfCode128ABarcode.shiftSymbol);
            previousGenerator[PdfCode128ABarcode.shiftSymbol] = _128A.BuildStore[PdfCode128ABarcode.shiftSymbol];
            var c = GetFreeSymbol(originalData[i]);
            sb.Append(c);
            previousGenerator[c] = _128B.BuildStore[originalData[i]];
            symbol = _128A.BuildStore[PdfCode128ABarcode.shiftSymbol];
            checkSum += symbol.Value * weight;
            ++weight;
            symbol = _128B.BuildStore[originalData[i]];
            checkSum += symbol.Value * weight;
            ++weight;
            ++i;
          }
        }

        // This block mirrors the set A block with the roles of A and B swapped.
        if (newSet == "B")
        {
          var k = 0;
          while (i + k < originalData.Length)
          {
            if (!char.IsDigit(originalData[i + k]))
              break;
            ++k;
          }
          if (k >= 4)
          {
            newSet = "C";

            sb.Append(PdfCode128ABarcode.codeCSymbol);
            previousGenerator[PdfCode128ABarcode.codeCSymbol] = _128B.BuildStore[PdfCode128ABarcode.codeCSymbol];
            symbol = _128B.BuildStore[PdfCode128ABarcode.codeCSymbol];
            checkSum += symbol.Value * weight;
            ++weight;
            continue;
          }
          else if (_128B.CheckOptions.IndexOf(originalData[i]) != -1)
          {
            var c = GetFreeSymbol(originalData[i]);
            sb.Append(c);
            previousGenerator[c] = _128B.BuildStore[originalData[i]];
            symbol = _128B.BuildStore[originalData[i]];
            checkSum += symbol.Value * weight;
            ++weight;
            ++i;
          }
          else if (_128A.CheckOptions.IndexOf(originalData[i]) != -1)
          {
            if (i + 1 < originalData.Length)
            {
              if (_128A.CheckOptions.IndexOf(originalData[i + 1]) != -1)
              {
                newSet = "A";

                // 'ú' is appended as the marker for moving from B to A; its entry comes from the
                // set B table.
                sb.Append('ú');
                previousGenerator['ú'] = _128B.BuildStore['ú'];
                symbol = _128B.BuildStore['ú'];
                checkSum += symbol.Value * weight;
                ++weight;
                continue;
              }
            }

            sb.Append(PdfCode128ABarcode.shiftSymbol);
            previousGenerator[PdfCode128ABarcode.shiftSymbol] = _128B.BuildStore[PdfCode128ABarcode.shiftSymbol];
            var c = GetFreeSymbol(originalData[i]);
            sb.Append(c);
            previousGenerator[c] = _128A.BuildStore[originalData[i]];
            symbol = _128B.BuildStore[PdfCode128ABarcode.shiftSymbol];
            checkSum += symbol.Value * weight;
            ++weight;
            symbol = _128A.BuildStore[originalData[i]];
            checkSum += symbol.Value * weight;
            ++weight;
            ++i;
          }
        }

        if (newSet == "C")
        {
          // When at least two characters remain and both are digits, they are encoded as one pair
          // and i advances by two.
          if (i + 1 < originalData.Length)
          {
            if (char.IsDigit(originalData[i]))
            {
              if (char.IsDigit(originalData[i + 1]))
              {
                var c = (char)((originalData[i] - '0') * 10 + (originalData[i + 1] - '0'));
                var w = GetFreeSymbol(c);
                previousGenerator[w] = _128C.BuildStore[c];
                sb.Append(w);
                i += 2;
                symbol = _128C.BuildStore[c];
                checkSum += symbol.Value * weight;
                ++weight;
                continue;
              }
            }
          }
          // With at least two characters left and no pair possible, this switches to B when both
          // characters are in _128B.CheckOptions, or else to A when the current one is in
          // _128A.CheckOptions.
          if (i + 1 < originalData.Length)
          {
            if (_128B.CheckOptions.IndexOf(originalData[i]) != -1)
            {
              if (_128B.CheckOptions.IndexOf(originalData[i + 1]) != -1)
              {
                newSet = "B";
                sb.Append(PdfCode128ABarcode.codeBSymbol);
                previousGenerator[PdfCode128ABarcode.codeBSymbol] = _128C.BuildStore[PdfCode128ABarcode.codeBSymbol];
                symbol = _128C.BuildStore[PdfCode128ABarcode.codeBSymbol];
                checkSum += symbol.Value * weight;
                ++weight;
                continue;
              }
            }
          }

          if (i + 1 < originalData.Length)
          {
            if (_128A.CheckOptions.IndexOf(originalData[i]) != -1)
            {
              if (_128A.CheckOptions.IndexOf(originalData[i]) != -1)
              {
                newSet = "A";
                sb.Append('ú');
                previousGenerator['ú'] = _128C.BuildStore['ú'];
                symbol = _128C.BuildStore['ú'];
                checkSum += symbol.Value * weight;
                ++weight;
                continue;
              }
            }
          }

          // This is reached, for example, when one character remains, such as the fifth digit of
          // "12345" after the pairs 12 and 34. It switches to B if _128B.CheckOptions holds the
          // character and to A otherwise. The next pass encodes the character in that set, because
          // a run of one digit is below four.
          if (_128B.CheckOptions.IndexOf(originalData[i]) != -1)
          {
            newSet = "B";
            sb.Append(PdfCode128ABarcode.codeBSymbol);
            previousGenerator[PdfCode128ABarcode.codeBSymbol] = _128C.BuildStore[PdfCode128ABarcode.codeBSymbol];
            symbol = _128C.BuildStore[PdfCode128ABarcode.codeBSymbol];
            checkSum += symbol.Value * weight;
            ++weight;

          }
          else
          {
            newSet = "A";
            sb.Append('ú');
            previousGenerator['ú'] = _128C.BuildStore['ú'];
            symbol = _128C.BuildStore['ú'];
            checkSum += symbol.Value * weight;
            ++weight;
          }
        }
      }

      // Finishes the sum and registers the check character under a free key. la is the set A
      // symbol for the value, lc starts at the character whose code equals the checksum and moves
      // up in steps of 256, and the entry copied to lc is la's entry. For checksum 37 with '%'
      // (37) already a key, lc is 293 and symbolOffset is 256.
      checkSum = (int)(checkSum % 103);
      var la = _128A.GetSymbolByValue(checkSum);
      var lc = GetFreeSymbol((char)checkSum);
      symbolOffset = lc - checkSum;
      previousGenerator[lc] = _128A.BuildStore[la];
      // The stop entry comes from the set A table whichever set the data ended in.
      stopSymbol = _128A.propStoreInitialized;
      previousGenerator[_128A.propStoreInitialized] = _128A.BuildStore[_128A.propStoreInitialized];

      // The result holds the registered keys, which can differ from the data characters by
      // multiples of 256 and include marker characters.
      return sb.ToString();
    }

    /// <summary>
    /// Gets the first symbol, starting at the given one, that is not registered yet.
    /// </summary>
    /// <param name="symbol">Symbol.</param>
    /// <returns>Free symbol.</returns>
    private char GetFreeSymbol(char symbol)
    {
      // Moves up by 256 until the key is unused: 'A' (65) becomes 321, then 577, if those are
      // taken. Because each data character and pair in the general path is registered under such a
      // key, repeated characters and a set C pair whose code matches a letter each keep their own
      // entry.
      while (previousGenerator.ContainsKey(symbol))
        symbol = (char)(symbol + 256);

      return symbol;
    }
  }
}

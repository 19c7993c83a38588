/*
 * Chooses how a font's string bytes become Unicode text, then splits byte strings into glyphs
 * using that choice. The constructor runs InitializeDecodingEncoding, which resolves the font's
 * Encoding entry in one of three ways: by a known name, by a Differences dictionary, or by the
 * caller-supplied list. A ToUnicode stream then replaces that result with a fresh ControlQueue,
 * filled through ParseToUnicode, ParseBfChar and ParseBfRange. All these helpers write the single
 * mDecodingEncoding field, so ToUnicode parsing depends on the ControlQueue being assigned first.
 * DecodeGlyphs later picks a byte-splitting rule from the concrete type of that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;


namespace Mivoza.Pdf.NetStandard
{
    internal class DriveService
    {
        /// <summary>
        /// Set once during construction and may stay null, for example when the Encoding entry is
        /// an unrecognised name absent from the list; DecodeGlyphs then falls back to one char per
        /// byte.
        /// </summary>
        private PdfEncoding mDecodingEncoding;

        /// <summary>
        /// differencesEncodingsList may be null; it is only searched when Encoding is a name that
        /// ProcessEncodingName does not recognise.
        /// </summary>
        internal DriveService(PdfCosDictionary fontDictionary, PdfEncodingCollection differencesEncodingsList)
        {
            mDecodingEncoding = InitializeDecodingEncoding(fontDictionary, differencesEncodingsList);
        }

        internal PdfEncoding DecodingEncoding
        {
            get { return mDecodingEncoding; }
        }
		/// <summary>
		/// Returns one glyph per decoded code, with the split between one- and two-byte codes
		/// chosen by the encoding's concrete type; an empty array yields an empty list.
		/// </summary>
		internal List<PdfTextGlyph> DecodeGlyphs(byte[] text)
		{
			List<PdfTextGlyph> textGlyphs = new List<PdfTextGlyph>();
			// One byte per code, each looked up in the encoding.
			if (mDecodingEncoding is BitmapHelper)
			{
				for (int i = 0; i < text.Length; i++)
				{
					var atum = new PdfTextGlyph();
					atum.CharCode = text[i];
					atum.Text = new string(mDecodingEncoding.GetCharacters(text[i]));
					textGlyphs.Add(atum);
				}
			}
			else if (mDecodingEncoding is NetworkLoader)
			{
				// Bytes below 128 stand alone; a higher byte joins the next byte into a big-endian
				// code, so 0x82 0xA0 gives 0x82A0 = 33440 with length 2. A high byte in last
				// position is kept as a one-byte code.
				for (int i = 0; i < text.Length; i++)
				{
					var atum = new PdfTextGlyph();
					if (text[i] < 128 || i + 1 >= text.Length)
					{
						atum.CharCode = text[i];
						atum.Text = new string(mDecodingEncoding.GetCharacters(text[i]));
					}
					else
					{
						atum.CharCode = text[i] * 256 + text[i + 1];
						atum.CharCodeLength = 2;
						atum.Text = new string(mDecodingEncoding.GetCharacters(atum.CharCode));
						// Skips the second byte, already consumed above.
						i++;
					}
					textGlyphs.Add(atum);
				}
			}
			else if (mDecodingEncoding is ControlQueue)
			{
				// Present whenever a ToUnicode stream was found. Both code lengths are tested and
				// a two-byte match takes precedence: it overwrites the one-byte code and consumes
				// the next byte.
				var encoding = mDecodingEncoding as ControlQueue;
				for (int i = 0; i < text.Length; i++)
				{
					var glyph = new PdfTextGlyph();
					if (encoding.IsOneByteCode(text[i]))
					{
						glyph.CharCode = text[i];
					}
					if (i + 1 < text.Length)
					{
						var twoBytesValue = text[i] * 256 + text[i + 1];
						if (encoding.IsTwoByteCode(twoBytesValue))
						{
							i++;
							glyph.CharCode = twoBytesValue;
							glyph.CharCodeLength = 2;
						}
					}
					var charValue = mDecodingEncoding.GetCharacters(glyph.CharCode);
					// A code with no mapping leaves Text unset instead of passing null to the
					// string constructor.
					if (charValue != null)
					{
						glyph.Text = new string(charValue);
					}
					textGlyphs.Add(glyph);
				}
			}
			else if (mDecodingEncoding is ConnectionType || mDecodingEncoding is EmulatorDesigner)
			{
				// Fixed two-byte codes paired big-endian, so 0x00 0x41 gives 65; an odd trailing
				// byte is dropped by the integer division.
				for (int i = 0; i < text.Length / 2; i++)
				{
					var atum = new PdfTextGlyph();
					atum.CharCodeLength = 2;
					atum.CharCode = text[2 * i] * 256 + text[2 * i + 1];
					atum.Text = new string(mDecodingEncoding.GetCharacters(atum.CharCode));
					textGlyphs.Add(atum);
				}
			}
			else
			{
				// Also taken when no encoding was resolved: each byte is used directly as its char
				// value, so 0xE9 becomes U+00E9.
				for (int i = 0; i < text.Length; i++)
				{
					var glyph = new PdfTextGlyph();
					glyph.CharCode = text[i];
					glyph.Text = ((char)text[i]).ToString();
					textGlyphs.Add(glyph);
				}
			}

			return textGlyphs;
		}
          		
		/// <summary>
		/// Writes the field as it goes as well as returning it, because the helpers it calls assign
		/// mDecodingEncoding directly.
		/// </summary>
		private PdfEncoding InitializeDecodingEncoding(PdfCosDictionary fontDictionary, PdfEncodingCollection differencesEncodingsList)
        {		
			// Reset first so the null check after ProcessEncodingName can tell whether the name
			// was recognised.
			mDecodingEncoding = null;		
               
            var encodingObj = fontDictionary[PdfNames.Encoding];
            if (encodingObj != null)
            {
                var encodingName = encodingObj as PdfCosName;
                if (encodingName != null)
                {
                    // false selects the shared instances, since nothing is written into the
                    // resolved encoding on this path.
                    ProcessEncodingName(encodingName, false);
                    if (mDecodingEncoding == null)
                    {
                        // Unrecognised names are matched against the caller's list by
                        // EncodingName; the first match wins.
                        if (differencesEncodingsList != null)
                        {
                            for (var i = 0; i < differencesEncodingsList.Count; ++i)
                            {
                                if (encodingName.Value == differencesEncodingsList[i].EncodingName)
                                {
                                    mDecodingEncoding = differencesEncodingsList[i];
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    var encodingDictionary = encodingObj as PdfCosDictionary;
                    if (encodingDictionary != null)
                    {
                        ProcessEncodingDictionary(encodingDictionary);
                    }
                }
            }
            else
            {
                // A font with no Encoding entry defaults to the shared instance that the
                // WinAnsiEncoding name maps to.
                ProcessEncodingName(PdfNames.WinAnsiEncoding, false);
            }

            // A ToUnicode stream takes priority: the encoding resolved above is replaced, not
            // merged, by a new ControlQueue that ParseToUnicode fills. It must be assigned before
            // parsing because the bf parsers cast the field to ControlQueue.
            var toUnicode = fontDictionary[PdfNames.ToUnicode] as PdfCosStream;
            if (toUnicode != null)
            {
                mDecodingEncoding = new ControlQueue();
                ParseToUnicode(toUnicode);
            }

            return mDecodingEncoding;
        }

        /// <summary>
        /// Name values keep their leading slash. differencesMapped true returns fresh instances for
        /// the three tables below so that later SetText calls from a Differences array leave the
        /// shared Instance objects unchanged. An unrecognised name leaves the field untouched.
        /// </summary>
        private void ProcessEncodingName(PdfCosName encodingName, bool differencesMapped)
        {
            if (encodingName.Value == "/StandardEncoding" ||
                encodingName.Value == "/AdobeStandardEncoding")
            {
                mDecodingEncoding = new StandardEncoding();
            }
            else if (encodingName.Value == "/WinAnsiEncoding")
            {
				mDecodingEncoding = differencesMapped ? new NetworkToken() : NetworkToken.Instance;
			}
            else if (encodingName.Value == "/PdfDocEncoding")
            {
                mDecodingEncoding = differencesMapped ? new Database() : Database.Instance;
            }
            else if (encodingName.Value == "/MacRomanEncoding")
            {
                mDecodingEncoding = differencesMapped ? new DatabaseFactory() : DatabaseFactory.Instance;
            }
            else if (encodingName.Value == "/UniGB-UCS2-H" ||
                encodingName.Value == "/UniGB-UCS2-V" ||
                encodingName.Value == "/UniCNS-UCS2-H" ||
                encodingName.Value == "/UniCNS-UCS2-V" ||
                encodingName.Value == "/UniJIS-UCS2-H" ||
                encodingName.Value == "/UniJIS-UCS2-V" ||
                encodingName.Value == "/UniKS-UCS2-H" ||
                encodingName.Value == "/UniKS-UCS2-V" ||
                encodingName.Value == "/Identity-H" ||
                encodingName.Value == "/Identity-V")
            {
                // All listed UCS2 and Identity names share one instance, which DecodeGlyphs reads
                // as fixed two-byte codes.
                mDecodingEncoding = EmulatorDesigner.Shared;
			}
        }


        /// <summary>
        /// Applies BaseEncoding, defaulting to WinAnsiEncoding, then overlays the Differences array
        /// onto it.
        /// </summary>
        private void ProcessEncodingDictionary(PdfCosDictionary encodingDictionary)
        {
            var baseEncodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
            if (baseEncodingName == null)
            {
                baseEncodingName = PdfNames.WinAnsiEncoding;
            }

            ProcessEncodingName(baseEncodingName, true);

            var differences = encodingDictionary[PdfNames.Differences] as PdfCosArray;
            if (differences != null)
            {
                // An unrecognised BaseEncoding leaves the field null, so a private WinAnsiEncoding
                // copy holds the differences.
                if (mDecodingEncoding == null)
                {
                    ProcessEncodingName(PdfNames.WinAnsiEncoding, true);
                }
                // Differences alternate a number that sets the current code with names assigned to
                // consecutive codes: [32 /space /A] maps codes 32 and 33. A name before any number
                // starts at code 0.
                var charCode = 0;

                for (var i = 0; i < differences.Length; ++i)
                {
                    var nameObj = differences[i] as PdfCosName;
                    if (nameObj != null)
                    {
                        char charValue;
                        var name = nameObj.Value.Substring(1);
                        // The glyph list is tried first; otherwise a uniXXXX name with exactly
                        // four hex digits is decoded, so /uni0041 gives 'A'. Other names set
                        // nothing.
                        if (PdfAdobeGlyphList.Glyphs.TryGetValue(name, out charValue))
                        {
                            mDecodingEncoding.SetText(charCode, charValue.ToString());
                        }
                        else if (name.StartsWith("uni"))
                        {
                            name = name.Substring(3);
                            if (name.Length == 4)
                            {
                                var intVal = 0;
                                if (Int32.TryParse(name, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intVal))
                                {
                                    mDecodingEncoding.SetText(charCode, ((char)intVal).ToString());
                                }
                            }
                        }
                        // The code advances even for unresolved names, keeping later entries
                        // aligned with their positions.
                        charCode++;
                    }
                    else
                    {
                        var cosNumber = differences[i] as PdfCosNumber;
                        if (cosNumber != null)
                        {
                            // A fractional number is truncated by the cast.
                            charCode = (int)cosNumber.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tokenizes the CMap stream and rebuilds each mapping group as ASCII text in unicodeArray,
        /// with hex strings written as &lt;HEX&gt;. Completed groups go to ParseBfChar or
        /// ParseBfRange, and count tracks how many hex strings the current group holds.
        /// </summary>
        private void ParseToUnicode(PdfCosStream toUnicode)
        {
            // unicodeArray grows through EnsureCapacity when a group exceeds its starting size.
            var buffer = new byte[16384];
            var unicodeArray = new byte[16384];
            var unicodeArrayLength = 0;
            // Maps a nibble 0 to 15 to its uppercase hex digit.
            var hexTable = new byte[] { (byte)'0', (byte)'1', (byte)'2', (byte)'3', (byte)'4', (byte)'5', (byte)'6', (byte)'7', (byte)'8', (byte)'9', (byte)'A', (byte)'B', (byte)'C', (byte)'D', (byte)'E', (byte)'F' };

            var beginBfRangeFound = false;
            var beginBfCharFound = false;

            var dStream = toUnicode.DecodedStream as PdfBlockStream;

            var eofFound = false;
            int bytesCount = 0;

            int count = 0;
            DatabaseTree token;
            var wordTokenizer = new BitmapAttribute(dStream);
            while (!eofFound)
            {
                bytesCount = wordTokenizer.Lexer.ReadToken(buffer, out token);
                // A negative count ends parsing and keeps the mappings already stored.
                if (bytesCount < 0)
                {
                    return;
                }
                switch (token)
                {
                    case DatabaseTree.nextValues:
                    case DatabaseTree.keywords:
                        // Either of these tokens ends the loop.
                        eofFound = true;
                        break;
                    case DatabaseTree.versionSet:
                        // Each byte needs two digits, plus two brackets: bytes 0x00 0x41 become
                        // <0041>.
                        unicodeArray = EnsureCapacity(unicodeArray, unicodeArrayLength + 2 * bytesCount + 2);
                        unicodeArray[unicodeArrayLength++] = (byte)'<';
                        for (int i = 0; i < bytesCount; i++)
                        {
                            unicodeArray[unicodeArrayLength++] = hexTable[buffer[i] / 16];
                            unicodeArray[unicodeArrayLength++] = hexTable[buffer[i] % 16];
                        }
                        unicodeArray[unicodeArrayLength++] = (byte)'>';
                        count++;
                        // Inside bfchar, two strings form one source/destination pair. Outside
                        // both blocks, pairs are discarded so stray hex strings do not accumulate.
                        // Inside bfrange the group continues to a third string.
                        if (count == 2)
                        {
                            if (beginBfCharFound)
                            {
                                ParseBfChar(unicodeArray, unicodeArrayLength);
                                count = 0;
                                unicodeArrayLength = 0;
                            }
                            else if (!beginBfRangeFound)
                            {
                                count = 0;
                                unicodeArrayLength = 0;
                            }
                        }
                        // Three strings form a range start, end and destination; the group is
                        // cleared even outside a bfrange block.
                        if (count == 3)
                        {
                            if (beginBfRangeFound)
                            {
                                ParseBfRange(unicodeArray, unicodeArrayLength);
                            }

                            count = 0;
                            unicodeArrayLength = 0;
                        }
                        break;
                    case DatabaseTree.addressCache:
                        // Collects the whole group until a childVersion or an ending token,
                        // keeping addressCache bytes verbatim and re-encoding hex strings, so the
                        // complete group reaches ParseBfRange in one buffer.
                        while (token != DatabaseTree.childVersion && token != DatabaseTree.nextValues && token != DatabaseTree.keywords)
                        {
                            if (token == DatabaseTree.addressCache)
                            {
                                unicodeArray = EnsureCapacity(unicodeArray, unicodeArrayLength + bytesCount);
                                Array.Copy(buffer, 0, unicodeArray, unicodeArrayLength, bytesCount);
                                unicodeArrayLength += bytesCount;
                            }
                            else if (token == DatabaseTree.versionSet)
                            {
                                unicodeArray = EnsureCapacity(unicodeArray, unicodeArrayLength + 2 * bytesCount + 2);
                                unicodeArray[unicodeArrayLength++] = (byte)'<';
                                for (int i = 0; i < bytesCount; i++)
                                {
                                    unicodeArray[unicodeArrayLength++] = hexTable[buffer[i] / 16];
                                    unicodeArray[unicodeArrayLength++] = hexTable[buffer[i] % 16];
                                }
                                unicodeArray[unicodeArrayLength++] = (byte)'>';
                            }
                            bytesCount = wordTokenizer.Lexer.ReadToken(buffer, out token);
                            if (bytesCount < 0)
                            {
                                return;
                            }
                        }
                        // childVersion bytes are appended before parsing. Running into an ending
                        // token instead stops the outer loop, and the partial group is dropped.
                        if (token == DatabaseTree.childVersion)
                        {
                            unicodeArray = EnsureCapacity(unicodeArray, unicodeArrayLength + bytesCount);
                            Array.Copy(buffer, 0, unicodeArray, unicodeArrayLength, bytesCount);
                            unicodeArrayLength += bytesCount;
                            if (beginBfRangeFound)
                            {
                                ParseBfRange(unicodeArray, unicodeArrayLength);
                            }
                            count = 0;
                            unicodeArrayLength = 0;
                        }
                        else
                        {
                            eofFound = true;
                        }
                        break;
                    case DatabaseTree.currentReason:
                        // Operator names are decoded with the shared WinAnsiEncoding instance and
                        // toggle the block flags; each begin operator also clears any partial
                        // group.
                        string opr = NetworkToken.Instance.Decode(buffer, 0, bytesCount);
                        if (opr == "beginbfchar")
                        {
                            beginBfCharFound = true;
                            count = 0;
                            unicodeArrayLength = 0;
                        }
                        if (opr == "beginbfrange")
                        {
                            beginBfRangeFound = true;
                            count = 0;
                            unicodeArrayLength = 0;
                        }
                        if (opr == "endbfchar")
                        {
                            beginBfCharFound = false;
                        }
                        if (opr == "endbfrange")
                        {
                            beginBfRangeFound = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the same array when it is large enough. Otherwise it returns a copy grown to the
        /// larger of required and double the length, so 16384 with 16390 required gives 32768;
        /// callers must keep the returned reference.
        /// </summary>
        private static byte[] EnsureCapacity(byte[] array, int required)
        {
            if (required > array.Length)
            {
                Array.Resize(ref array, Math.Max(required, array.Length * 2));
            }
            return array;
        }

        /// <summary>
        /// Reads two source codes, then destinations. A destination is either one hex string whose
        /// last UTF-16 unit is incremented per code, or a list of strings used in order. Example:
        /// &lt;0020&gt; &lt;0022&gt; &lt;0041&gt; maps 0x20, 0x21 and 0x22 to A, B and C with code
        /// length 2.
        /// </summary>
        private void ParseBfRange(byte[] buffer, int length)
        {
            var charCodes = new int[2];
            var charCodeLengths = new int[2];
            int charCodeIndex = 0;

            var unicodeStrings = new List<List<char>>();
            var unicodeString = new List<char>();
            int hexValue = 0;
            int hexlen = 0;
            bool hexStr = false;
            bool unicodeArray = false;
            for (int i = 0; i < length; i++)
            {
                if (buffer[i] == '<')
                {
                    hexStr = true;
                }
                else if (buffer[i] == '>')
                {
                    hexStr = false;
                    if (unicodeArray)
                    {
                        unicodeStrings.Add(unicodeString);
                        unicodeString = new List<char>();
                    }
                    else if (charCodeIndex < 2)
                    {
                        // Byte length is the digit count halved: <20> gives 1, <0020> gives 2.
                        charCodeLengths[charCodeIndex] = hexlen / 2;
                        charCodes[charCodeIndex++] = hexValue;
                        if (charCodeIndex >= 2)
                        {
                            // After both source codes, any further hex string is a destination.
                            unicodeArray = true;
                        }
                    }
                    hexValue = 0;
                    hexlen = 0;
                }
                else if (buffer[i] == '[')
                {
                    unicodeArray = true;
                }
                else if (buffer[i] == ']')
                {
                    unicodeArray = false;
                }
                else if (hexStr)
                {
                    hexValue = (hexValue << 4) + ProjectInvoker.GetHexValue(buffer[i]);
                    hexlen++;

                    // Destination digits are taken in groups of four, one UTF-16 unit each; a
                    // shorter leftover group is discarded at the closing bracket.
                    if (hexlen == 4 && unicodeArray)
                    {
                        unicodeString.Add((char)hexValue);
                        hexValue = 0;
                        hexlen = 0;
                    }
                }
            }

            // Character codes are decoded as at most two bytes, so no mapping beyond 0xFFFF is ever looked up.
            var firstCode = charCodes[0];
            var lastCode = Math.Min(charCodes[1], 0xFFFF);
            // A negative start or reversed bounds store nothing.
            if (firstCode < 0 || lastCode < firstCode)
            {
                return;
            }

            // A single destination string is a base value incremented per code; an empty one
            // stores nothing.
            if (unicodeStrings.Count == 1)
            {
                var sourceCharList = unicodeStrings[0];
                if (sourceCharList.Count == 0)
                {
                    return;
                }
                var unicodeValue = sourceCharList[sourceCharList.Count - 1];
                for (var i = firstCode; i <= lastCode; ++i)
                {
                    var text = new string(sourceCharList.ToArray());
                    mDecodingEncoding.SetText(i, text);
                    (mDecodingEncoding as ControlQueue).SetCodeLength(i, charCodeLengths[0]);
                    ++unicodeValue;
                    sourceCharList[sourceCharList.Count - 1] = (char)unicodeValue;
                }
            }
            else
            {
                // Array destinations are applied in order and stop when either the range or the
                // list runs out.
                for (var i = firstCode; i <= lastCode && i - firstCode < unicodeStrings.Count; ++i)
                {
                    var text = new string(unicodeStrings[i - firstCode].ToArray());
                    mDecodingEncoding.SetText(i, text);
                    (mDecodingEncoding as ControlQueue).SetCodeLength(i, charCodeLengths[0]);
                }
            }
        }

        /// <summary>
        /// Reads one source code followed by destinations, and stores the mapping only when exactly
        /// one destination string was found. &lt;03&gt; &lt;0041&gt; maps code 3, length 1, to A,
        /// and a destination &lt;D835DC00&gt; yields two UTF-16 units.
        /// </summary>
        private void ParseBfChar(byte[] buffer, int length)
        {
            int charCode = 0;
            int charCodeLength = 0;

            var unicodeStrings = new List<List<char>>();
            var unicodeString = new List<char>();
            int hexValue = 0;
            int hexlen = 0;
            bool hexStr = false;
            bool unicodeArray = false;
            for (int i = 0; i < length; i++)
            {
                if (buffer[i] == '<')
                {
                    hexStr = true;
                }
                else if (buffer[i] == '>')
                {
                    hexStr = false;
                    if (unicodeArray)
                    {
                        unicodeStrings.Add(unicodeString);
                        unicodeString = new List<char>();
                    }
                    else
                    {
                        charCodeLength = hexlen / 2;
                        charCode = hexValue;
                        // Any hex string after the first is treated as a destination.
                        unicodeArray = true;
                    }
                    hexValue = 0;
                    hexlen = 0;
                }
                else if (hexStr)
                {
                    hexValue = (hexValue << 4) + ProjectInvoker.GetHexValue(buffer[i]);
                    hexlen++;

                    if (hexlen == 4 && unicodeArray)
                    {
                        unicodeString.Add((char)hexValue);
                        hexValue = 0;
                        hexlen = 0;
                    }
                }
            }

            if (unicodeStrings.Count == 1)
            {
                var text = new string(unicodeStrings[0].ToArray());
                mDecodingEncoding.SetText(charCode, text);
                (mDecodingEncoding as ControlQueue).SetCodeLength(charCode, charCodeLength);
            }
        }
    }
}

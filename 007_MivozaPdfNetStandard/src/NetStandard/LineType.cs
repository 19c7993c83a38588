/*
 * Reverses the PDF stream filters named in a filter array, turning encoded stream bytes into raw
 * data. Decode goes through the filter names in order. For each one it runs the matching decoder
 * from one PdfBlockStream into another, then swaps the two so the next stage reads the previous
 * stage's result. The run-length, ASCII hex, ASCII85, predictor and Flate helpers all write into a
 * caller-supplied PdfBlockStream, and most of them rewind it to position 0. Undoing a predictor
 * follows Flate when the decode parameters are a dictionary, and DecodeInterlacedPng separately
 * unfilters Adam7-interlaced PNG rows and places the pixels into a full image.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class LineType
    {
        /// <summary>
        /// Uncompress byte array.
        /// </summary>
        /// <param name="input">Data stream.</param>
        /// <param name="filters">Filters.</param>
        /// <param name="decodeParameters">Decode parameters.</param>
        /// <returns>Uncompressed data.</returns>
        internal static PdfBlockStream Decode(Stream input, PdfCosArray filters, PdfCosArray decodeParameters)
        {
            // The stream created here is passed by reference and replaced by whatever the
            // five-argument overload selects: the input itself when nothing was decoded, a new
            // buffer otherwise, or null when the input is not a PdfBlockStream and nothing was
            // decoded.
            PdfBlockStream output = new PdfBlockStream();
            Decode(input, filters, decodeParameters, false, ref output);
            return output;
        }

        /// <summary>
        /// Uncompress byte array.
        /// </summary>
        /// <param name="input">Data stream.</param>
        /// <param name="filters">Filters.</param>
        /// <param name="decodeParameters">Decode parameters.</param>
        /// <param name="partialDecode">Stop the flate decoding at the end of the compressed data.</param>
        /// <param name="output">Uncompressed data.</param>
        internal static void Decode(Stream input, PdfCosArray filters, PdfCosArray decodeParameters, bool partialDecode, ref PdfBlockStream output)
        {
            // With a null or empty filter array the input passes through unchanged, as long as it
            // is a PdfBlockStream.
            Stream streamOut = input;
            if (filters != null)
            {
                if (filters.Length > 0)
                {
                    // inData is what the current filter reads and unfilteredData is what it
                    // writes; at the start inData is the caller's stream itself.
                    PdfBlockStream inData = input as PdfBlockStream;
                    PdfBlockStream unfilteredData = new PdfBlockStream();
                    // filterApplied records whether the previous filter name was recognized, so an
                    // unknown name leaves the buffers unswapped; filterIsFinal becomes true once
                    // any recognized filter has run.
                    bool filterApplied = true;
                    bool filterIsFinal = false;
                    for (int i = 0; i < filters.Length; i++)
                    {
                        if (i > 0)
                        {
                            if (filterApplied)
                            {
                                // Before the first swap inData still points at the caller's
                                // stream; it is replaced with a fresh buffer so the caller's data
                                // is never cleared and reused as a write target.
                                if (inData == input)
                                {
                                    inData = new PdfBlockStream();
                                }
                                // The previous stage's output becomes the next input, and the old
                                // input buffer is emptied and reused as the destination.
                                PdfBlockStream tmp = inData;
                                inData = unfilteredData;
                                unfilteredData = tmp;
                                unfilteredData.SetLength(0, false);
                            }
                        }
                        filterApplied = true;
                        // Each filter is matched by its full name or its abbreviation, compared
                        // against the element's string form including the leading slash.
                        string filterName = filters[i].ToString();
                        if (filterName == "/ASCIIHexDecode" || filterName == "/AHx")
                        {
                            AsciiHexDecode(inData, unfilteredData);
                            filterIsFinal = true;
                        }
                        else if (filterName == "/ASCII85Decode" || filterName == "/A85")
                        {
                            Ascii85Decode(inData, unfilteredData);
                            filterIsFinal = true;
                        }
                        else if (filterName == "/RunLengthDecode" || filterName == "/RL")
                        {
                            RunLengthDecode(inData, unfilteredData);
                            filterIsFinal = true;
                        }
                        else if (filterName == "/FlateDecode" || filterName == "/Fl")
                        {
                            // With partialDecode the inflater may stop early and rewind the input
                            // to just after the compressed data, instead of consuming the whole
                            // stream.
                            if (partialDecode)
                            {
                                InflateAndRewind(inData, unfilteredData);
                            }
                            else
                            {
                                FlateDecode(inData, unfilteredData);
                            }
                            // A parameter dictionary at the same index sends the inflated bytes
                            // through DecodePredictor: they are swapped into inData and unfiltered
                            // into a cleared buffer, which stays the current result.
                            PdfCosDictionary dictionary = decodeParameters[i] as PdfCosDictionary;
                            if (dictionary != null)
                            {
                                if (inData == input)
                                {
                                    inData = new PdfBlockStream();
                                }
                                PdfBlockStream tmp = inData;
                                inData = unfilteredData;
                                unfilteredData = tmp;
                                unfilteredData.SetLength(0, false);
                                DecodePredictor(inData, dictionary, unfilteredData);
                            }
                            filterIsFinal = true;
                        }
                        else if (filterName == "/CCITTFaxDecode" || filterName == "/CCF")
                        {
                            // The CCITT, DCT and LZW decoders are built from the parameter entry
                            // at this index, which arrives as null when that entry is not a
                            // dictionary.
                            PluginList tool = new PluginList(decodeParameters[i] as PdfCosDictionary);
                            tool.Decode(inData, unfilteredData);
                            filterIsFinal = true;
                        }
                        else if (filterName == "/JBIG2Decode" || filterName == "/JBIG2")
                        {
	                        // A JBIG2 decode failure is turned into an empty result rather than an
	                        // exception.
	                        try
	                        {
		                        var groupParams = new RegistryProvider(decodeParameters[i] as PdfCosDictionary);
		                        groupParams.DecodeFirstPage(inData, unfilteredData);
	                        }
	                        catch
	                        {
		                        unfilteredData.SetLength(0, false);
	                        }

                            filterIsFinal = true;
                        }
                        else if (filterName == "/DCTDecode" || filterName == "/DCT")
                        {
                            // partialDecode is passed on to the DCT decoder as well as to the
                            // Flate branch.
                            var decoder = new TreeNodeTree(decodeParameters[i] as PdfCosDictionary);
                            decoder.PartialDecode = partialDecode;
                            decoder.Decode(inData, unfilteredData, false);

                            filterIsFinal = true;
                        }
                        else if (filterName == "/JPXDecode" || filterName == "/JPX")
                        {
	                        // As with JBIG2, any JPX decode exception yields an empty output
	                        // stream.
	                        try
	                        {
		                        var decoder = new PackageService();
		                        decoder.Decode(inData, unfilteredData);
	                        }
	                        catch (Exception)
	                        {
		                        unfilteredData.SetLength(0, false);
	                        }

	                        filterIsFinal = true;
                        }
                        else if (filterName == "/LZWDecode" || filterName == "/LZW")
                        {
                            ActionStack decoder = new ActionStack(decodeParameters[i] as PdfCosDictionary);
                            decoder.Reset();
                            // LZW errors are swallowed without clearing, so whatever was decoded
                            // before the failure is kept.
                            try
                            {
                                decoder.Decode(inData, unfilteredData);
                            }
                            catch { }
                            filterIsFinal = true;
                        }
                        else
                        {
                            filterApplied = false;
                        }
                    }

                    // If no filter name was recognized the caller's stream is returned as is;
                    // otherwise the last destination buffer holds the result.
                    if (inData == input && !filterIsFinal)
                    {
                        streamOut = inData;
                    }
                    else
                    {
                        streamOut = unfilteredData;
                    }
                }
            }
            else
            {
                streamOut = input as PdfBlockStream;
            }

            if (streamOut != null)
            {
                if (filters != null)
                {
                    if (filters.Length > 0)
                    {
                        // Decoded results are rewound so callers read from the start; the path
                        // with a null filter array keeps the input's position.
                        streamOut.Position = 0;
                    }
                }
            }

            output = streamOut as PdfBlockStream;
        }

        /// <summary>
        /// Undoes run-length encoding. A length byte 0 to 127 is followed by length+1 literal
        /// bytes, a byte 129 to 255 is followed by one byte repeated 257 minus length times, and
        /// 128 or end of input ends the data.
        /// </summary>
        internal static void RunLengthDecode(Stream input, PdfBlockStream output)
        {
            byte[] buffer = new byte[128];
            int length = 0;
            int repeat = 0;
            while (true)
            {
                length = input.ReadByte();
                if (length == 128 || length == -1)
                {
                    break;
                }
                if (length < 128)
                {
                    repeat = input.Read(buffer, 0, length + 1);
                    output.Write(buffer, 0, repeat);
                    // A short literal read writes the bytes that were available and stops, since
                    // the input is exhausted.
                    if (repeat == length + 1)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // Example: length 254 followed by 0x41 writes 0x41 three times (257 - 254).
                repeat = input.ReadByte();
                if (repeat == -1)
                {
                    break;
                }
                for (int i = 0; i < 257 - length; i++)
                {
                    output.WriteByte((byte)repeat);
                }
            }

            output.Position = 0;
        }

        /// <summary>
        /// Decodes ASCII hex. Each pair of hex digits gives one byte, whitespace is skipped, '&gt;'
        /// ends the data, and any other character stops decoding early.
        /// </summary>
        internal static void AsciiHexDecode(Stream input, PdfBlockStream output)
        {
            int oneByte = 0;
            int secondByte = 0;
            int value;
            bool pair = false;

            while (true)
            {
                value = input.ReadByte();
                if (value < 0)
                {
                    break;
                }
                if (ProjectInvoker.IsHexDigit(value))
                {
                    if (!pair)
                    {
                        oneByte = ProjectInvoker.GetHexValue(value);
                        pair = true;
                    }
                    else
                    {
                        secondByte = ProjectInvoker.GetHexValue(value);
                        // The first digit is the high nibble, so '4' then '1' gives 0x41.
                        secondByte = (oneByte << 4) | secondByte;
                        output.WriteByte((byte)secondByte);
                        pair = false;
                    }
                }
                else
                {
                    if (value == '>')
                    {
                        // An odd final digit is padded with a zero low nibble, so "A>" yields
                        // 0xA0.
                        if (pair)
                        {
                            secondByte = oneByte << 4;
                            output.WriteByte((byte)secondByte);
                        }
                        break;
                    }
                    else
                    {
                        if (!StubType.IsWhiteSpace(value))
                        {
                            break;
                        }
                    }
                }
            }

            output.Position = 0;
        }

        /// <summary>
        /// Decodes ASCII85: characters '!' to 'u' are base-85 digits (value minus 33), and five of
        /// them form one big-endian 32-bit group of four bytes.
        /// </summary>
        internal static void Ascii85Decode(Stream input, PdfBlockStream output)
        {
            int count = 0;
            int tuple = 0;
            int value;
            while (true)
            {
                value = input.ReadByte();
                if (value < 0)
                {
                    break;
                }
                if (value >= '!' && value <= 'u')
                {
                    // On the fifth digit the group is complete; in the default unchecked context
                    // the multiply may wrap, but the shifts and masks still read the same low 32
                    // bits.
                    if (count == 4)
                    {
                        tuple = tuple * 85 + (value - '!');
                        output.WriteByte((byte)((tuple >> 24) & 0xFF));
                        output.WriteByte((byte)((tuple >> 16) & 0xFF));
                        output.WriteByte((byte)((tuple >> 8) & 0xFF));
                        output.WriteByte((byte)(tuple & 0xFF));
                        tuple = 0;
                        count = 0;
                    }
                    else
                    {
                        tuple = tuple * 85 + (value - '!');
                        count++;
                    }
                }
                else if (value == 'z' && count == 0)
                {
                    output.WriteByte(0);
                    output.WriteByte(0);
                    output.WriteByte(0);
                    output.WriteByte(0);
                    continue;
                }
                else if (value == '~')
                {
                    // The character after '~' is consumed, then a partial group of n digits is
                    // flushed as n-1 bytes; a lone digit yields nothing.
                    value = input.ReadByte();
                    switch (count)
                    {
                        case 0:
                            break;
                        case 1:
                            break;
                        case 2:
                            // Two digits are scaled by 85 cubed for the three missing digits and
                            // 0xFFFFFF is added to fill the low bits before the top byte is kept;
                            // the three- and four-digit cases do the same with 85 squared plus
                            // 0xFFFF and 85 plus 0xFF.
                            tuple = tuple * 614125 + 16777215;
                            output.WriteByte((byte)((tuple >> 24) & 0xFF));
                            break;
                        case 3:
                            tuple = tuple * 7225 + 65535;
                            output.WriteByte((byte)((tuple >> 24) & 0xFF));
                            output.WriteByte((byte)((tuple >> 16) & 0xFF));
                            break;
                        case 4:
                            tuple = tuple * 85 + 255;
                            output.WriteByte((byte)((tuple >> 24) & 0xFF));
                            output.WriteByte((byte)((tuple >> 16) & 0xFF));
                            output.WriteByte((byte)((tuple >> 8) & 0xFF));
                            break;
                    }
                    break;
                }
                else
                {
                    // Whitespace between digits is skipped; any other character ends decoding with
                    // whatever has already been written.
                    if (!StubType.IsWhiteSpace(value))
                    {
                        break;
                    }
                }
            }

            output.Position = 0;
        }

        /// <summary>
        /// Reverse deflate.
        /// </summary>
        /// <param name="input">Data stream.</param>
        /// <param name="output">Destination stream.</param>
        /// <param name="mode">Stream mode.</param>
        private static void ApplyFlate(Stream input, PdfBlockStream output, StreamCollection mode)
        {
            // Feeds the input to ToolboxQueue in 4096-byte chunks with the given mode until Read
            // returns zero, then calls Finish and Reset.
            int bufferSize = 4096;
            byte[] inBuffer = new byte[bufferSize];
            var decoder = new ToolboxQueue(output, mode, ReferenceProvider.childAddress);

            // Exceptions from reading or from the decoder are swallowed, so the output keeps what
            // was written before the failure and is still rewound.
            try
            {
                int cp = input.Read(inBuffer, 0, bufferSize);
                while (cp > 0)
                {
                    int cpWritten = decoder.Push(inBuffer, 0, cp);

                    cp = input.Read(inBuffer, 0, bufferSize);
                }
                decoder.Finish();
                decoder.Reset();
            }
            catch
            {
            }

            output.Position = 0;
        }

        private static void InflateAndRewind(Stream input, PdfBlockStream output)
        {
            // Unlike ApplyFlate, this variant lets exceptions propagate and needs a seekable
            // input.
            int bufferSize = 4096;
            int count = 0;

            byte[] inBuffer = new byte[bufferSize];
            var decoder = new ToolboxQueue(output, StreamCollection.keywordsList, ReferenceProvider.childAddress);

            int cp = input.Read(inBuffer, 0, bufferSize);
            while (cp > 0)
            {
                count = decoder.Push(inBuffer, 0, cp);
                // A positive count from Push is taken as the number of bytes of this chunk it did
                // not use. The input is moved back by that amount so it sits right after the
                // compressed data, and reading stops.
                if (count > 0)
                {
                    input.Position -= count;
                    break;
                }

                cp = input.Read(inBuffer, 0, bufferSize);
            }
            decoder.Finish();
            decoder.Reset();
            output.Position = 0;
        }

        internal static PdfBlockStream FlateDecode(Stream input)
        {
            PdfBlockStream output = new PdfBlockStream();
            // Uses the same mode as InflateAndRewind and as the Flate branch of Decode, reading
            // from the input's current position.
            ApplyFlate(input, output, StreamCollection.keywordsList);
            return output;
        }

        internal static void FlateDecode(Stream input, PdfBlockStream output)
        {
            ApplyFlate(input, output, StreamCollection.keywordsList);
        }

        internal static PdfBlockStream FlateEncode(Stream input)
        {
            // The encode overloads rewind the input first and pass StreamCollection.propStoreID
            // instead of keywordsList.
            input.Position = 0;
            PdfBlockStream output = new PdfBlockStream();
            ApplyFlate(input, output, StreamCollection.propStoreID);
            return output;
        }

        internal static void FlateEncode(Stream input, PdfBlockStream output)
        {
            input.Position = 0;
            ApplyFlate(input, output, StreamCollection.propStoreID);
        }
        internal static void DecodePredictor(Stream input, PdfCosDictionary filterParameters, PdfBlockStream output)
        {
            // Missing entries fall back to these defaults: predictor 0, 8 bits per component, one
            // color, one column.
            int predictor = filterParameters.GetKeyValueAsInt("/Predictor", 0);
            int bitsPerComponent = filterParameters.GetKeyValueAsInt("/BitsPerComponent", 8);
            int colors = filterParameters.GetKeyValueAsInt("/Colors", 1);
            int columns = filterParameters.GetKeyValueAsInt("/Columns", 1);

            // Bytes per row, rounded up: 8 bits x 3 colors x 100 columns gives 300, and 1 bit x 1
            // color x 10 columns gives (10+7)/8 = 2.
            int scanLineLength = (bitsPerComponent * colors * columns + 7) / 8;
            // Bytes per whole pixel, rounded up and at least 1; it is the distance to the left
            // neighbour in the PNG filters, for example 3 for 8-bit RGB.
            int previousLineOffset = (bitsPerComponent * colors + 7) / 8;

            switch (predictor)
            {
                // Predictor 0 copies via WriteTo, which needs the input to be a PdfBlockStream;
                // predictor 1 copies by reading 64 KB chunks from the current position.
                case 0:
                    (input as PdfBlockStream).WriteTo(output);
                    break;
                case 1:
                    byte[] buffer = new byte[65536];
                    while (true)
                    {
                        int count = input.Read(buffer, 0, buffer.Length);
                        if (count <= 0)
                        {
                            break;
                        }
                        output.Write(buffer, 0, count);
                    }
                    break;
                // 2 selects the TIFF predictor and 10 to 15 the PNG predictors, where each row
                // carries its own filter type byte; any other value leaves the output empty.
                case 2:
                    DecodeTiffPredictor(input, scanLineLength, columns, colors, bitsPerComponent, output);
                    break;
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    DecodePngPredictor(input, scanLineLength, previousLineOffset, output);
                    break;
                default:
                    break;
            }

            output.Position = 0;
        }

        /// <summary>
        /// Undoes TIFF horizontal differencing: each component is the stored difference plus the
        /// same component of the pixel to its left, modulo 2 to the power bitsPerComponent.
        /// </summary>
        private static void DecodeTiffPredictor(Stream input, int scanLineLength, int columns, int colors, int bitsPerComponent, PdfBlockStream output)
        {
            byte[] tiffLine = new byte[scanLineLength];
            byte[] unfilteredLine = new byte[scanLineLength];
            // Holds the running value per color; sixteen slots cap colors at 16.
            int[] pixel = new int[16];

            for (int i = 0; i < colors; i++)
            {
                pixel[i] = 0;
            }

            int pixelValue;
            int unfilteredPixel;
            int column;
            while (true)
            {
                int count = input.Read(tiffLine, 0, tiffLine.Length);
                // Only whole rows are decoded; a trailing partial row is dropped.
                if (count < tiffLine.Length)
                {
                    break;
                }

                for (column = 0; column < columns; column++)
                {
                    for (int color = 0; color < colors; color++)
                    {
                        pixelValue = 0;
                        int position = column * colors + color;
                        switch (bitsPerComponent)
                        {
                            case 1:
                                // Sub-byte samples are packed high bit first; with 2 bits,
                                // position 5 lies in byte 5>>2 = 1 at shift (3-1)x2 = 4.
                                pixelValue = (tiffLine[position >> 3] >> (7 - (position & 7))) & 1;
                                break;
                            case 2:
                                pixelValue = (tiffLine[position >> 2] >> ((3 - (position & 3)) << 1)) & 3;
                                break;
                            case 4:
                                pixelValue = (tiffLine[position >> 1] >> ((1 - (position & 1)) << 2)) & 15;
                                break;
                            case 8:
                                pixelValue = tiffLine[position];
                                break;
                            default:
                                break;
                        }
                        // Example for 8 bits: a difference of 100 after a left value of 200 gives
                        // (100+200) % 256 = 44. Bit depths other than 1, 2, 4 and 8 read and write
                        // nothing, so the row stays zero.
                        unfilteredPixel = (pixelValue + pixel[color]) % (1 << bitsPerComponent);
                        switch (bitsPerComponent)
                        {
                            case 1:
                                // Packed writes use OR, which is why unfilteredLine is cleared
                                // after each row.
                                unfilteredLine[position >> 3] = (byte)(unfilteredLine[position >> 3] | (unfilteredPixel << (7 - (position & 7))));
                                break;
                            case 2:
                                unfilteredLine[position >> 2] = (byte)(unfilteredLine[position >> 2] | (unfilteredPixel << ((3 - (position & 3)) << 1)));
                                break;
                            case 4:
                                unfilteredLine[position >> 1] = (byte)(unfilteredLine[position >> 1] | (unfilteredPixel << ((1 - (position & 1)) << 2)));
                                break;
                            case 8:
                                unfilteredLine[position] = (byte)unfilteredPixel;
                                break;
                            default:
                                break;
                        }

                        pixel[color] = unfilteredPixel;
                    }
                }

                output.Write(unfilteredLine, 0, unfilteredLine.Length);
                Array.Clear(unfilteredLine, 0, unfilteredLine.Length);
                // Clearing pixel makes each row's first pixel stand on its own, since rows are
                // differenced independently.
                Array.Clear(pixel, 0, pixel.Length);
            }
        }

        /// <summary>
        /// Undoes PNG row filters. Each row is one filter byte followed by scanLineLength bytes,
        /// rebuilt against the left neighbour lineOffset bytes back and the previous rebuilt row.
        /// </summary>
        private static void DecodePngPredictor(Stream input, int scanLineLength, int lineOffset, PdfBlockStream output)
        {
            byte[] unfilteredLine = new byte[scanLineLength];
            byte[] currentLine = new byte[scanLineLength];
            // previousLine starts zeroed, so Up, Average and Paeth on the first row treat the row
            // above as zeros.
            byte[] previousLine = new byte[scanLineLength];

            // Decoding always starts at the first row, whatever position the caller left.
            input.Position = 0;
            int filterType = 0;
            bool rowAvailable = true;
            while (rowAvailable)
            {
                filterType = input.ReadByte();
                // count is the number of row bytes actually read after the filter byte.
                int count = input.Read(currentLine, 0, scanLineLength);

                switch (filterType)
                {
                    case 0: // None
                        Buffer.BlockCopy(currentLine, 0, unfilteredLine, 0, scanLineLength);
                        Buffer.BlockCopy(unfilteredLine, 0, previousLine, 0, scanLineLength);
                        break;
                    case 1: // Sub
                        for (int i = 0; i < lineOffset; i++)
                        {
                            unfilteredLine[i] = currentLine[i];
                        }
                        for (int i = lineOffset; i < scanLineLength; i++)
                        {
                            // Byte casts wrap sums modulo 256 as PNG arithmetic requires, so 200 +
                            // 100 stores 44.
                            unfilteredLine[i] = (byte)(currentLine[i] + unfilteredLine[i - lineOffset]);
                        }
                        Array.Copy(unfilteredLine, previousLine, scanLineLength);
                        break;
                    case 2: // Up
                        for (int i = 0; i < scanLineLength; i++)
                        {
                            unfilteredLine[i] = (byte)(currentLine[i] + previousLine[i]);
                        }
                        Array.Copy(unfilteredLine, previousLine, scanLineLength);
                        break;
                    case 3: // Average
                        for (int i = 0; i < lineOffset; i++)
                        {
                            unfilteredLine[i] = (byte)(currentLine[i] + (previousLine[i] >> 1));
                        }
                        for (int i = lineOffset; i < scanLineLength; i++)
                        {
                            // Average adds floor((left + above) / 2), computed in int so the sum
                            // of two bytes cannot overflow before halving.
                            unfilteredLine[i] = (byte)(currentLine[i] + ((unfilteredLine[i - lineOffset] + previousLine[i]) >> 1));
                        }
                        Array.Copy(unfilteredLine, previousLine, scanLineLength);
                        break;
                    case 4: // Paeth
                        for (int i = 0; i < lineOffset; i++)
                        {
                            // The first pixel has no left or upper-left neighbour, so both are
                            // passed as 0 and Paeth returns the byte above.
                            unfilteredLine[i] = (byte)(currentLine[i] + Paeth(0, previousLine[i], 0));
                        }
                        for (int i = lineOffset; i < scanLineLength; i++)
                        {
                            unfilteredLine[i] = (byte)(currentLine[i] + Paeth(unfilteredLine[i - lineOffset], previousLine[i], previousLine[i - lineOffset]));
                        }
                        Array.Copy(unfilteredLine, previousLine, scanLineLength);
                        break;
                    // An unknown filter byte, including -1 at end of input, ends the loop.
                    default:
                        rowAvailable = false;
                        break;
                }

                // The last row is written even if it was short; only reaching end of input before
                // the filter byte skips the write.
                if (filterType != -1)
                {
                    output.Write(unfilteredLine, 0, scanLineLength);
                }
                if (count < scanLineLength)
                {
                    rowAvailable = false;
                }
            }
        }

        /// <summary>
        /// Undoes PNG filtering for Adam7-interlaced data where each pixel takes channels bytes. It
        /// first rebuilds the rows of all seven passes into one buffer, then places each pixel at
        /// its position in a width x height image.
        /// </summary>
        internal static PdfBlockStream DecodeInterlacedPng(Stream input, int width, int height, int channels, PdfBlockStream output)
        {
            int[] width_to_subimg_width = new int[7];
            int[] height_to_subimg_height = new int[7];

            // Pass sizes in pixels; for width 10 the seven pass widths are 2, 1, 3, 2, 5, 5 and
            // 10, covering columns 0,8 / 4 / 0,4,8 / 2,6 / even / odd / all.
            width_to_subimg_width[0] = (width - 1) / 8 + 1;
            height_to_subimg_height[0] = (height - 1) / 8 + 1;
            width_to_subimg_width[1] = (width + 3) / 8;
            height_to_subimg_height[1] = (height - 1) / 8 + 1;
            width_to_subimg_width[2] = (width - 1) / 4 + 1;
            height_to_subimg_height[2] = (height + 3) / 8;
            width_to_subimg_width[3] = (width + 1) / 4;
            height_to_subimg_height[3] = (height - 1) / 4 + 1;
            width_to_subimg_width[4] = (width - 1) / 2 + 1;
            height_to_subimg_height[4] = (height + 1) / 4;
            width_to_subimg_width[5] = width / 2;
            height_to_subimg_height[5] = (height - 1) / 2 + 1;
            width_to_subimg_width[6] = width;
            height_to_subimg_height[6] = height / 2;

            PdfBlockStream inData = new PdfBlockStream();

            for (int pass = 0; pass < 7; pass++)
            {
                // A pass with no columns has no rows in the data and is skipped; a pass with zero
                // rows simply reads nothing.
                if (width_to_subimg_width[pass] == 0)
                {
                    continue;
                }

                // Buffers are allocated per pass, so the first row of every pass is unfiltered
                // against a zero row above; pline is the rebuilt current row and ppline the
                // previous rebuilt row.
                int lineLength = width_to_subimg_width[pass] * channels;
                byte[] cline = new byte[lineLength];
                byte[] pline = new byte[lineLength];
                byte[] ppline = new byte[lineLength];

                int pass_height = height_to_subimg_height[pass];
                int row = 0;
                int filterType = 0;
                while (row < pass_height)
                {
                    // Each row is a filter byte plus lineLength bytes, exactly pass_height rows
                    // per pass, so the input must hold the passes back to back.
                    filterType = input.ReadByte();
                    int count = input.Read(cline, 0, lineLength);
                    row++;
                    switch (filterType)
                    {
                        case 0: // None
                            Buffer.BlockCopy(cline, 0, pline, 0, lineLength);
                            Buffer.BlockCopy(pline, 0, ppline, 0, lineLength);
                            break;
                        case 1: // Sub
                            // channels is the distance to the left neighbour, since each pixel is
                            // channels bytes.
                            for (int i = 0; i < channels; i++)
                            {
                                pline[i] = cline[i];
                            }
                            for (int i = channels; i < lineLength; i++)
                            {
                                pline[i] = (byte)(cline[i] + pline[i - channels]);
                            }
                            Array.Copy(pline, ppline, lineLength);
                            break;
                        case 2: // Up
                            for (int i = 0; i < lineLength; i++)
                            {
                                pline[i] = (byte)(cline[i] + ppline[i]);
                            }
                            Array.Copy(pline, ppline, lineLength);
                            break;
                        case 3: // Average
                            for (int i = 0; i < channels; i++)
                            {
                                pline[i] = (byte)(cline[i] + (ppline[i] >> 1));
                            }
                            for (int i = channels; i < lineLength; i++)
                            {
                                pline[i] = (byte)(cline[i] + ((pline[i - channels] + ppline[i]) >> 1));
                            }
                            Array.Copy(pline, ppline, lineLength);
                            break;
                        case 4: // Paeth
                            for (int i = 0; i < channels; i++)
                            {
                                pline[i] = (byte)(cline[i] + Paeth(0, ppline[i], 0));
                            }
                            for (int i = channels; i < lineLength; i++)
                            {
                                pline[i] = (byte)(cline[i] + Paeth(pline[i - channels], ppline[i], ppline[i - channels]));
                            }
                            Array.Copy(pline, ppline, lineLength);
                            break;
                    }

                    // Rebuilt rows of all passes are appended in pass order, which the placement
                    // loop below relies on.
                    inData.Write(pline, 0, lineLength);
                }
            }

            inData.Position = 0;
            // The output is sized for the whole image and filled by seeking to each pixel's
            // offset.
            output.SetLength(width * height * channels);
            byte[] value = new byte[channels];
            int adam7_x = 0;
            int adam7_y = 0;
            for (int pass = 0; pass < 7; pass++)
            {
                for (int row = 0; row < height_to_subimg_height[pass]; row++)
                {
                    for (int column = 0; column < width_to_subimg_width[pass]; column++)
                    {
                        // Pixels are read back from the pass buffer in the same pass, row and
                        // column order in which they were written.
                        int count = inData.Read(value, 0, value.Length);
                        switch (pass)
                        {
                            case 0:
                                adam7_x = 8 * column;
                                adam7_y = 8 * row;
                                break;
                            case 1:
                                adam7_x = 8 * column + 4;
                                adam7_y = 8 * row;
                                break;
                            case 2:
                                adam7_x = 4 * column;
                                adam7_y = 8 * row + 4;
                                break;
                            case 3:
                                adam7_x = 4 * column + 2;
                                adam7_y = 4 * row;
                                break;
                            case 4:
                                adam7_x = 2 * column;
                                adam7_y = 4 * row + 2;
                                break;
                            case 5:
                                adam7_x = 2 * column + 1;
                                adam7_y = 2 * row;
                                break;
                            case 6:
                                adam7_x = column;
                                adam7_y = 2 * row + 1;
                                break;
                        }

                        // Example: pass 3, row 2, column 1 lands at x = 4x1+2 = 6 and y = 4x2 = 8,
                        // so at byte offset (8 x width + 6) x channels.
                        output.Position = (adam7_y * width + adam7_x) * channels;
                        output.Write(value, 0, value.Length);
                    }
                }
            }

            // The output is left positioned after the last pixel written, not rewound.
            return output;
        }

        /// <summary>
        /// Paeth predictor algorithm.
        /// </summary>
        /// <param name="a">Left byte.</param>
        /// <param name="b">Above byte.</param>
        /// <param name="c">Upper left byte.</param>
        /// <returns>Paeth predictor value.</returns>
        private static int Paeth(int a, int b, int c)
        {
            // With p = a + b - c, the values d, e and f are p-a, p-b and p-c, so the nearest of a,
            // b and c wins, with ties going to a, then b. Example a=10, b=20, c=15: distances 5, 5
            // and 0, so 15 is returned.
            int d = b - c;
            int e = a - c;
            int f = d + e;

            int da = d < 0 ? -d : d;
            int ea = e < 0 ? -e : e;
            int fa = f < 0 ? -f : f;

            if (da <= ea && da <= fa)
            {
                return a;
            }

            if (ea <= fa)
            {
                return b;
            }

            return c;
        }
    }
}

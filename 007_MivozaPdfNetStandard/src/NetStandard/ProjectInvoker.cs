/*
 * Splits a PDF byte stream into tokens: ReadToken skips whitespace and comments, looks at one
 * byte, and hands off to ReadName, ReadLiteralString, ReadHexString or ReadNumber. Each reader
 * fills a caller-supplied buffer and returns the count of bytes written, while the kind of token
 * comes back as a DatabaseTree value. Bare words are read as names and then classified by
 * GetKeyword. All readers share one stream position and step back one byte with Seek(-1, Current)
 * when they read a byte that belongs to the next token, so the stream must support seeking. Names
 * and numbers longer than the buffer are cut short with the rest left in the stream, while
 * over-long strings have their remainder read and discarded.
 */
using System.IO;
using System.Linq;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Internal PDF syntax tokenizer implementation.
    /// </summary>
    internal class ProjectInvoker
    {
        /// <summary>
        /// The one stream every reader shares; its current position is the tokenizer's only state,
        /// and each method leaves it just past what it consumed, so calls must follow the order of
        /// the data.
        /// </summary>
        private PdfStream stream;

        /// <summary>
        /// Initializes a new instance of <see cref="ProjectInvoker"/> class.
        /// </summary>
        /// <param name="stream">The PDF document stream.</param>
        internal ProjectInvoker(PdfStream stream)
        {
            // Nothing is read here; the first byte is consumed by the first ReadToken or Skip
            // call.
            this.stream = stream;
        }

        /// <summary>
        /// Determines whether the specified character is HEX character.
        /// </summary>
        /// <param name="c">The character code.</param>
        /// <returns>true if the character is valid HEX character; otherwise, false</returns>
        internal static bool IsHexDigit(int c)
        {
            // Accepts the ASCII codes for 0-9 (48-57), A-F (65-70) and a-f (97-102); each inner
            // test runs only after the outer range failed, so a match in any one range falls
            // through to true.
            if (c < 48 || c > 57)
            {
                if (c < 65 || c > 70)
                {
                    if (c < 97 || c > 102)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets integer value from input character which is a valid HEX character.
        /// </summary>
        /// <param name="c">The character</param>
        /// <returns>integer value</returns>
        internal static int GetHexValue(int c)
        {
            // Maps a hex digit code to its value, e.g. 'c' (99) gives 99 - 97 + 10 = 12 and '7'
            // (55) gives 7; any other code yields 0, the same as '0', so ReadHexString only calls
            // it for hex digit bytes.
            if (c >= 48)
            {
                if (c <= 57)
                {
                    return (c - 48);
                }
            }

            if (c >= 65 && c <= 70)
            {
                return (c - 65 + 10);
            }

            if (c >= 97 && c <= 102)
            {
                return (c - 97 + 10);
            }

            return 0;
        }

        /// <summary>
        /// Gets PDF reserved token from the buffer.
        /// </summary>
        /// <param name="buffer">The buffer with token content.</param>
        /// <param name="length">The buffer content length.</param>
        /// <returns>PDF reserved token</returns>
        internal static DatabaseTree GetKeyword(byte[] buffer, int length)
        {
            // A length of 0 falls through to currentReason, as does any word that matches none of
            // the checks below.
            if (length > 0)
            {
                // The first byte narrows the candidates, then the length picks one fixed byte
                // sequence that must match in full, so a longer or shorter word with the same
                // start is not a keyword; only the first length bytes are examined, so bytes left
                // in the buffer past them don't matter.
                switch (buffer[0])
                {
                    case 82: // R
                        if (length == 1)
                        {
                            if (buffer[0] == 82)
                            {
                                return DatabaseTree.colorLength;
                            }
                        }
                        break;
                    case 116: // t
                        // Two keywords begin with this byte and are told apart by length alone, 4
                        // or 7; the cases for 101 and 115 work the same way with lengths 6 and 9.
                        if (length == 4)
                        {
                            if (buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 117 && buffer[3] == 101)
                            {
                                return DatabaseTree.filterDisposed;
                            }
                        }
                        else if (length == 7)
                        {
                            if (buffer[0] == 116 && buffer[1] == 114 && buffer[2] == 97 && buffer[3] == 105 && buffer[4] == 108 && buffer[5] == 101 && buffer[6] == 114)
                            {
                                return DatabaseTree.windowEnabled;
                            }
                        }
                        break;
                    case 102: // f
                        if (length == 5)
                        {
                            if (buffer[0] == 102 && buffer[1] == 97 && buffer[2] == 108 && buffer[3] == 115 && buffer[4] == 101)
                            {
                                return DatabaseTree.childData;
                            }
                        }
                        break;
                    case 110: // n
                        if (length == 4)
                        {
                            if (buffer[0] == 110 && buffer[1] == 117 && buffer[2] == 108 && buffer[3] == 108)
                            {
                                return DatabaseTree.childAddress;
                            }
                        }
                        break;
                    case 111: // o
                        if (length == 3)
                        {
                            if (buffer[0] == 111 && buffer[1] == 98 && buffer[2] == 106)
                            {
                                return DatabaseTree.propStoreInitialized;
                            }
                        }
                        break;
                    case 101: // e
                        if (length == 6)
                        {
                            if (buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 111 && buffer[4] == 98 && buffer[5] == 106)
                            {
                                return DatabaseTree.dataAvailable;
                            }
                        }
                        else if (length == 9)
                        {
                            if (buffer[0] == 101 && buffer[1] == 110 && buffer[2] == 100 && buffer[3] == 115 && buffer[4] == 116 && buffer[5] == 114 && buffer[6] == 101 && buffer[7] == 97 && buffer[8] == 109)
                            {
                                return DatabaseTree.nextValues;
                            }
                        }

                        break;
                    case 115: // s
                        if (length == 6)
                        {
                            if (buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 114 && buffer[3] == 101 && buffer[4] == 97 && buffer[5] == 109)
                            {
                                return DatabaseTree.managerLength;
                            }
                        }
                        else if (length == 9)
                        {
                            if (buffer[0] == 115 && buffer[1] == 116 && buffer[2] == 97 && buffer[3] == 114 && buffer[4] == 116 && buffer[5] == 120 && buffer[6] == 114 && buffer[7] == 101 && buffer[8] == 102)
                            {
                                return DatabaseTree.nextVersion;
                            }
                        }
                        break;
                    case 120: // x
                        if (length == 4)
                        {
                            if (buffer[0] == 120 && buffer[1] == 114 && buffer[2] == 101 && buffer[3] == 102)
                            {
                                return DatabaseTree.containerCollection;
                            }
                        }
                        break;
                }
            }
            // Every unmatched word, whatever its length, is reported with this one value.
            return DatabaseTree.currentReason;
        }

        internal void SkipWhitespace()
        {
            int a;

            do
            {
                // The loop always consumes one byte past the whitespace run, which the step back
                // below undoes.
                a = stream.ReadByte();
            } while (StubType.IsWhiteSpace(a));

            // step back over the first non-whitespace byte that was read
            if (a != -1)
            {
                stream.Seek(-1, SeekOrigin.Current);
            }
        }

        internal void SkipComment()
        {
            int a;

            do
            {
                // Reads through the end of the line: '\n' ends it with the newline consumed, and
                // '\r' or end of stream ends it too; after "\r\n" the '\n' is left and is skipped
                // as whitespace on the next ReadToken pass.
                a = stream.ReadByte();

                if (a == '\n')
                {
                    break;
                }
            } while (a != '\r' && a != -1);
        }

        /// <summary>
        /// Reads an optional sign or a leading point followed by digits; integers keep tokenType
        /// propStoreID and any number containing '.' gets keywordsList. For "-12.5]" it stores
        /// "-12.5", returns 5 and leaves ']' in the stream.
        /// </summary>
        internal int ReadNumber(byte[] buffer, out DatabaseTree tokenType)
        {
            int a = 0; // bytes written to buffer
            tokenType = DatabaseTree.propStoreID; // No number
            // b means fraction digits are to be read next; c means integer digits may follow the
            // first byte.
            bool b = false;
            bool c = false;
            int d = this.stream.ReadByte();

            if (d != -1)
            {
                switch (d)
                {
                    case '.':
                        // buffer[0] is written before any length check, so the buffer must hold at
                        // least one byte.
                        buffer[a++] = (byte)d;
                        tokenType = DatabaseTree.keywordsList;
                        b = true;
                        break;
                    case '+':
                    case '-':
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        buffer[a++] = (byte)d;
                        c = true;
                        break;
                    default:
                        // A byte that can't start a number is put back, so the result is 0 with
                        // tokenType left as propStoreID.
                        long ff = this.stream.Seek(-1, SeekOrigin.Current);
                        break;
                }
            }

            if (c)
            {
                // Can have an initial sign and a certain number of digits
                bool ch = false;

                // Reads integer digits; a '.' switches into the fraction loop below, and any other
                // byte is put back and ends the number, so a sign after the first byte is not
                // taken: "1-2" gives just "1".
                while (a < buffer.Length)
                {
                    d = this.stream.ReadByte();

                    if (d != -1)
                    {
                        if (d == '.')
                        {
                            buffer[a++] = (byte)d;
                            tokenType = DatabaseTree.keywordsList;
                            b = true;
                            ch = true;
                        }
                        else if (d >= '0' && d <= '9')
                        {
                            buffer[a++] = (byte)d;
                        }
                        else
                        {
                            long ii = this.stream.Seek(-1, SeekOrigin.Current);
                            ch = true;
                        }
                    }
                    else
                    {
                        ch = true;
                    }

                    // ch is the normal exit; a full buffer also exits, leaving any further digits
                    // in the stream.
                    if (ch)
                    {
                        break;
                    }
                }
            }

            if (b)
            {
                bool jj = false;

                // Only digits are accepted after the point, so a second '.' ends the number:
                // "1.2.3" yields "1.2" and leaves ".3" for the next token.
                while (a < buffer.Length)
                {
                    d = this.stream.ReadByte();

                    if (d != -1)
                    {
                        if (d >= '0' && d <= '9')
                        {
                            buffer[a++] = (byte)d;
                        }
                        else
                        {
                            long ii = this.stream.Seek(-1, SeekOrigin.Current);
                            jj = true;
                        }
                    }
                    else
                    {
                        jj = true;
                    }

                    if (jj)
                    {
                        break;
                    }
                }
            }

            return a;
        }

        /// <summary>
        /// Copies name bytes until whitespace, a delimiter, end of stream or a full buffer,
        /// decoding each "#xx" escape into one byte; the leading '/' is consumed by the caller and
        /// is not stored. Returns the number of bytes written.
        /// </summary>
        internal int ReadName(byte[] buffer)
        {
            // index to the first available byte in the buffer
            int a = 0;

            // whitespace and delimiter characters end the name
            bool b = false;
            while (a < buffer.Length)
            {
                int c = this.stream.ReadByte();
                switch (c)
                {
                    case -1:
                        b = true;
                        break;
                    case 0:
                    case '\t':
                    case '\n':
                    case '\f':
                    case '\r':
                    case ' ':
                    case (int)'/':
                    case '(':
                    case ')':
                    case '<':
                    case '>':
                    case (int)'[':
                    case ']':
                    case '{':
                    case '}':
                    case '%':
                        // the terminating character is left in the stream
                        long jj = this.stream.Seek(-1, SeekOrigin.Current);
                        b = true;
                        break;
                    case '#':
                        // Parse out an HEX-string byte
                        int d = 0;
                        // The first digit after '#' becomes the high nibble, e.g. "#41" gives d =
                        // 4 << 4 = 64, and the second digit adds 1, writing byte 65.
                        c = this.stream.ReadByte();
                        switch (c)
                        {
                            case -1:
                                b = true;
                                break;
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                d = (c - (int)'0') << 4;
                                break;
                            case 'a':
                            case 'b':
                            case 'c':
                            case 'd':
                            case 'e':
                            case 'f':
                                d = (c - (int)'a' + 10) << 4;
                                break;
                            case 'A':
                            case 'B':
                            case 'C':
                            case 'D':
                            case 'E':
                            case 'F':
                                d = (c - (int)'A' + 10) << 4;
                                break;
                            default:
                                // A '#' not followed by a hex digit ends the name: the '#' itself
                                // is dropped and the byte after it is left for the next token.
                                long kk = this.stream.Seek(-1, SeekOrigin.Current);
                                b = true;
                                break;
                        }

                        if (b)
                        {
                            break;
                        }

                        c = this.stream.ReadByte();
                        switch (c)
                        {
                            case -1:
                                // End of stream after one hex digit stores the high nibble alone,
                                // so "#4" gives byte 64.
                                buffer[a++] = (byte)d;
                                b = true;
                                break;
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                c -= (int)'0';
                                break;
                            case 'a':
                            case 'b':
                            case 'c':
                            case 'd':
                            case 'e':
                            case 'f':
                                // Subtracting 'a' - 10 is the same as c - 'a' + 10, so 'f' becomes
                                // 15.
                                c -= (int)'a' - 10;
                                break;
                            case 'A':
                            case 'B':
                            case 'C':
                            case 'D':
                            case 'E':
                            case 'F':
                                c -= (int)'A' - 10;
                                break;
                            default:
                                // A non-hex second digit drops the whole escape and puts the byte
                                // back, ending the name.
                                this.stream.Seek(-1, SeekOrigin.Current);
                                b = true;
                                break;
                        }

                        if (b)
                        {
                            break;
                        }

                        buffer[a++] = (byte)(d + c);
                        break;
                    default:
                        buffer[a++] = (byte)c;
                        break;
                }
                // b is set on every ending path inside the switch, so this one test leaves the
                // outer loop after the switch's own break.
                if (b)
                {
                    break;
                }
            }

            return a;
        }

        /// <summary>
        /// Reads the body of a literal string whose opening '(' the caller already consumed,
        /// keeping nested parentheses and decoding backslash escapes; the closing ')' is consumed
        /// but not stored. Returns the number of bytes stored.
        /// </summary>
        internal int ReadLiteralString(byte[] buffer)
        {
            int a = 0;
            int b = -1; // strings end pointer
            int c = 1; // parentheses indentation level
            int d = 0; // octal character value
            int e = 0; // value being read

            while (a < buffer.Length)
            {
                e = this.stream.ReadByte();

                switch (e)
                {
                    case -1:
                        // End of stream before the closing ')' ends the string with what was read;
                        // a is set to buffer.Length only to leave the loop, while b keeps the real
                        // length.
                        b = a;
                        a = buffer.Length;
                        break;
                    case '(':
                        c++;
                        buffer[a++] = (byte)e;
                        break;
                    case ')':
                        c--;

                        // For "a(b)c)" the inner '(' raises depth to 2 and its ')' drops it to 1,
                        // both stored, and only the last ')' reaches 0, giving the five bytes
                        // a(b)c with b = 5.
                        if (c == 0)
                        {
                            b = a;
                            a = buffer.Length;
                        }
                        else
                        {
                            buffer[a++] = (byte)e;
                        }
                        break;
                    case '\\':
                        // escapes
                        e = this.stream.ReadByte();
                        switch (e)
                        {
                            case -1:
                                b = a;
                                a = buffer.Length;
                                break;
                            case '\r':
                                // line split
                                e = this.stream.ReadByte();

                                // A backslash before "\r\n" or a lone '\r' joins lines and stores
                                // nothing; a byte after '\r' that isn't '\n' is put back.
                                if (e != '\n' && e != -1)
                                {
                                    long kk = this.stream.Seek(-1, SeekOrigin.Current);
                                }
                                break;
                            case '\n':
                                // line split
                                break;
                            case 'n':
                                buffer[a++] = (byte)'\n';
                                break;
                            case 'r':
                                buffer[a++] = (byte)'\r';
                                break;
                            case 't':
                                buffer[a++] = (byte)'\t';
                                break;
                            case 'b':
                                buffer[a++] = (byte)'\b';
                                break;
                            case 'f':
                                buffer[a++] = (byte)'\f';
                                break;
                            case '(':
                                buffer[a++] = (byte)'(';
                                break;
                            case ')':
                                buffer[a++] = (byte)')';
                                break;
                            case '\\':
                                buffer[a++] = (byte)'\\';
                                break;
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                // octal character
                                d = e - '0';

                                e = this.stream.ReadByte();

                                if (e >= '0' && e <= '9')
                                {
                                    d = (d << 3) + e - '0';
                                    e = this.stream.ReadByte();

                                    if (e >= '0' && e <= '9')
                                    {
                                        d = (d << 3) + e - '0';
                                    }
                                    else if (e != -1)
                                    {
                                        long hh = this.stream.Seek(-1, SeekOrigin.Current);
                                    }
                                }
                                else if (e != -1)
                                {
                                    long ii = this.stream.Seek(-1, SeekOrigin.Current);
                                }

                                buffer[a++] = (byte)d;
                                break;
                            default:
                                // A backslash before any other byte is dropped and the byte is
                                // kept as is.
                                buffer[a++] = (byte)e;
                                break;
                        }
                        break;
                    default:
                        buffer[a++] = (byte)e;
                        break;
                }
            }

            // the string is longer than the buffer: skip the rest of it
            while (b < 0 && c > 0 && (e = this.stream.ReadByte()) != -1)
            {
                // An escaped byte is skipped together with its backslash, so escaped parentheses
                // don't change the depth; the loop stops when depth reaches 0 or the stream ends.
                if (e == '\\')
                {
                    this.stream.ReadByte();
                }
                else if (e == '(')
                {
                    c++;
                }
                else if (e == ')')
                {
                    c--;
                }
            }

            // b stays -1 only when the buffer filled first, and then a equals buffer.Length, so
            // the result is the count of stored bytes in both cases.
            return b < 0 ? a : b;
        }

        /// <summary>
        /// Reads hex digits after the opening '&lt;' until '&gt;' and packs each pair into one
        /// byte; whitespace and any other non-hex byte are passed over. For "48 65&gt;" it stores
        /// 0x48 and 0x65 and returns 2.
        /// </summary>
        internal int ReadHexString(byte[] buffer)
        {
            // index to the first available byte in the buffer
            int a = 0;
            int b = -1;
            bool c = false;
            int d = 0;

            while (a < buffer.Length)
            {
                int e = this.stream.ReadByte();

                switch (e)
                {
                    case -1:
                        b = a;
                        a = buffer.Length;
                        break;
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case 'a':
                    case 'b':
                    case 'c':
                    case 'd':
                    case 'e':
                    case 'f':
                    case 'A':
                    case 'B':
                    case 'C':
                    case 'D':
                    case 'E':
                    case 'F':
                        // c records whether a high nibble is waiting in d; the second digit of a
                        // pair writes d*16 plus its own value, so "4A" gives 4*16+10 = 74.
                        if (c)
                        {
                            buffer[a] = (byte)(d * 16 + GetHexValue(e));
                            a++;
                        }
                        else
                        {
                            d = GetHexValue(e);
                        }

                        c = !c;
                        break;
                    case '\n':
                    case '\r':
                    case '\t':
                    case 0:
                    case '\f':
                    case ' ':
                        break;
                    case '>':
                        b = a;
                        a = buffer.Length;
                        break;
                    default:
                        break;
                }
            }

            // the string is longer than the buffer: skip the rest of it
            int last = 0;
            // last starts at 0 so the loop runs when the buffer filled before '>'; it stops at '>'
            // or end of stream, leaving the stream just past the string.
            while (b < 0 && last != -1 && last != '>')
            {
                last = this.stream.ReadByte();
            }

            return b < 0 ? a : b;
        }

        /// <summary>
        /// Returns the next token: whitespace and comments are skipped, strings, names, numbers and
        /// bare words return their byte count in buffer, and structural delimiters return 0 with
        /// only tokenType set. A stray ')' or a single '&gt;' returns -1 with urlHandle, and end of
        /// stream returns 0 with keywords.
        /// </summary>
        internal int ReadToken(byte[] buffer, out DatabaseTree tokenType)
        {
            // number of bytes written to the buffer
            int a = 0;
            // read character
            int b;
            bool c = true;

            while (c)
            {
                b = this.stream.ReadByte();

                switch (b)
                {
                    case 0:
                    case ' ':
                    case '\t':
                    case '\f':
                    case '\r':
                    case '\n':
                        // The whitespace byte already read is not put back; SkipWhitespace
                        // consumes the rest of the run and the loop reads again.
                        SkipWhitespace();
                        break;
                    case '%':
                        SkipComment();
                        break;
                    case '/':
                        // The '/' has just been consumed, so the name bytes stored exclude it.
                        a = ReadName(buffer);
                        tokenType = DatabaseTree.valuesLength;
                        return a;
                    case '(':
                        a = ReadLiteralString(buffer);
                        tokenType = DatabaseTree.versionSet;
                        return a;
                    case ')':
                        tokenType = DatabaseTree.urlHandle;
                        c = false;
                        break;
                    case '<':
                        // One byte of lookahead: "<<" is a token of its own, otherwise that byte
                        // is put back so the hex string reader starts with it.
                        b = this.stream.ReadByte();

                        if (b == '<')
                        {
                            tokenType = DatabaseTree.captionPosition;
                        }
                        else
                        {
                            long jj = this.stream.Seek(-1, SeekOrigin.Current);
                            a = ReadHexString(buffer);
                            tokenType = DatabaseTree.versionSet;
                        }
                        return a;
                    case '>':
                        b = this.stream.ReadByte();
                        // A '>' not followed by a second '>' leaves the loop and ends at the -1
                        // result below.
                        if (b == '>')
                        {
                            tokenType = DatabaseTree.sessionSet;
                            return a;
                        }
                        else
                        {
                            tokenType = DatabaseTree.urlHandle;
                            c = false;
                        }
                        break;
                    case '[':
                        tokenType = DatabaseTree.addressCache;
                        return a;
                    case ']':
                        tokenType = DatabaseTree.childVersion;
                        return a;
                    case '{':
                        tokenType = DatabaseTree.messageHandle;
                        return a;
                    case '}':
                        tokenType = DatabaseTree.windowCount;
                        return a;
                    case '-':
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case '+':
                    case '.':
                        {
                            // The first byte is put back so ReadNumber sees the sign, digit or
                            // point itself.
                            long ii = this.stream.Seek(-1, SeekOrigin.Current);
                            a = ReadNumber(buffer, out tokenType);
                            return a;
                        }
                    case -1:
                        tokenType = DatabaseTree.keywords;
                        return a;
                    default:
                        // Any other byte starts a bare word; it is put back so ReadName stores it,
                        // then GetKeyword classifies the bytes, giving currentReason for words it
                        // does not know.
                        this.stream.Seek(-1, SeekOrigin.Current);
                        a = ReadName(buffer);

                        tokenType = GetKeyword(buffer, a);
                        return a;
                }
            }

            // Reached only from the ')' and lone '>' cases, the only ones that clear c.
            tokenType = DatabaseTree.urlHandle;
            return -1;
        }
    }
}

/*
 * Small helpers for bit shifting, byte and char conversion, plus a whitespace tokenizer. Tokenizer
 * walks a char array with one position counter. NextToken skips leading delimiters and collects
 * characters up to the next delimiter. HasMoreTokens tries NextToken and then restores the
 * position, using the thrown ArgumentOutOfRangeException as its end signal.
 */
using System;
using Mivoza.Pdf.Core;
using System.Collections;
using System.Text;

namespace Mivoza.Pdf.NetStandard
{
    internal class SupportClass
    {
        internal static int
            URShift(int number, int bits)
        {
            if (number >= 0)
            {
                return number >> bits;
            }
            else
            {
                // Adds 2 to the power (32 - bits) to cancel the sign bits brought in by the
                // arithmetic shift; ~bits masked to five bits is 31 - bits. For -8 and 1: -8 >> 1
                // is -4, 2 << 30 wraps to int.MinValue, and the sum wraps to 2147483644. That
                // equals shifting 0xFFFFFFF8 right by one as unsigned, and the result relies on
                // unchecked arithmetic.
                return (number >> bits) + (2 << ~bits);
            }
        }

        internal static long URShift(long number, int bits)
        {
            if (number >= 0)
            {
                return number >> bits;
            }
            else
            {
                // Same correction for 64 bits: the shift count masks to 63 - bits, so 2 to the
                // power (64 - bits) is added.
                return (number >> bits) + (2L << ~bits);
            }
        }

        internal static byte[] ToByteArray(sbyte[] sbyteArray)
        {
            // A null array gives null back. Each sbyte is reinterpreted as a byte, so -1 becomes
            // 255.
            byte[] byteArray = null;
            if (sbyteArray != null)
            {
                byteArray = new byte[sbyteArray.Length];
                for (int i = 0; i < sbyteArray.Length; i++)
                {
                    byteArray[i] = (byte)sbyteArray[i];
                }
            }
            return byteArray;
        }

        internal static byte[] ToByteArray(string sourceString)
        {
            return UTF8Encoding.UTF8.GetBytes(sourceString);
        }

        internal static char[] ToCharArray(byte[] byteArray)
        {
            return UTF8Encoding.UTF8.GetChars(byteArray);
        }

        internal class Tokenizer : IEnumerator
        {
            private long currentPosition;
            private readonly char[] chars;
            private string delimiters = " \t\n\r\f";
            private readonly bool includeDelimiters;

            internal Tokenizer(string source)
            {
                // includeDelimiters is always false here, so delimiters are skipped and never
                // returned as tokens.
                this.chars = source.ToCharArray();
                this.includeDelimiters = false;
            }

            /// <summary>
            /// MoveNext only checks for another token and does not advance. The position moves when
            /// Current is read, so each read of Current consumes a token.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                return HasMoreElements();
            }

            void IEnumerator.Reset()
            {
                Reset();
            }

            object IEnumerator.Current
            {
                get { return CurrentElement as object; }
            }

            internal object CurrentElement
            {
                get
                {
                    return NextToken();
                }
            }

            internal bool HasMoreElements()
            {
                return HasMoreTokens();
            }

            internal void Reset()
            {
            }

            internal string NextToken()
            {
                return NextToken(this.delimiters);
            }

            internal string NextToken(string newDelimiters)
            {
                // The given delimiters replace the stored set, so later calls to NextToken()
                // without arguments keep using them.
                this.delimiters = newDelimiters;
                if ((int)currentPosition == this.chars.Length)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (Array.IndexOf(newDelimiters.ToCharArray(), this.chars[(int)currentPosition]) != -1 &&
                    this.includeDelimiters)
                {
                    string token = this.chars[checked((int)(this.currentPosition++))].ToString();
                    return token != null ? token : "";
                }
                return this.NextToken(newDelimiters.ToCharArray());
            }

            internal bool HasMoreTokens()
            {
                long savedPosition = this.currentPosition;
                try
                {
                    NextToken();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
                finally
                {
                    this.currentPosition = savedPosition;
                }
                return true;
            }

            private string NextToken(char[] delimiterChars)
            {
                string token = "";
                long savedPosition = this.currentPosition;
                while (Array.IndexOf(delimiterChars, this.chars[(int)this.currentPosition]) != -1)
                {
                    // Reaching the end while skipping delimiters means only delimiters were left,
                    // so the position is restored and the exception reports that no token remains.
                    // For "a " after reading "a", the space is skipped to the end and
                    // HasMoreTokens returns false.
                    if (checked(this.currentPosition += 1L) == (long)this.chars.Length)
                    {
                        this.currentPosition = savedPosition;
                        throw new ArgumentOutOfRangeException();
                    }
                }
                while (Array.IndexOf(delimiterChars, this.chars[(int)this.currentPosition]) == -1)
                {
                    token += this.chars[checked((int)(this.currentPosition++))].ToString();
                    // Stops at the end of input so the last token needs no trailing delimiter. "a
                    // b" yields "a" and then "b", and the next call throws.
                    if (this.currentPosition == (long)this.chars.Length)
                    {
                        break;
                    }
                }
                return token;
            }
        }
    }

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
} // Mivoza.Pdf.NetStandard

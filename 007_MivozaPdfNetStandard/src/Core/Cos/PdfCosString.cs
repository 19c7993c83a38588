/*
 * Represents a PDF string that holds either text in Value or raw bytes in BinaryValue. Setting
 * Value clears the bytes, while the byte constructor leaves the text null. On save, the bytes are
 * used when present; otherwise the text is encoded. The result is encrypted for the given object
 * number and written as a parenthesised literal with escapes.
 */
using System.Linq;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfCosString : PdfCosObject
    {
        private string value;
        private byte[] binaryValue;

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosString class.
        /// </summary>
        public PdfCosString()
        {
            this.versionSet = PdfCosObjectType.String;
        }

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosString class.
        /// </summary>
        /// <param name="value">The value.</param>
        public PdfCosString(string value)
            : this()
        {
            this.value = value;
        }

        internal PdfCosString(byte[] value)
            : this()
        {
            this.binaryValue = value;
        }

        /// <summary>
        /// Gets or sets the value of this PdfCosString object.
        /// </summary>
        public string Value
        {
            get { return this.value; }

            set
            {
                this.value = value;
                this.binaryValue = null;
            }
        }

        /// <summary>
        /// Gets or sets the value of this PdfCosString object in a binary form. Method is not a part of the API, can be changed at any time.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public byte[] BinaryValue
        {
            get { return this.binaryValue; }
            internal set { this.binaryValue = value; }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosString object.
        /// </summary>
        /// <returns>The string representation of this PdfCosString object.</returns>
        public override string ToString()
        {
            return this.value;
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            // The bytes take precedence over the encoded text when both exist.
            byte[] capacity = ProjectTable.EncodeTextString(this.value);
            if (this.binaryValue != null) capacity = this.binaryValue;

            // Encryption uses the object number passed in and generation 0. When there are no
            // bytes, encryption is skipped and the literal is written empty, as ().
            if (capacity != null)
            {
                capacity = saveContext.SecurityHandler.EncryptObjectData(capacity, (int)objectNumber, 0);
            }

            this.WriteLiteralString(saveContext.OutputStream, capacity);
        }

        /// <summary>
        /// Writes the bytes between an opening parenthesis (40) and a closing one (41). Line feed,
        /// carriage return, tab, backspace and form feed become the escapes \n, \r, \t, \b and \f.
        /// Backslash and both parentheses get a leading backslash, so a data byte cannot end the
        /// literal early. Every other byte, including values above 127, is written unchanged.
        /// Example: bytes a ( b become (a\(b).
        /// </summary>
        internal void WriteLiteralString(System.IO.Stream stream, byte[] data)
        {
            stream.WriteByte(40);

            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == 10)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(110);
                    }
                    else if (data[i] == 13)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(114);
                    }
                    else if (data[i] == 9)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(116);
                    }
                    else if (data[i] == 8)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(98);
                    }
                    else if (data[i] == 12)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(102);
                    }
                    else if (data[i] == 92)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(92);
                    }
                    else if (data[i] == 40)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(40);
                    }
                    else if (data[i] == 41)
                    {
                        stream.WriteByte(92);
                        stream.WriteByte(41);
                    }
                    else
                    {
                        stream.WriteByte(data[i]);
                    }
                }
            }

            stream.WriteByte(41);
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosString typedObjectToMatch = objectToMatch as PdfCosString;

            if (typedObjectToMatch == null) return false;

            // Matches when the texts are equal and the byte arrays are either both null or equal
            // element by element.
            return (typedObjectToMatch.Value == this.Value)
                && (typedObjectToMatch.BinaryValue == null
                    ? this.binaryValue == null
                    : this.binaryValue != null && typedObjectToMatch.BinaryValue.SequenceEqual(this.binaryValue));
        }

        internal override PdfCosObject Clone()
        {
            // The byte array is copied, so changing the contents of one array does not show in the
            // other.
            return new PdfCosString(this.value) { binaryValue = this.binaryValue == null ? null : (byte[])this.binaryValue.Clone() };
        }
    }
}

using System;
using System.Text;
using Mivoza.Pdf.NetStandard; 

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// PdfCosBinaryString represents PDF COS binary string object.
    /// </summary>
    public class PdfCosBinaryString : PdfCosObject
    {
        /// <summary>
        /// Contains binary string value.
        /// </summary>
        private byte[] propValue;

        /// <summary>
        /// Initializes a new instance of the PdfCosBinaryString class.
        /// </summary>
        public PdfCosBinaryString()
        {
            this.versionSet = PdfCosObjectType.String;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosBinaryString class.
        /// </summary>
        /// <param name="value">Initial string value.</param>
        public PdfCosBinaryString(byte[] value)
            : this()
        {
            // The byte array is kept by reference, not copied; later changes to it change this
            // string.
            this.propValue = value;
        }

        /// <summary>
        /// Gets or sets binary string value.
        /// </summary>
        public byte[] Value
        {
            get
            {
                return this.propValue;
            }

            set
            {
                this.propValue = value;
            }
        }

        /// <summary>
        /// Returns string representation of a string.
        /// </summary>
        /// <returns>Returns string representation of a string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (this.propValue != null)
            {
                for(int i = 0; i < this.propValue.Length; i++)
                {
                    // Each byte becomes two uppercase hex digits, e.g. {0x0A, 0xFF} gives
                    // "<0AFF>"; a null value gives "<>".
                    sb.AppendFormat("{0:X02}", this.propValue[i]);
                }
            }

            return "<" + sb.ToString() + ">";
        }

        /// <summary>
        /// Writes PDF items to file. Method implementation for PdfCosBinaryString.
        /// </summary>       
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            string alpha = "0123456789ABCDEF";
            int tmp = 0;
            // The bytes are passed through the security handler with the enclosing object number
            // and generation 0, so the written hex can differ from ToString.
            byte[] buf = saveContext.SecurityHandler.EncryptObjectData(this.propValue, (int)objectNumber, 0);
            // 0x3C and 0x3E are the '<' and '>' delimiters of a PDF hex string.
            saveContext.OutputStream.WriteByte(0x3C);
            if (buf != null)
            {
                for (int i = 0; i < buf.Length; i++)
                {
                    // High nibble first, e.g. 0xA5 is written as 'A' then '5'.
                    tmp = (buf[i] >> 4) & 0x0F;
                    saveContext.OutputStream.WriteByte((byte)alpha[tmp]);
                    tmp = buf[i] & 0x0F;
                    saveContext.OutputStream.WriteByte((byte)alpha[tmp]);
                }
            }
            saveContext.OutputStream.WriteByte(0x3E);
        }

        /// <summary>
        /// Compares this PdfCosObject with the specified PdfCosObject for logical equality.
        /// </summary>
        /// <param name="objectToMatch">The PdfCosObject to match against this instance for logical equality.</param>
        /// <returns>True if both objects are logically equal.</returns>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            // A binary string never matches anything, not even itself.
            return false;
        }

        /// <summary>
        /// Recursively traverses the cos object tree and converts raw cos object instance to an editable one.
        /// </summary>
        internal override PdfCosObject Clone()
        {
            // The clone shares the same byte array as this instance.
            return new PdfCosBinaryString(this.propValue);
        }
    }
}

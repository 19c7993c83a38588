/*
 * Holds text that Save writes to the output exactly as stored, with no escaping or encryption,
 * unlike the string and name objects in this folder. ToString returns the stored text, Save writes
 * that same text, and two raw strings match logically when their texts are equal.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    internal class PdfCosRawString : PdfCosObject
    {
        private string value;

        /// <summary>
        /// Leaves the text null until Value is set.
        /// </summary>
        internal PdfCosRawString()
        {
        }

        internal PdfCosRawString(string value)
        {
            this.Value = value;
        }

        internal string Value
        {
            get { return this.value; }
            set
            {
                // Rejects null and empty text, so a raw string whose text was given through this
                // property writes at least one character.
                if (value == null || value.Length == 0)
                {
                    throw new System.ArgumentNullException("Value property cannot be null or empty.");
                }

                this.value = value;
            }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosRawString object.
        /// </summary>
        /// <returns>The string representation of this PdfCosRawString object.</returns>
        public override string ToString()
        {
            return this.value;
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteString(saveContext.OutputStream, this.ToString());
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosRawString typedObjectToMatch = objectToMatch as PdfCosRawString;

            if (typedObjectToMatch == null) return false;

            return (typedObjectToMatch.Value == this.Value);
        }
    }
}

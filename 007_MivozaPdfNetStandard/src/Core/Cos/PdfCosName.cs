using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfCosName : PdfCosObject
    {
        private string value;

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosName class.
        /// </summary>
        public PdfCosName()
        {
            this.versionSet = PdfCosObjectType.Name;
        }

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosName class.
        /// </summary>
        /// <param name="value">The value.</param>
        public PdfCosName(string value)
            : this()
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the value of this PdfCosName object.
        /// </summary>
        public string Value
        {
            get { return this.value; }
            set
            {
                if (value == null || value.Length == 0)
                {
                    throw new System.ArgumentNullException("Value cannot be null or empty.");
                }

                if (!value.StartsWith("/"))
                {
                    throw new System.ArgumentException("PDF names must start with /.");
                }

                this.value = value;
            }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosName object.
        /// </summary>
        /// <returns>The string representation of this PdfCosName object.</returns>
        public override string ToString()
        {
            return this.value;
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteString(saveContext.OutputStream, StubType.EscapeName(this.value, true));
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosName typedObjectToMatch = objectToMatch as PdfCosName;

            if (typedObjectToMatch == null) return false;

            return (typedObjectToMatch.Value == this.Value);
        }

        internal override PdfCosObject Clone()
        {
            return new PdfCosName(this.value);
        }

        public override bool Equals(object obj)
        {
            PdfCosName typedObj = obj as PdfCosName;

            if (typedObj != null)
            {
                return this.value.CompareTo(typedObj.Value) == 0;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.value.GetHashCode();
        }
    }
}

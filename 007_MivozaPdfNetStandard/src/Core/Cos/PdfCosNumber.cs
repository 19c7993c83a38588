using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfCosNumber : PdfCosObject
    {
        private double value;

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosNumber class.
        /// </summary>
        public PdfCosNumber()
        {
            this.versionSet = PdfCosObjectType.Number;
        }

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosNumber class.
        /// </summary>
        /// <param name="value">The value.</param>
        public PdfCosNumber(double value)
            : this()
        {
            this.value = value;
        }

        /// <summary>
        /// Gets or sets the value of this PdfCosNumber object.
        /// </summary>
        public double Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosNumber object.
        /// </summary>
        /// <returns>The string representation of this PdfCosNumber object.</returns>
        public override string ToString()
        {
            return this.value.ToString("0.#########", System.Globalization.CultureInfo.InvariantCulture);
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteReals(saveContext.OutputStream, new double[] { this.value });
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosNumber typedObjectToMatch = objectToMatch as PdfCosNumber;

            if (typedObjectToMatch == null) return false;

            return (typedObjectToMatch.Value == this.Value);
        }

        internal override PdfCosObject Clone()
        {
            return new PdfCosNumber(this.value);
        }

        public override bool Equals(object obj)
        {
            PdfCosNumber typedObj = obj as PdfCosNumber;

            if (typedObj != null)
            {
                return this.value == typedObj.Value;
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

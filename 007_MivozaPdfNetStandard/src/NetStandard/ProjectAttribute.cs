using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ProjectAttribute : PdfCosObject
    {
        private long objectNumber;
        private int generationNumber;

        /// <summary>
        /// Initializes a new instance of the indirect reference class with default values.
        /// </summary>
        public ProjectAttribute()
        {
            this.versionSet = PdfCosObjectType.IndirectReference;
        }

        /// <summary>
        /// Initializes a new instance of the indirect reference class.
        /// </summary>
        /// <param name="objectNumber">The object number.</param>
        /// <param name="generationNumber">The generation number.</param>
        public ProjectAttribute(int objectNumber, int generationNumber)
            : this()
        {
            this.objectNumber = objectNumber;
            this.generationNumber = generationNumber;
        }

        /// <summary>
        /// Gets or sets the object number.
        /// </summary>
        public long ObjectNumber
        {
            get { return this.objectNumber; }
            set { this.objectNumber = value; }
        }

        /// <summary>
        /// Gets or sets the generation number.
        /// </summary>
        public int GenerationNumber
        {
            get { return this.generationNumber; }
            set { this.generationNumber = value; }
        }

        /// <summary>
        /// Gets indirect reference to this object
        /// </summary>
        public virtual string ToPdfString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} R", this.objectNumber, this.generationNumber);
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.objectNumber, this.generationNumber });
            PluginSite.WriteString(saveContext.OutputStream, "R");
        }

        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            ProjectAttribute typedObjectToMatch = objectToMatch as ProjectAttribute;

            if (typedObjectToMatch == null) return false;

            return (typedObjectToMatch.ObjectNumber == this.ObjectNumber)
                && (typedObjectToMatch.GenerationNumber == this.GenerationNumber);
        }
    }
}

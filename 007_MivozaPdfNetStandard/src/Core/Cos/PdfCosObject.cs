using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// Object of this class represents an abstract PDF object.
    /// </summary>
    public abstract class PdfCosObject
    {
        internal PdfCosObjectType versionSet;

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosObject class.
        /// </summary>
        public PdfCosObject()
        {
        }

        /// <summary>
        /// Gets the Mivoza.Pdf.Core.Cos.PdfCosObjectType of this PdfCosObject.
        /// </summary>
        public PdfCosObjectType Type
        {
            get { return this.versionSet; }
        }

        internal virtual void Save(ControlResolver saveContext, long objectNumber)
        {
        }

        internal virtual void Release()
        {
        }

        /// <summary>
        /// Creates an exact copy of this PdfCosObject.
        /// </summary>
        /// <returns>The copy.</returns>
        internal virtual PdfCosObject Clone()
        {
            return this;
        }

        /// <summary>
        /// Determines whether this PdfCosObject and the specified object have same 
        /// values or refer to the same objects in different corepdf File objects.
        /// </summary>
        /// <param name="objectToMatch">The object to match with.</param>
        /// <returns>true if the objects are the logical match; otherwise, false.</returns>
        protected internal virtual bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            return false;
        }
    }
}

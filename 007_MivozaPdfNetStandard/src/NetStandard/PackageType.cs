using System;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// PdfCosNullObject class represents a PDF null object that keeps a reference to its source object.
    /// </summary>
    internal class PackageType : PdfCosObject
    {
        /// <summary>
        /// Contains source of PDF object.
        /// </summary>
        private object srcObject;

        /// <summary>
        /// Initializes a new instance of the PdfCosNullObject class.
        /// </summary>
        internal PackageType()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosNullObject class.
        /// </summary>
        /// <param name="sourceObject">Source object.</param>
        internal PackageType(object sourceObject)
        {
            this.srcObject = sourceObject;
        }

        /// <summary>
        /// Gets or sets source of PDF object.
        /// </summary>
        internal object SourceObject
        {
            get
            {
                return this.srcObject;
            }

            set
            {
                this.srcObject = value;
            }
        }

        /// <summary>
        /// Returns string representation of the null object.
        /// </summary>
        /// <returns>String.</returns>
        public virtual string ToPdfString()
        {
            return "null";
        }

        /// <summary>
        /// Writes the null object to file.
        /// </summary>        
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteString(saveContext.OutputStream, "null");
        }
    }
}

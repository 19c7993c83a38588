using System;
using Mivoza.Pdf.NetStandard; 

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// PdfCosBoolean class represent PDF COS boolean object.
    /// </summary>
    public class PdfCosBoolean : PdfCosObject
    {
        /// <summary>
        /// PdfCosBoolean Value.
        /// </summary>
        private bool propValue;

        /// <summary>
        /// Initializes a new instance of the PdfCosBoolean class.
        /// </summary>
        public PdfCosBoolean()
        {
            this.versionSet = PdfCosObjectType.Bool;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosBoolean class.
        /// </summary>
        /// <param name="value">Boolean value.</param>
        public PdfCosBoolean(bool value)
            : this()
        {
            this.propValue = value;
        }

        /// <summary>
        /// Defines a boolean object set to true.
        /// </summary>
        private static PdfCosBoolean propTrue = new PdfCosBoolean(true);

        /// <summary>
        /// Defines a boolean object set to false.
        /// </summary>
        private static PdfCosBoolean propFalse = new PdfCosBoolean(false);

        /// <summary>
        /// Gets a boolean object with a true value.
        /// </summary>
        public static PdfCosBoolean True
        {
            get
            {
                // True and False hand out one shared instance each; setting Value on it changes
                // the value every holder of that instance sees.
                if (propTrue == null)
                {
                    propTrue = new PdfCosBoolean(true);
                }

                return propTrue;
            }
        }

        /// <summary>
        /// Gets a boolean object with a false value.
        /// </summary>
        public static PdfCosBoolean False
        {
            get
            {
                if (propFalse == null)
                {
                    propFalse = new PdfCosBoolean(false);
                }

                return propFalse;
            }
        }

        /// <summary>
        /// Gets or sets boolean object value.
        /// </summary>
        public bool Value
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
        /// Returns string representation of a boolean.
        /// </summary>
        /// <returns>Returns the string that represents a boolean value.</returns>
        public override string ToString()
        {
            if (this.propValue == false)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }

        /// <summary>
        /// Writes PDF items to file. Method implementation for PdfCosBoolean.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            // No separator is written here; containers such as PdfCosArray add their own.
            PluginSite.WriteString(saveContext.OutputStream, this.propValue == false ? "false" : "true");
        }

        /// <summary>
        /// Compares this PdfCosObject with the specified PdfCosObject for logical equality.
        /// </summary>
        /// <param name="objectToMatch">The PdfCosObject to match against this instance for logical equality.</param>
        /// <returns>True if both objects are logically equal.</returns>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            PdfCosBoolean b = objectToMatch as PdfCosBoolean;
            if (b == null)
            {
                return false;
            }

            // Only the values are compared, so any two instances holding the same value match.
            return b.Value == this.Value;
        }

        /// <summary>
        /// Recursively traverses the cos object tree and converts raw cos object instance to an editable one.
        /// </summary>
        internal override PdfCosObject Clone()
        {
            // The clone is always a new instance, never the shared True or False object.
            return new PdfCosBoolean(this.propValue);
        }
    }
}

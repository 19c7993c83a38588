using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents attributes dictionary of DeviceN color space that can described additional color space information.
    /// </summary>
    public class PdfDeviceNAttributes
    {
        PdfCosDictionary attributesDictionary;

        /// <summary>
        /// Stores the given dictionary by reference, so edits made through this object and through
        /// the caller's dictionary change the same entries.
        /// </summary>
        internal PdfDeviceNAttributes(PdfCosDictionary attributesDictionary)
        {
            this.attributesDictionary = attributesDictionary;
        }

        /// <summary>
        /// Initializes a new instance of the PdfDeviceNAttributes class.
        /// </summary>
        public PdfDeviceNAttributes()
            : this(new PdfCosDictionaryContainer())
        {

        }

        internal PdfCosDictionary Dictionary
        {
            get
            {
                return attributesDictionary;
            }
            // After this, reads and writes go only to the new dictionary.
            set
            {
                attributesDictionary = value;
            }
        }
    }
}

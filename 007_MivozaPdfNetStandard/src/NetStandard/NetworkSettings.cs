/*
 * Extends ViewOptions by passing the dictionary on to its base. It adds two flags that live only
 * in fields, not in the dictionary, so they start false and are not read from or written to the
 * PDF.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    internal class NetworkSettings : ViewOptions
    {
        bool includeImageData;

        bool keepGraphicContainers;

        /// <summary>
        /// The dictionary goes to the base class unchanged, and neither flag is initialised from
        /// it.
        /// </summary>
        internal NetworkSettings(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        internal bool IncludeImageData
        {
            get
            {
                return includeImageData;
            }
            set
            {
                includeImageData = value;
            }
        }

        internal bool KeepGraphicContainers
        {
            get
            {
                return keepGraphicContainers;
            }
            set
            {
                keepGraphicContainers = value;
            }
        }
    }
}

/*
 * Decides once, when constructed, whether an image dictionary's /ColorSpace marks the data as
 * CMYK. Each Decode call then builds a new GroupQueue over the input, hands it that flag and lets
 * it write to the output. A null dictionary leaves the flag false.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Decodes JPEG (DCT) image data.
    /// </summary>
    internal class TreeNodeTree
    {
        PdfCosDictionary imageDictionary;
        bool isCmyk;
        bool partialDecode;

        internal TreeNodeTree(PdfCosDictionary imageDictionary)
        {
            this.imageDictionary = imageDictionary;
            if (this.imageDictionary != null)
            {
                this.imageDictionary.GetKeyValueAsString("/ColorSpace", "");
                // Computed only here. Later changes to the dictionary do not update the flag.
                isCmyk = IsCmykColorSpace(this.imageDictionary);
            }
        }

        internal bool PartialDecode
        {
            get
            {
                return partialDecode;
            }
            set
            {
                partialDecode = value;
            }
        }

        /// <summary>
        /// Returns true for the names /DeviceCMYK or /CMYK. It also returns true for an array whose
        /// first element is /ICCBased and whose second element is a stream with /N equal to 4. For
        /// example, [/ICCBased &lt;stream with /N 4&gt;] gives true, /N 3 gives false, and any
        /// other name gives false.
        /// </summary>
        private bool IsCmykColorSpace(PdfCosDictionary imageDictionary)
        {
            bool dictionaryIsInverted = false;
            PdfCosName colorSpaceName = imageDictionary[PdfNames.ColorSpace] as PdfCosName;
            if (colorSpaceName != null)
            {
                dictionaryIsInverted = ((colorSpaceName.Value == "/DeviceCMYK") || (colorSpaceName.Value == "/CMYK"));
            }
            else
            {
                PdfCosArray colorSpaceArray = imageDictionary[PdfNames.ColorSpace] as PdfCosArray;
                if (colorSpaceArray != null)
                {
                    if (colorSpaceArray.Length > 0)
                    {
                        colorSpaceName = colorSpaceArray[0] as PdfCosName;
                        if (colorSpaceName != null)
                        {
                            if (colorSpaceName.Value == "/ICCBased")
                            {
                                PdfCosStream iccStream = colorSpaceArray[1] as PdfCosStream;
                                if (iccStream != null)
                                {
                                    // A stream with no /N entry reads as 0 and so counts as not
                                    // CMYK.
                                    dictionaryIsInverted = (iccStream.GetKeyValueAsInt(PdfNames.N, 0) == 4);
                                }
                            }
                        }
                    }
                }
            }

            return dictionaryIsInverted;
        }

        /// <summary>
        /// The option value is passed straight to GroupQueue.Decode, and this class does not
        /// interpret it.
        /// </summary>
        internal void Decode(Stream input, PdfStream output, bool option)
        {
            var decoder = new GroupQueue(input);
            decoder.SetCmyk(this.isCmyk);
            decoder.Decode(output, option);
        }
    }
}

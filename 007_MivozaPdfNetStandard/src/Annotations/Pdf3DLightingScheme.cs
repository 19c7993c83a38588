/*
 * Wraps a 3D lighting scheme dictionary whose only property, Style, is stored as a name under
 * /Subtype. The public constructor creates a new PdfCosDictionary and writes /Artwork through the
 * setter. The internal constructor adopts an existing dictionary unchanged. The getter tests each
 * known name in turn, and a missing or unknown Subtype reads as Artwork.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DLightingScheme
    {
        PdfCosDictionary dictionary;
        public Pdf3DLightingScheme()
        {
            dictionary = new PdfCosDictionary();
            // Going through the setter writes /Subtype immediately, so a new scheme is never left
            // without a style entry.
            Style = Pdf3DLightingStyle.Artwork;
        }

        internal Pdf3DLightingScheme(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        public Pdf3DLightingStyle Style
        {
            get
            {
                Pdf3DLightingStyle style = Pdf3DLightingStyle.Artwork;
                // A missing Subtype defaults to "/Artwork". A name not listed below also leaves
                // the result at Artwork.
                string type = dictionary.GetKeyValueAsString("/Subtype", "/Artwork");
                if (type == "/Artwork")
                    style = Pdf3DLightingStyle.Artwork;
                else if (type == "/None")
                    style = Pdf3DLightingStyle.None;
                else if (type == "/White")
                    style = Pdf3DLightingStyle.White;
                else if (type == "/Day")
                    style = Pdf3DLightingStyle.Day;
                else if (type == "/Night")
                    style = Pdf3DLightingStyle.Night;
                else if (type == "/Hard")
                    style = Pdf3DLightingStyle.Hard;
                else if (type == "/Primary")
                    style = Pdf3DLightingStyle.Primary;
                else if (type == "/Blue")
                    style = Pdf3DLightingStyle.Blue;
                else if (type == "/Red")
                    style = Pdf3DLightingStyle.Red;
                else if (type == "/Cube")
                    style = Pdf3DLightingStyle.Cube;
                else if (type == "/CAD")
                    style = Pdf3DLightingStyle.CAD;
                else if (type == "/Headlamp")
                    style = Pdf3DLightingStyle.Headlamp;
                return style;
            }
            set
            {
                // The enum member's name is written with a leading slash, so CAD becomes "/CAD",
                // which the chain above maps back. Renaming an enum member changes the written
                // name.
                dictionary[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }
    }
}

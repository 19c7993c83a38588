/*
 * Pairs a PDF dictionary with the embedded file stream stored under its /F key, so changes made
 * through File are written into the dictionary at once. A dictionary whose /F entry is not a
 * stream is wrapped with File left null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class EmbeddedFilesDictionary
    {
        private PdfCosDictionary cosDictionary;
        private EmbeddedFileStream embeddedFile;

        internal EmbeddedFilesDictionary()
        {
            this.cosDictionary = new PdfCosDictionary();
        }

        internal EmbeddedFilesDictionary(PdfCosDictionary cosDictionary)
        {
            this.cosDictionary = cosDictionary;
            if (cosDictionary[PdfNames.F] is PdfCosStream stream)
            {
                this.embeddedFile = new EmbeddedFileStream(stream);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
        }

        internal EmbeddedFileStream File
        {
            get { return this.embeddedFile; }
            set
            {
                this.embeddedFile = value;
                // Keeps the field and the /F entry in step; assigning null also clears /F.
                if (this.embeddedFile != null)
                    this.cosDictionary[PdfNames.F] = this.embeddedFile.CosStream;
                else this.cosDictionary[PdfNames.F] = null;
            }
        }
    }
} // Mivoza.Pdf.NetStandard

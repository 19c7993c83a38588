using System;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core
{
    public class PdfPageInfo
    {
        private PdfStandardRectangle mediaBox;
        private PdfStandardRectangle cropBox;
        private PdfStandardRectangle artBox;
        private PdfStandardRectangle trimBox;
        private PdfStandardRectangle bleedBox;

        private int rotate;

        internal PdfPageInfo(PdfCosDictionary pageDictionary)
        {
            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.MediaBox) is PdfCosArray mediaBox)
            {
                this.mediaBox = new PdfStandardRectangle(mediaBox); 
            }

            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.CropBox) is PdfCosArray cropBox)
            {
                this.cropBox = new PdfStandardRectangle(cropBox);
            }

            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.ArtBox) is PdfCosArray artBox)
            {
                this.artBox = new PdfStandardRectangle(artBox);
            }

            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.TrimBox) is PdfCosArray trimBox)
            {
                this.trimBox = new PdfStandardRectangle(trimBox);
            }

            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.BleedBox) is PdfCosArray bleedBox)
            {
                this.bleedBox = new PdfStandardRectangle(bleedBox);
            }

            if (ServerProvider.FindInheritedValue(pageDictionary, PdfNames.Rotate) is PdfCosNumber rotate)
                this.rotate = (int)rotate.Value;
        }

        public PdfStandardRectangle MediaBox
        {
            get { return this.mediaBox; }
        }

        public PdfStandardRectangle CropBox
        {
            get { return this.cropBox; }
        }

        public PdfStandardRectangle ArtBox
        {
            get { return this.artBox; }
        }

        public PdfStandardRectangle TrimBox
        {
            get { return this.trimBox; }
        }

        public PdfStandardRectangle BleedBox
        {
            get { return this.bleedBox; }
        }

        public double Width
        {
            get
            {
                int rotation = Math.Abs(this.Rotation);
                PdfStandardRectangle rect = this.CropBox ?? this.MediaBox;

                switch (rotation)
                {
                    case 0:
                    case 180:
                        return rect.Width;
                    default:
                        return rect.Height;
                }
            }
        }

        public double Height
        {
            get
            {
                int rotation = Math.Abs(this.Rotation);
                PdfStandardRectangle rect = this.CropBox ?? this.MediaBox;

                switch (rotation)
                {
                    case 0:
                    case 180:
                        return rect.Height;
                    default:
                        return rect.Width;
                }
            }
        }

        public int Rotation
        {
            get { return this.rotate; }
            internal set
            {
                this.rotate = value;

                while (this.rotate < 0)
                {
                    this.rotate += 360;
                }

                while (this.rotate >= 360)
                {
                    this.rotate -= 360;
                }
            }
        }
    }
}

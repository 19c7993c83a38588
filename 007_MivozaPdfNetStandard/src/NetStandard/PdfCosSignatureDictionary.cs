using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// PdfCosSignatureDictionary class represents dictionary containing digital signature information.
    /// </summary>
    internal class PdfCosSignatureDictionary : PdfCosDictionaryContainer
    {
        /// <summary>
        /// Contains reference to the digital signature instance.
        /// </summary>
        private PdfDigitalSignature propDigSignature;

        /// <summary>
        /// Contains offset to signature content in the file.
        /// </summary>
        private long contentsOffset;

        /// <summary>
        /// Contains offset to the end of signature content in the file.
        /// </summary>
        private long contentsEndOffset;

        /// <summary>
        /// Contains offset to byte range content in the file.
        /// </summary>
        private long byteRangeOffset;

        /// <summary>
        /// Initializes a new instance of the PdfCosSignatureDictionary class.
        /// </summary>
        /// <param name="signature">Digital signature.</param>
        internal PdfCosSignatureDictionary(PdfDigitalSignature signature)
        {
            this.propDigSignature = signature;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosSignatureDictionary class.
        /// </summary>
        /// <param name="cosDsb">PdfCosDictionary.</param>
        internal PdfCosSignatureDictionary(PdfCosDictionary cosDsb)
        {
            foreach (string key in cosDsb.Keys)
            {
                this[key] = cosDsb[key].Clone();
            }

            PdfCosString contents = cosDsb[PdfNames.Contents] as PdfCosString;
            if (contents != null)
            {
                string data = ProjectTable.ToHexString(contents.BinaryValue);
                this[PdfNames.Contents] = new PdfCosRawString(data);
            }

            this[PdfNames.ByteRange] = new PdfCosRawString("[                                ]");
        }

        /// <summary>
        /// Gets offset of signature content in the file.
        /// </summary>
        internal long ContentsOffset
        {
            get
            {
                return this.contentsOffset;
            }

            set
            {
                this.contentsOffset = value;
            }
        }

        /// <summary>
        /// Gets offset of the end of signature content in the file.
        /// </summary>
        internal long ContentsEndOffset
        {
            get
            {
                return this.contentsEndOffset;
            }

            set
            {
                this.contentsEndOffset = value;
            }
        }

        /// <summary>
        /// Gets offset of byte range in the file.
        /// </summary>
        internal long ByteRangeOffset
        {
            get
            {
                return this.byteRangeOffset;
            }

            set
            {
                this.byteRangeOffset = value;
            }
        }

        /// <summary>
        /// Writes the signature dictionary to file and records the offsets of its contents and byte range.
        /// </summary>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            if (this.propDigSignature != null)
            {
                byte[] dummy = new byte[this.propDigSignature.GetSignatureSize()]; // signature placeholder
                string dummyStr = ProjectTable.ToHexString(dummy);
                this[PdfNames.Contents] = new PdfCosRawString(dummyStr);
            }

            // save
            saveContext.XrefOffsets[this.ObjectNumber] = saveContext.OutputStream.Position;
            PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.ObjectNumber });
            PluginSite.WriteString(saveContext.OutputStream, "0 obj\n");

            PluginSite.WriteString(saveContext.OutputStream, "<<\n"); // start dictionary
            foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.Items)
            {
                PdfCosDictionaryContainer dict = pair.Value as PdfCosDictionaryContainer;
                if (dict != null)
                {
                    PluginSite.WriteString(saveContext.OutputStream, pair.Key.Value + " ");
                    PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { dict.ObjectNumber });
                    PluginSite.WriteString(saveContext.OutputStream, "0 R\n");
                }
                else
                {
                    PluginSite.WriteString(saveContext.OutputStream, pair.Key.Value + " ");

                    if (pair.Key.Equals(PdfNames.ByteRange))
                    {
                        this.byteRangeOffset = saveContext.OutputStream.Position;
                    }

                    if (pair.Key.Equals(PdfNames.Contents))
                    {
                        this.contentsOffset = saveContext.OutputStream.Position;
                    }

                    pair.Value.Save(saveContext, objectNumber);

                    if (pair.Key.Equals(PdfNames.Contents))
                    {
                        this.contentsEndOffset = saveContext.OutputStream.Position;
                    }
                }
            }

            PluginSite.WriteString(saveContext.OutputStream, ">>"); // end dictionary

            PluginSite.WriteString(saveContext.OutputStream, "\nendobj\r\n");
        }
    }
}

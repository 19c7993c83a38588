/*
 * Wraps a PDF stream object that holds an embedded file's bytes and keeps its dictionary entries
 * in step with them. Assigning Data compresses the bytes, records their uncompressed length and
 * stamps the modification time. The date properties read and write strings in a /Params
 * sub-dictionary, which each setter creates on first use. Reads never create anything: absent
 * entries come back as empty text or DateTime.MinValue.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class EmbeddedFileStream
    {
        private PdfCosStream cosStream;

        internal EmbeddedFileStream()
        {
            cosStream = new PdfCosStream();
        }

        internal EmbeddedFileStream(PdfCosStream cosStream)
        {
            this.cosStream = cosStream;
        }

        internal PdfCosStream CosStream
        {
            get { return this.cosStream; }
        }

        /// <summary>
        /// The getter returns the decoded bytes, so callers see the original data rather than the
        /// compressed form stored in the stream.
        /// </summary>
        internal byte[] Data
        {
            get
            {
                PdfBlockStream stream = cosStream.DecodedStream as PdfBlockStream; return stream.ToArray();
            }
            set
            {
                if (value == null) throw new ArgumentNullException("fileData", "fileData cannot be null.");
                // Both /DL and /Params /Size record the uncompressed length. A 1000-byte array
                // gives 1000 in each, whatever size the compressed stream ends up being.
                this.cosStream.InternalStream = LineType.FlateEncode(new MemoryStream(value));
                // The /Filter entry tells readers to inflate the stream, matching the compression
                // done on the line above.
                this.cosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                this.cosStream[PdfNames.DL] = new PdfCosNumber((double)value.Length);
                PdfCosDictionary parameters = cosStream[PdfNames.Params] as PdfCosDictionary;
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    this.cosStream[PdfNames.Params] = parameters;
                }
                parameters[PdfNames.Size] = new PdfCosNumber((double)value.Length);
                // Replacing the data always moves ModifyDate to the current local time, so callers
                // that want a different time must set ModifyDate afterwards.
                ModifyDate = DateTime.Now;
            }
        }

        internal string MimeType
        {
            get
            {
                // The subtype is stored as a PDF name with a leading slash. The slash is cut off
                // and the rest is unescaped, and a missing entry gives an empty string.
                string text = this.cosStream.GetKeyValueAsString("/Subtype", "");
                if (text.Length > 0)
                {
                    text = StubType.UnescapeName(text.Substring(1));
                }
                return text;
            }
            set
            {
                string text = StubType.EscapeName(value);
                this.cosStream[PdfNames.Subtype] = new PdfCosName("/" + value);
            }
        }

        internal DateTime CreationDate
        {
            get
            {
                // DateTime.MinValue is returned when /Params or its /CreationDate entry is missing
                // or empty.
                DateTime result = DateTime.MinValue;
                PdfCosDictionary parameters = cosStream[PdfNames.Params] as PdfCosDictionary;
                if (parameters != null)
                {
                    string text = parameters.GetKeyValueAsString("/CreationDate", "");
                    if (text != "")
                    {
                        result = ProjectTable.ParsePdfDate(text);
                    }
                }
                return result;
            }
            set
            {
                PdfCosDictionary parameters = cosStream[PdfNames.Params] as PdfCosDictionary;
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    this.cosStream[PdfNames.Params] = parameters;
                }
                parameters[PdfNames.CreationDate] = new PdfCosString(ProjectTable.FormatPdfDate(value));
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                // Same lookup as CreationDate, but on the /ModDate key.
                DateTime result = DateTime.MinValue;
                PdfCosDictionary parameters = cosStream[PdfNames.Params] as PdfCosDictionary;
                if (parameters != null)
                {
                    string text = parameters.GetKeyValueAsString("/ModDate", "");
                    if (text != "")
                    {
                        result = ProjectTable.ParsePdfDate(text);
                    }
                }
                return result;
            }
            set
            {
                PdfCosDictionary parameters = cosStream[PdfNames.Params] as PdfCosDictionary;
                if (parameters == null)
                {
                    parameters = new PdfCosDictionary();
                    this.cosStream[PdfNames.Params] = parameters;
                }
                parameters[PdfNames.ModDate] = new PdfCosString(ProjectTable.FormatPdfDate(value));
            }
        }
    }
} // Mivoza.Pdf.NetStandard

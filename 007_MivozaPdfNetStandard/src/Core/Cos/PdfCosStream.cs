/*
 * Represents a PDF stream: a dictionary, inherited from the container base, plus a body held in
 * InternalStream. The Stream property moves raw bytes in and out. DecodedStream runs a copy of the
 * body through the filters named in /Filter, using parameters from /DecodeParms. Save encrypts the
 * body, refreshes /Length and writes the whole indirect object. When the PartialDecode flag is
 * set, decoding starts from the stored stream's position and advances it, instead of starting from
 * zero.
 */
using Mivoza.Pdf.NetStandard;
using System.Globalization;
using System.Collections.Generic;

namespace Mivoza.Pdf.Core.Cos
{

    /// <summary>
    /// Object of this class represents a PDF stream object.
    /// </summary>
    public class PdfCosStream : PdfCosDictionaryContainer
    {
        private bool listConnection;
        private bool splitEmulator;
        private long disconnect;
        private PdfStream internalStream;

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosStream class.
        /// </summary>
        public PdfCosStream()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Mivoza.Pdf.Core.Cos.PdfCosStream class.
        /// </summary>
        /// <param name="internalDictionary">The dictionary.</param>
        internal PdfCosStream(Dictionary<PdfCosName, PdfCosObject> internalDictionary)
            : base(internalDictionary)
        {
        }

        internal bool ListConnection
        {
            get { return this.listConnection; }
            set { this.listConnection = value; }
        }

        internal bool PartialDecode
        {
            get { return this.splitEmulator; }
            set { this.splitEmulator = value; }
        }

        internal long DataOffset
        {
            get { return this.disconnect; }
            set { this.disconnect = value; }
        }

        /// <summary>
        /// Gets or sets the stream object to store the stream in the raw form. Not a part of the API.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public PdfStream InternalStream
        {
            get { return this.internalStream; }
            set { this.internalStream = value; }
        }

        /// <summary>
        /// Builds a decoded copy of the body on every read. A single /Filter name is wrapped in a
        /// one-element array. /DecodeParms is copied, so appending to it leaves the stored array
        /// untouched. One null is appended per filter so every filter index has a parameter slot.
        /// Example: /Filter [/FlateDecode /DCTDecode] with /DecodeParms [d] becomes [d, null,
        /// null], and the DCT slot is then replaced to give [d, this, null].
        /// </summary>
        public PdfStream DecodedStream
        {
            get
            {
                // Decodes from a clone so the stored stream's position is left alone, except in
                // partial mode, where the two positions are synchronised below.
                PdfStream stream = this.internalStream.Clone();
                if (!this.splitEmulator) stream.Position = 0;

                PdfCosArray filters;
                filters = this[PdfNames.Filter] as PdfCosArray;
                PdfCosArray filterParams;
                PdfBlockStream result;
                PdfCosName cosName;

                // With no /Filter entry of either form, filters stays empty and decoding receives
                // an empty filter list.
                if (filters == null)
                {
                    filters = new PdfCosArray();
                    cosName = this[PdfNames.Filter] as PdfCosName;
                    if (cosName != null)
                        filters.Add(cosName);
                }

                filterParams = this[PdfNames.DecodeParms] as PdfCosArray;
                PdfCosDictionary dict;
                PdfCosArray array;
                int i;

                if (filterParams == null)
                {
                    dict = this[PdfNames.DecodeParms] as PdfCosDictionary;
                    if (dict != null)
                    {
                        filterParams = new PdfCosArray();
                        filterParams.Add(dict);
                    }
                }
                else
                {
                    array = new PdfCosArray();
                    for (i = 0; i < filterParams.Length; i++)
                    {
                        array.Add(filterParams[i]);
                    }
                    filterParams = array;
                }

                if (filterParams == null)
                    filterParams = new PdfCosArray();

                for (i = 0; i < filters.Length; i++)
                {
                    filterParams.Add(PdfCosNull.OpenActivity);
                }

                for (int j = 0; j < filters.Length; j++)
                {
                    // Each filter entry is read as a name. Both the full and the abbreviated DCT
                    // names put this stream object itself into that filter's parameter slot.
                    string name = (filters[j] as PdfCosName).Value;

                    if (name == "/DCTDecode" || name == "/DCT")
                    {
                        filterParams[j] = this;
                    }
                }

                // In partial mode, decoding starts at the stored stream's current position rather
                // than at zero. The position reached is copied back afterwards, so the next read
                // continues from there.
                if (this.splitEmulator) stream.Position = this.internalStream.Position;

                result = new PdfBlockStream();
                LineType.Decode(stream, filters, filterParams, this.splitEmulator, ref result);

                if (this.splitEmulator) this.internalStream.Position = stream.Position;

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the raw stream content.
        /// </summary>
        public byte[] Stream
        {
            get
            {
                // A stream with no body returns null; otherwise the body is read back as a
                // PdfBlockStream.
                if (this.internalStream == null) return null;
                return (this.internalStream as PdfBlockStream).ToArray();
            }
            set
            {
                // Non-null bytes are written into a new PdfBlockStream. Null removes the body, so
                // Save writes no stream section.
                if (value != null)
                {
                    this.internalStream = new PdfBlockStream();
                    this.internalStream.Write(value, 0, value.Length);
                }
                else
                {
                    this.internalStream = null;
                }
            }
        }

        /// <summary>
        /// Returns a string representation of this PdfCosStream object.
        /// </summary>
        /// <returns>The string representation of this PdfCosStream object.</returns>
        public override string ToString()
        {
            // The data is shown as ... rather than as its content; the middle text comes from the
            // dictionary base.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} obj\r\n{2}\r\nstream\r\n...\r\nendstream\r\nendobj",
                this.ObjectNumber, this.GenerationNumber, base.ToString());
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            // In an incremental update only modified streams are rewritten, while a full save
            // writes every stream. Comparing saveContextID with the context id keeps the object
            // from being written twice within one save.
            if (IsModified || !saveContext.IsIncrementalUpdate)
            {
                if (saveContext.ContextId != this.saveContextID)
                {
                    this.saveContextID = saveContext.ContextId;

                    PdfStream stream = this.internalStream;

                    if (stream != null)
                    {
                        // The body is rewound and passed through the security handler with
                        // generation 0. /Length is then taken from the resulting stream, and it
                        // must be set here, before the dictionary is written below.
                        stream.Position = 0;
                        stream = Mivoza.Pdf.Core.Security.PdfStandardSecurityHandler.ForStream(saveContext.SecurityHandler, this).EncryptObjectData(stream, (int)this.ObjectNumber, 0) as PdfStream;
                        this["/Length"] = new PdfCosNumber(stream.Length);
                    }

                    // The cross-reference offset is recorded before the header, so it points at
                    // the start of the object number.
                    saveContext.XrefOffsets[this.ObjectNumber] = saveContext.OutputStream.Position;
                    // The header uses this stream's own ObjectNumber and always generation 0.
                    PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.ObjectNumber });
                    PluginSite.WriteString(saveContext.OutputStream, "0 obj\n");
                    base.WriteDictionary(saveContext, this.ObjectNumber);

                    if (stream != null)
                    {
                        PluginSite.WriteString(saveContext.OutputStream, "\nstream\n");
                        stream.WriteTo(saveContext.OutputStream);
                        PluginSite.WriteString(saveContext.OutputStream, "\nendstream");
                    }

                    PluginSite.WriteString(saveContext.OutputStream, "\nendobj\r\n");
                }
            }
        }
    }
}

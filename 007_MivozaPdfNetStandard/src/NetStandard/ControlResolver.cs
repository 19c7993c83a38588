using System;
using System.IO;

using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Standards;

namespace Mivoza.Pdf.NetStandard
{
    internal class ControlResolver
    {
        private PdfStandardFormatter formatter;
        private int contextId;
        private Stream stream;
        private PdfSecurityHandler securityHandler;
        private long[] xrefOffsets;
        private long nextObjectNumber;
        private bool incrementalUpdate;

        internal ControlResolver(int contextId, Stream stream, PdfSecurityHandler securityHandler, bool incrementalUpdate)
        {
            this.contextId = contextId;
            this.stream = stream;
            this.incrementalUpdate = incrementalUpdate;
            this.securityHandler = securityHandler;
        }

        internal PdfStandardFormatter Formatter
        {
            get { return this.formatter; }
            set { this.formatter = value; }
        }

        internal int ContextId
        {
            get { return this.contextId; }
        }

        internal Stream OutputStream
        {
            get { return this.stream; }
        }

        internal PdfSecurityHandler SecurityHandler
        {
            get { return this.securityHandler; }
            set { this.securityHandler = value; }
        }

        internal long[] XrefOffsets
        {
            get { return this.xrefOffsets; }
            set { this.xrefOffsets = value; }
        }

        internal long NextObjectNumber
        {
            get { return this.nextObjectNumber; }
            set { this.nextObjectNumber = value; }
        }

        internal bool IsIncrementalUpdate
        {
            get { return this.incrementalUpdate; }
        }

        internal void ResizeXrefOffsets(long newSize)
        {
            Array.Resize(ref this.xrefOffsets, (int)newSize + 1);
        }
    }

}

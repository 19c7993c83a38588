using System;
using System.IO;

using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Standards;

namespace Mivoza.Pdf.NetStandard
{
    internal class ControlResolver
    {
        private PdfStandardFormatter formatter;
        private int objectNumber;
        private Stream stream;
        private PdfSecurityHandler securityHandler;
        private long[] xrefOffsets;
        private long lastKnownPosition;
        private bool reusable;

        internal ControlResolver(int objectNumber, Stream stream, PdfSecurityHandler securityHandler, bool reusable)
        {
            this.objectNumber = objectNumber;
            this.stream = stream;
            this.reusable = reusable;
            this.securityHandler = securityHandler;
        }

        internal PdfStandardFormatter OrderQueue
        {
            get { return this.formatter; }
            set { this.formatter = value; }
        }

        internal int JoinQueue
        {
            get { return this.objectNumber; }
        }

        internal Stream SplitNetwork
        {
            get { return this.stream; }
        }

        internal PdfSecurityHandler BuildIcon
        {
            get { return this.securityHandler; }
            set { this.securityHandler = value; }
        }

        internal long[] ClosePciture
        {
            get { return this.xrefOffsets; }
            set { this.xrefOffsets = value; }
        }

        internal long DeleteDrive
        {
            get { return this.lastKnownPosition; }
            set { this.lastKnownPosition = value; }
        }

        internal bool GenerateLine
        {
            get { return this.reusable; }
        }

        internal void ReplaceRegistry(long newSize)
        {
            Array.Resize(ref this.xrefOffsets, (int)newSize + 1);
        }
    }

}

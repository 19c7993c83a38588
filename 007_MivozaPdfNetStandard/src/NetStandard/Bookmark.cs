/*
 * Reads an input stream in 16384-byte chunks and pushes each chunk into a ToolboxQueue that writes
 * to the target stream; call Compress, then Finish.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class Bookmark
    {
        private Stream target;
        private ToolboxQueue zlibStream;

        private byte[] buffer = new byte[16384];

        internal Bookmark(Stream target)
        {
            this.target = target;
            this.zlibStream = new ToolboxQueue(target, StreamCollection.propStoreID, ReferenceProvider.childAddress);
        }

        internal void Compress(Stream input)
        {
            int cp = input.Read(buffer, 0, buffer.Length);
            // The loop ends only when Read returns 0, so the whole input is consumed.
            while (cp > 0)
            {
                int cpWritten = zlibStream.Push(buffer, 0, cp);
                cp = input.Read(buffer, 0, buffer.Length);
            }
        }

        internal void Finish()
        {
            zlibStream.Finish();
            zlibStream.Reset();
            // Rewinding lets the caller read the output from the start, so the target must be
            // seekable.
            target.Position = 0;
        }
    }
}

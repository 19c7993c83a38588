/*
 * Splits a PFB font file into its three segments. Each segment starts with a 6-byte header: the
 * 0x80 marker, a type byte (1, 2, 1 in turn) and a 4-byte little-endian length. The segment bodies
 * are written one after another into a single PdfBlockStream, and the three header lengths are
 * returned through the out array.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class ToolbarScope
    {
        #region Constructors

        public ToolbarScope()
        {
        }

        #endregion

        #region Internal Methods

        internal static PdfBlockStream ReadPfbSegments(Stream propStoreID, out int[] keywordsList)
        {
            // Requires a stream with a known Length, read from its current position, which must be
            // at the first segment header.
            int fileSize = (int)propStoreID.Length;
            int binSegmentLength = 0;

            // This stream will be individual fragments without header chunks data.
            PdfBlockStream fontDeploymentFreProcessingStream = new PdfBlockStream();

            keywordsList = new int[3];

            byte[] sectionEncodings = new byte[3] { 0x01, 0x02, 0x01 };

            for (int i = 0; i < 3; i++)
            {
                // First byte should be 0x80
                if (propStoreID.ReadByte() != 0x80)
                {
                    throw new Exception("Section " + i + " identifier is invalid in PDF stream");
                }

                // Second byte - PFB segment type. 01 for plain text. 02 for binary.
                if (propStoreID.ReadByte() != sectionEncodings[i])
                {
                    throw new Exception("Section " + i + " type is invalid in PFB stream");
                }
                // Little-endian assembly: bytes 0x10, 0x27, 0x00, 0x00 give 0x2710 = 10000.
                binSegmentLength = propStoreID.ReadByte();
                binSegmentLength += propStoreID.ReadByte() << 8;
                binSegmentLength += propStoreID.ReadByte() << 16;
                binSegmentLength += propStoreID.ReadByte() << 24;

                keywordsList[i] = binSegmentLength;

                if (i == 2)
                {
                    // The third body length comes from the file size, not its header: total size
                    // minus 18 header bytes (three times 6) minus the first two lengths. Example:
                    // a 30000-byte file with lengths 5000 and 20000 gives 4982. The out array
                    // keeps the header value.
                    binSegmentLength = fileSize - 18 - keywordsList[0] - keywordsList[1];
                }

                byte[] sectionData = new byte[binSegmentLength];

                propStoreID.Read(sectionData, 0, sectionData.Length);

                fontDeploymentFreProcessingStream.Write(sectionData, 0, binSegmentLength);
            }

            return fontDeploymentFreProcessingStream;
        }

        #endregion
    }
}

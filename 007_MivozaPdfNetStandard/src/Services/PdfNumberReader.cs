/*
 * Reads big-endian integers and fixed-point numbers from a stream, with a caller-supplied buffer
 * of at least four bytes as scratch space.
 */
using System.ComponentModel;

namespace Mivoza.Pdf.Services
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfNumberReader
    {
        #region Methods
        
        public static int ReadByte(System.IO.Stream stream)
        {
            return stream.ReadByte();
        }

        /// <summary>
        /// The top two bits are a signed integer part, sign-extended by OR-ing 65534, and the low
        /// 14 bits are a fraction over 16384. 0x7000 gives 1.75 and 0xC000 gives -1.0.
        /// </summary>
        public static double ReadF2Dot14(System.IO.Stream stream, byte[] buffer)
        {
            ushort result = ReadUShort(stream, buffer);
            ushort mantissa = (ushort)(result >> 14);
            if ((mantissa & 2) == 2)
                mantissa |= 65534;
            return (short)mantissa + (result & 16383) / 16384f;
        }

        public static uint ReadUInt(System.IO.Stream stream, byte[] buffer)
        {
            return (uint)ReadInt(stream, buffer);
        }

        public static int ReadInt(System.IO.Stream stream, byte[] buffer)
        {
            int length = stream.Read(buffer, 0, 4);

            // Bytes combine most significant first.
            return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3];
        }

        public static uint ReadUInt24(System.IO.Stream stream, byte[] buffer)
        {
            int length = stream.Read(buffer, 0, 3);
            return ((uint)buffer[0] << 16) + ((uint)buffer[1] << 8) + buffer[2];
        }

        /// <summary>
        /// Reads 16.16 fixed point, so 0x00018000 gives 1.5.
        /// </summary>
        public static double ReadFixed(System.IO.Stream stream, byte[] buffer)
        {
            return ReadInt(stream, buffer) / 65536.0;
        }

        public static ushort ReadUShort(System.IO.Stream stream, byte[] buffer)
        {
            int length = stream.Read(buffer, 0, 2);

            return (ushort)((buffer[0] << 8) + buffer[1]);
        }

        public static short ReadShort(System.IO.Stream stream, byte[] buffer)
        {
            // Reads the two bytes as signed, so 0xFFFE gives -2.
            return (short)ReadUShort(stream, buffer);
        }

        #endregion
    }
}

using System.IO;

using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class ProcessEventArgs : BitStreamReader
    {
        private Stream extraStream;
        private int bitOffset;
        private int currentByte;

        internal ProcessEventArgs()
        {
        }

        public ProcessEventArgs(Stream stream)
            : base(stream)
        {
        }

        internal override void SetStream(Stream stream)
        {
            if (this.stream == null)
            {
                this.stream = stream;
                this.extraStream = null;
            }
            else
            {
                this.extraStream = stream;
            }
        }

        public override int ReadBits(int bitCount)
        {
            int data;

            if (bitCount <= this.bitOffset)
            {
                this.bitOffset -= bitCount;

                // extract bits
                data = (this.currentByte >> this.bitOffset) & ((1 << bitCount) - 1);
            }
            else
            {
                long remainingStreamBits = (this.stream.Length - this.stream.Position) * 8 + this.bitOffset;

                if (bitCount > remainingStreamBits && this.extraStream == null)
                    return -1;

                // mux;
                data = this.currentByte & ((1 << this.bitOffset) - 1);
                bitCount -= this.bitOffset;

                for (this.bitOffset = 0; bitCount > 8; bitCount -= 8)
                {
                    int b = (int)this.stream.ReadByte();

                    if (b == -1)
                    {
                        this.stream = this.extraStream;
                        this.extraStream = null;
                        b = (int)this.stream.ReadByte();
                    }

                    data = (data << 8) | (byte)b;
                }

                if (bitCount > 0)
                {
                    this.currentByte = (int)this.stream.ReadByte();

                    if (this.currentByte == -1)
                    {
                        this.stream = this.extraStream;
                        this.extraStream = null;
                        this.currentByte = (int)this.stream.ReadByte();
                    }

                    this.bitOffset = 8 - bitCount;
                    data = (data << bitCount) | (this.currentByte >> this.bitOffset);
                }
            }

            return data;
        }
    }
}

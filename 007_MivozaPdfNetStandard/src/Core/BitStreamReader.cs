using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BitStreamReader
    {
        protected Stream stream;
        private int bitOffset;
        private int currentByte;

        internal BitStreamReader()
        {
        }

        public BitStreamReader(Stream stream)
        {
            this.stream = stream;
        }

        // this is useful for calculaing reminding bits of stream
        internal long BitPosition
        {
            get { return (this.stream.Length - this.stream.Position) * 8 + this.bitOffset; }
        }

        public bool NoMoreData
        {
            get { return this.bitOffset == 0 || this.currentByte == -1; }
        }

        public bool MoreData
        {
            get { return !(this.bitOffset == 0) && !(this.currentByte == -1); }
        }

        internal virtual void SetStream(Stream stream)
        {
            this.stream = stream;
        }

        public virtual int ReadBits(int bitCount)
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
                // mux;
                data = this.currentByte & ((1 << this.bitOffset) - 1);
                bitCount -= this.bitOffset;

                for (this.bitOffset = 0; bitCount > 8; bitCount -= 8)
                {
                    data = (data << 8) | (byte)this.stream.ReadByte();
                }

                if (bitCount > 0)
                {
                    this.currentByte = (int)this.stream.ReadByte();
                    this.bitOffset = 8 - bitCount;
                    data = (data << bitCount) | (this.currentByte >> this.bitOffset);
                }
            }

            return data;
        }
    }
}

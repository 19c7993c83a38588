using System;
using System.IO;

using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Baseline and progressive Huffman JPEG decoder (ITU-T T.81) used by the DCTDecode filter: all sampling factors,
    /// restart intervals, Adobe APP14 colour transforms. Arithmetic-coded and lossless JPEGs are reported as unsupported.
    /// </summary>
    internal sealed class JpegDecoder
    {
        private static readonly int[] ZigZag =
        {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21,
            28, 35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61,
            54, 47, 55, 62, 63
        };

        private static readonly double[,] Cosines = CreateCosines();

        private readonly int[][] quantTables = new int[4][];
        private readonly Huffman[] dcTables = new Huffman[4];
        private readonly Huffman[] acTables = new Huffman[4];
        private Component[] components;
        private bool progressive;
        private int restartInterval;
        private int adobeTransform = -1;
        private int mcusPerLine;
        private int mcusPerColumn;
        private int maxH;
        private int maxV;
        private byte[] data;
        private int position;

        internal int Width { get; private set; }

        internal int Height { get; private set; }

        internal int ComponentCount
        {
            get { return this.components == null ? 0 : this.components.Length; }
        }

        internal bool HasAdobeMarker
        {
            get { return this.adobeTransform >= 0; }
        }

        /// <summary>
        /// Reads and entropy-decodes the whole file.
        /// </summary>
        internal void Read(Stream stream)
        {
            try
            {
                this.ReadFile(stream);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                throw new PdfInvalidDataException("Invalid JPEG image data.", e);
            }
        }

        private void ReadFile(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            this.data = copy.ToArray();
            this.position = 0;

            if (this.ReadU8() != 0xFF || this.ReadU8() != 0xD8)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, start of image marker is missing.");
            }

            while (this.position < this.data.Length)
            {
                int marker = this.NextMarker();
                if (marker < 0 || marker == 0xD9)
                {
                    break;
                }

                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    continue;
                }

                int length = this.ReadU16() - 2;
                if (length < 0 || this.position + length > this.data.Length)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, bad segment length.");
                }

                int end = this.position + length;
                switch (marker)
                {
                    case 0xC0:
                    case 0xC1:
                    case 0xC2:
                        this.progressive = marker == 0xC2;
                        this.ReadFrame();
                        break;
                    case 0xC3:
                    case 0xC5:
                    case 0xC6:
                    case 0xC7:
                    case 0xC9:
                    case 0xCA:
                    case 0xCB:
                    case 0xCD:
                    case 0xCE:
                    case 0xCF:
                        throw new PdfUnsupportedDataException("Lossless, hierarchical and arithmetic-coded JPEG images are not supported.");
                    case 0xC4:
                        this.ReadHuffmanTables(end);
                        break;
                    case 0xDB:
                        this.ReadQuantizationTables(end);
                        break;
                    case 0xDD:
                        this.restartInterval = this.ReadU16();
                        break;
                    case 0xEE:
                        if (length >= 12 && this.data[this.position] == 'A' && this.data[this.position + 1] == 'd')
                        {
                            this.adobeTransform = this.data[this.position + 11];
                        }

                        break;
                    case 0xDA:
                        this.ReadScan();
                        continue;
                }

                this.position = end;
            }

            if (this.components == null)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, frame header is missing.");
            }
        }

        /// <summary>
        /// Returns the samples, components interleaved, after the inverse DCT, upsampling and colour transform.
        /// </summary>
        internal byte[] GetSamples()
        {
            int n = this.components.Length;
            byte[][] planes = new byte[n][];
            for (int c = 0; c < n; c++)
            {
                planes[c] = this.BuildPlane(this.components[c]);
            }

            byte[] result = new byte[this.Width * this.Height * n];
            for (int y = 0; y < this.Height; y++)
            {
                for (int c = 0; c < n; c++)
                {
                    Component component = this.components[c];
                    int planeWidth = component.BlocksPerLineForMcu * 8;
                    int sy = y * component.V / this.maxV;
                    int row = sy * planeWidth;
                    for (int x = 0; x < this.Width; x++)
                    {
                        int sx = x * component.H / this.maxH;
                        result[(y * this.Width + x) * n + c] = planes[c][row + sx];
                    }
                }
            }

            bool transform = n == 3 ? this.adobeTransform != 0 : n == 4 && this.adobeTransform == 2;
            if (n == 3 && this.adobeTransform < 0 && this.components[0].Id == 'R' && this.components[1].Id == 'G' && this.components[2].Id == 'B')
            {
                transform = false;
            }

            if (transform)
            {
                for (int i = 0; i < result.Length; i += n)
                {
                    double yy = result[i];
                    double cb = result[i + 1] - 128;
                    double cr = result[i + 2] - 128;
                    int r = Clamp(yy + 1.402 * cr);
                    int g = Clamp(yy - 0.344136 * cb - 0.714136 * cr);
                    int b = Clamp(yy + 1.772 * cb);
                    if (n == 4)
                    {
                        // YCCK: the transform gives inverted CMY
                        r = 255 - r;
                        g = 255 - g;
                        b = 255 - b;
                    }

                    result[i] = (byte)r;
                    result[i + 1] = (byte)g;
                    result[i + 2] = (byte)b;
                }
            }

            return result;
        }

        private void ReadFrame()
        {
            if (this.ReadU8() != 8)
            {
                throw new PdfUnsupportedDataException("Only 8-bit JPEG images are supported.");
            }

            this.Height = this.ReadU16();
            this.Width = this.ReadU16();
            int count = this.ReadU8();
            this.components = new Component[count];
            this.maxH = 1;
            this.maxV = 1;
            for (int i = 0; i < count; i++)
            {
                Component component = new Component();
                component.Id = this.ReadU8();
                int sampling = this.ReadU8();
                component.H = Math.Max(1, sampling >> 4);
                component.V = Math.Max(1, sampling & 15);
                component.QuantTable = this.ReadU8() & 3;
                this.maxH = Math.Max(this.maxH, component.H);
                this.maxV = Math.Max(this.maxV, component.V);
                this.components[i] = component;
            }

            if (this.Width <= 0 || this.Height <= 0 || (long)this.Width * this.Height > (1L << 28) || count == 0 || count > 4)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, bad size or component count.");
            }

            this.mcusPerLine = (this.Width + 8 * this.maxH - 1) / (8 * this.maxH);
            this.mcusPerColumn = (this.Height + 8 * this.maxV - 1) / (8 * this.maxV);
            foreach (Component component in this.components)
            {
                int componentWidth = (this.Width * component.H + this.maxH - 1) / this.maxH;
                int componentHeight = (this.Height * component.V + this.maxV - 1) / this.maxV;
                component.BlocksPerLine = (componentWidth + 7) / 8;
                component.BlocksPerColumn = (componentHeight + 7) / 8;
                component.BlocksPerLineForMcu = this.mcusPerLine * component.H;
                component.BlocksPerColumnForMcu = this.mcusPerColumn * component.V;
                component.Coefficients = new short[component.BlocksPerLineForMcu * component.BlocksPerColumnForMcu * 64];
            }
        }

        private void ReadHuffmanTables(int end)
        {
            while (this.position < end)
            {
                int info = this.ReadU8();
                byte[] counts = new byte[16];
                int total = 0;
                for (int i = 0; i < 16; i++)
                {
                    counts[i] = this.ReadU8AsByte();
                    total += counts[i];
                }

                byte[] symbols = new byte[total];
                for (int i = 0; i < total; i++)
                {
                    symbols[i] = this.ReadU8AsByte();
                }

                Huffman table = new Huffman(counts, symbols);
                if ((info >> 4) == 0)
                {
                    this.dcTables[info & 3] = table;
                }
                else
                {
                    this.acTables[info & 3] = table;
                }
            }
        }

        private void ReadQuantizationTables(int end)
        {
            while (this.position < end)
            {
                int info = this.ReadU8();
                int[] table = new int[64];
                for (int i = 0; i < 64; i++)
                {
                    table[ZigZag[i]] = (info >> 4) == 0 ? this.ReadU8() : this.ReadU16();
                }

                this.quantTables[info & 3] = table;
            }
        }

        private void ReadScan()
        {
            if (this.components == null)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, scan before frame header.");
            }

            int count = this.ReadU8();
            Component[] scanComponents = new Component[count];
            for (int i = 0; i < count; i++)
            {
                int id = this.ReadU8();
                int tables = this.ReadU8();
                Component component = Array.Find(this.components, c => c.Id == id);
                if (component == null)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, scan refers to an unknown component.");
                }

                component.DcTable = this.dcTables[(tables >> 4) & 3];
                component.AcTable = this.acTables[tables & 3];
                scanComponents[i] = component;
            }

            int spectralStart = this.ReadU8();
            int spectralEnd = this.ReadU8();
            int approximation = this.ReadU8();
            ScanDecoder scan = new ScanDecoder(this.data, this.position)
            {
                SpectralStart = spectralStart,
                SpectralEnd = spectralEnd,
                SuccessiveHigh = approximation >> 4,
                SuccessiveLow = approximation & 15,
                Progressive = this.progressive
            };

            this.position = scan.Decode(scanComponents, this.mcusPerLine, this.mcusPerColumn, this.restartInterval);
        }

        private byte[] BuildPlane(Component component)
        {
            int[] quant = this.quantTables[component.QuantTable] ?? new int[64];
            int lineWidth = component.BlocksPerLineForMcu * 8;
            byte[] plane = new byte[lineWidth * component.BlocksPerColumnForMcu * 8];
            double[] block = new double[64];
            double[] temp = new double[64];
            for (int row = 0; row < component.BlocksPerColumnForMcu; row++)
            {
                for (int col = 0; col < component.BlocksPerLineForMcu; col++)
                {
                    int offset = (row * component.BlocksPerLineForMcu + col) * 64;
                    for (int i = 0; i < 64; i++)
                    {
                        block[i] = component.Coefficients[offset + i] * quant[i];
                    }

                    InverseDct(block, temp);
                    for (int y = 0; y < 8; y++)
                    {
                        for (int x = 0; x < 8; x++)
                        {
                            plane[(row * 8 + y) * lineWidth + col * 8 + x] = (byte)Clamp(block[y * 8 + x] + 128);
                        }
                    }
                }
            }

            return plane;
        }

        private static void InverseDct(double[] block, double[] temp)
        {
            // rows: temp[y,x] = sum_u C(u) F(y,u) cos((2x+1)u pi/16) / 2
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    double sum = 0;
                    for (int u = 0; u < 8; u++)
                    {
                        sum += Cosines[x, u] * block[y * 8 + u];
                    }

                    temp[y * 8 + x] = sum / 2;
                }
            }

            for (int x = 0; x < 8; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    double sum = 0;
                    for (int v = 0; v < 8; v++)
                    {
                        sum += Cosines[y, v] * temp[v * 8 + x];
                    }

                    block[y * 8 + x] = sum / 2;
                }
            }
        }

        private static double[,] CreateCosines()
        {
            double[,] table = new double[8, 8];
            for (int x = 0; x < 8; x++)
            {
                for (int u = 0; u < 8; u++)
                {
                    table[x, u] = (u == 0 ? 1 / Math.Sqrt(2) : 1) * Math.Cos((2 * x + 1) * u * Math.PI / 16);
                }
            }

            return table;
        }

        private static int Clamp(double value)
        {
            int v = (int)Math.Round(value);
            return v < 0 ? 0 : (v > 255 ? 255 : v);
        }

        private int NextMarker()
        {
            while (this.position < this.data.Length && this.data[this.position] != 0xFF)
            {
                this.position++;
            }

            while (this.position < this.data.Length && this.data[this.position] == 0xFF)
            {
                this.position++;
            }

            return this.position < this.data.Length ? this.data[this.position++] : -1;
        }

        private int ReadU8()
        {
            if (this.position >= this.data.Length)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, unexpected end of data.");
            }

            return this.data[this.position++];
        }

        private byte ReadU8AsByte()
        {
            return (byte)this.ReadU8();
        }

        private int ReadU16()
        {
            return (this.ReadU8() << 8) | this.ReadU8();
        }

        private sealed class Component
        {
            internal int Id;
            internal int H;
            internal int V;
            internal int QuantTable;
            internal int BlocksPerLine;
            internal int BlocksPerColumn;
            internal int BlocksPerLineForMcu;
            internal int BlocksPerColumnForMcu;
            internal short[] Coefficients;
            internal Huffman DcTable;
            internal Huffman AcTable;
            internal int Prediction;
        }

        /// <summary>
        /// Canonical Huffman table: largest code and first symbol index per code length.
        /// </summary>
        private sealed class Huffman
        {
            internal readonly int[] MaxCode = new int[18];
            internal readonly int[] ValueOffset = new int[17];
            internal readonly byte[] Symbols;

            internal Huffman(byte[] counts, byte[] symbols)
            {
                this.Symbols = symbols;
                int code = 0;
                int k = 0;
                for (int length = 1; length <= 16; length++)
                {
                    this.ValueOffset[length] = k - code;
                    code += counts[length - 1];
                    k += counts[length - 1];
                    this.MaxCode[length] = counts[length - 1] > 0 ? code - 1 : -1;
                    code <<= 1;
                }

                this.MaxCode[17] = int.MaxValue;
            }
        }

        /// <summary>
        /// Entropy decoding of one scan.
        /// </summary>
        private sealed class ScanDecoder
        {
            private readonly byte[] data;
            private int position;
            private int bitBuffer;
            private int bitCount;
            private int eobRun;

            internal ScanDecoder(byte[] data, int position)
            {
                this.data = data;
                this.position = position;
            }

            internal int SpectralStart;
            internal int SpectralEnd;
            internal int SuccessiveHigh;
            internal int SuccessiveLow;
            internal bool Progressive;

            /// <summary>
            /// Decodes the scan; returns the position of the marker that follows it.
            /// </summary>
            internal int Decode(Component[] scanComponents, int mcusPerLine, int mcusPerColumn, int restartInterval)
            {
                foreach (Component component in scanComponents)
                {
                    component.Prediction = 0;
                }

                bool single = scanComponents.Length == 1;
                int total = single
                    ? scanComponents[0].BlocksPerLine * scanComponents[0].BlocksPerColumn
                    : mcusPerLine * mcusPerColumn;
                int interval = restartInterval > 0 ? restartInterval : total;

                int unit = 0;
                while (unit < total)
                {
                    for (int i = 0; i < interval && unit < total; i++, unit++)
                    {
                        if (single)
                        {
                            Component component = scanComponents[0];
                            int row = unit / component.BlocksPerLine;
                            int col = unit % component.BlocksPerLine;
                            this.DecodeBlock(component, (row * component.BlocksPerLineForMcu + col) * 64);
                        }
                        else
                        {
                            int mcuRow = unit / mcusPerLine;
                            int mcuCol = unit % mcusPerLine;
                            foreach (Component component in scanComponents)
                            {
                                for (int v = 0; v < component.V; v++)
                                {
                                    for (int h = 0; h < component.H; h++)
                                    {
                                        int row = mcuRow * component.V + v;
                                        int col = mcuCol * component.H + h;
                                        this.DecodeBlock(component, (row * component.BlocksPerLineForMcu + col) * 64);
                                    }
                                }
                            }
                        }
                    }

                    // restart marker: realign and reset predictions
                    this.bitCount = 0;
                    this.bitBuffer = 0;
                    this.eobRun = 0;
                    foreach (Component component in scanComponents)
                    {
                        component.Prediction = 0;
                    }

                    if (unit < total)
                    {
                        this.SkipToMarker();
                        if (this.position + 1 < this.data.Length && this.data[this.position] == 0xFF &&
                            this.data[this.position + 1] >= 0xD0 && this.data[this.position + 1] <= 0xD7)
                        {
                            this.position += 2;
                        }
                    }
                }

                this.SkipToMarker();
                return this.position;
            }

            private void SkipToMarker()
            {
                while (this.position + 1 < this.data.Length &&
                       !(this.data[this.position] == 0xFF && this.data[this.position + 1] != 0 && this.data[this.position + 1] != 0xFF))
                {
                    this.position++;
                }
            }

            private void DecodeBlock(Component component, int offset)
            {
                short[] coefficients = component.Coefficients;
                if (!this.Progressive)
                {
                    int t = this.DecodeHuffman(component.DcTable);
                    int diff = t == 0 ? 0 : this.ReceiveExtend(t);
                    component.Prediction += diff;
                    coefficients[offset] = (short)component.Prediction;
                    int k = 1;
                    while (k < 64)
                    {
                        int rs = this.DecodeHuffman(component.AcTable);
                        int s = rs & 15;
                        int r = rs >> 4;
                        if (s == 0)
                        {
                            if (r < 15)
                            {
                                break;
                            }

                            k += 16;
                            continue;
                        }

                        k += r;
                        if (k > 63)
                        {
                            break;
                        }

                        coefficients[offset + ZigZag[k]] = (short)this.ReceiveExtend(s);
                        k++;
                    }

                    return;
                }

                if (this.SpectralStart == 0)
                {
                    if (this.SuccessiveHigh == 0)
                    {
                        int t = this.DecodeHuffman(component.DcTable);
                        int diff = t == 0 ? 0 : this.ReceiveExtend(t);
                        component.Prediction += diff;
                        coefficients[offset] = (short)(component.Prediction << this.SuccessiveLow);
                    }
                    else if (this.ReadBit() != 0)
                    {
                        coefficients[offset] |= (short)(1 << this.SuccessiveLow);
                    }

                    return;
                }

                if (this.SuccessiveHigh == 0)
                {
                    this.DecodeAcFirst(component, coefficients, offset);
                }
                else
                {
                    this.DecodeAcRefine(component, coefficients, offset);
                }
            }

            private void DecodeAcFirst(Component component, short[] coefficients, int offset)
            {
                if (this.eobRun > 0)
                {
                    this.eobRun--;
                    return;
                }

                int k = this.SpectralStart;
                while (k <= this.SpectralEnd)
                {
                    int rs = this.DecodeHuffman(component.AcTable);
                    int s = rs & 15;
                    int r = rs >> 4;
                    if (s == 0)
                    {
                        if (r < 15)
                        {
                            this.eobRun = (1 << r) - 1;
                            if (r > 0)
                            {
                                this.eobRun += this.ReceiveBits(r);
                            }

                            break;
                        }

                        k += 16;
                        continue;
                    }

                    k += r;
                    if (k > 63)
                    {
                        break;
                    }

                    coefficients[offset + ZigZag[k]] = (short)(this.ReceiveExtend(s) * (1 << this.SuccessiveLow));
                    k++;
                }
            }

            private void DecodeAcRefine(Component component, short[] coefficients, int offset)
            {
                int p1 = 1 << this.SuccessiveLow;
                int m1 = -1 << this.SuccessiveLow;
                int k = this.SpectralStart;
                if (this.eobRun <= 0)
                {
                    for (; k <= this.SpectralEnd; k++)
                    {
                        int rs = this.DecodeHuffman(component.AcTable);
                        int s = rs & 15;
                        int r = rs >> 4;
                        int value = 0;
                        if (s == 0)
                        {
                            if (r < 15)
                            {
                                this.eobRun = 1 << r;
                                if (r > 0)
                                {
                                    this.eobRun += this.ReceiveBits(r);
                                }

                                break;
                            }
                        }
                        else
                        {
                            value = this.ReadBit() != 0 ? p1 : m1;
                        }

                        while (k <= this.SpectralEnd)
                        {
                            int z = offset + ZigZag[k];
                            if (coefficients[z] != 0)
                            {
                                if (this.ReadBit() != 0 && (coefficients[z] & p1) == 0)
                                {
                                    coefficients[z] = (short)(coefficients[z] >= 0 ? coefficients[z] + p1 : coefficients[z] + m1);
                                }
                            }
                            else
                            {
                                if (r == 0)
                                {
                                    if (value != 0)
                                    {
                                        coefficients[z] = (short)value;
                                    }

                                    break;
                                }

                                r--;
                            }

                            k++;
                        }
                    }
                }

                if (this.eobRun > 0)
                {
                    for (; k <= this.SpectralEnd; k++)
                    {
                        int z = offset + ZigZag[k];
                        if (coefficients[z] != 0 && this.ReadBit() != 0 && (coefficients[z] & p1) == 0)
                        {
                            coefficients[z] = (short)(coefficients[z] >= 0 ? coefficients[z] + p1 : coefficients[z] + m1);
                        }
                    }

                    this.eobRun--;
                }
            }

            private int DecodeHuffman(Huffman table)
            {
                if (table == null)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, missing Huffman table.");
                }

                int code = this.ReadBit();
                int length = 1;
                while (code > table.MaxCode[length])
                {
                    code = (code << 1) | this.ReadBit();
                    length++;
                    if (length > 16)
                    {
                        throw new PdfInvalidDataException("Invalid JPEG image, bad Huffman code.");
                    }
                }

                int index = table.ValueOffset[length] + code;
                return index >= 0 && index < table.Symbols.Length ? table.Symbols[index] : 0;
            }

            private int ReceiveBits(int count)
            {
                int value = 0;
                for (int i = 0; i < count; i++)
                {
                    value = (value << 1) | this.ReadBit();
                }

                return value;
            }

            private int ReceiveExtend(int count)
            {
                int value = this.ReceiveBits(count);
                return value < (1 << (count - 1)) ? value - (1 << count) + 1 : value;
            }

            private int ReadBit()
            {
                if (this.bitCount == 0)
                {
                    if (this.position >= this.data.Length)
                    {
                        return 0;
                    }

                    int b = this.data[this.position];
                    if (b == 0xFF)
                    {
                        int next = this.position + 1 < this.data.Length ? this.data[this.position + 1] : 0;
                        if (next == 0)
                        {
                            this.position += 2;
                        }
                        else
                        {
                            // a marker: pad with zero bits without consuming it
                            return 0;
                        }
                    }
                    else
                    {
                        this.position++;
                    }

                    this.bitBuffer = b;
                    this.bitCount = 8;
                }

                this.bitCount--;
                return (this.bitBuffer >> this.bitCount) & 1;
            }
        }
    }
}

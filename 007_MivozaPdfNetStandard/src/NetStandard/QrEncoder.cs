using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard {

    /// <summary>
    /// QR Code symbol encoder (ISO/IEC 18004): one byte-mode segment, optionally preceded by an ECI designator,
    /// in the smallest version that holds it at the requested error correction level; Reed-Solomon error correction
    /// over GF(256), block interleaving, function patterns and the data mask with the lowest penalty.
    /// </summary>
    internal class QrEncoder {

        // Indexed by error correction level (0 = L, 1 = M, 2 = Q, 3 = H), then by version (index 0 unused).
        private static readonly int[][] eccCodewordsPerBlock = new int[][] {
            new int[] { -1,  7, 10, 15, 20, 26, 18, 20, 24, 30, 18, 20, 24, 26, 30, 22, 24, 28, 30, 28, 28, 28, 28, 30, 30, 26, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
            new int[] { -1, 10, 16, 26, 18, 24, 16, 18, 22, 22, 26, 30, 22, 22, 24, 24, 28, 28, 26, 26, 26, 26, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28, 28 },
            new int[] { -1, 13, 22, 18, 26, 18, 24, 18, 22, 20, 24, 28, 26, 24, 20, 30, 24, 28, 28, 26, 30, 28, 30, 30, 30, 30, 28, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 },
            new int[] { -1, 17, 28, 22, 16, 22, 28, 26, 26, 24, 28, 24, 28, 22, 24, 24, 30, 28, 28, 26, 28, 30, 24, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30 }
        };

        private static readonly int[][] errorCorrectionBlocks = new int[][] {
            new int[] { -1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 4, 4, 4, 4, 4, 6, 6, 6, 6, 7, 8, 8, 9, 9, 10, 12, 12, 12, 13, 14, 15, 16, 17, 18, 19, 19, 20, 21, 22, 24, 25 },
            new int[] { -1, 1, 1, 1, 2, 2, 4, 4, 4, 5, 5, 5, 8, 9, 9, 10, 10, 11, 13, 14, 16, 17, 17, 18, 20, 21, 23, 25, 26, 28, 29, 31, 33, 35, 37, 38, 40, 43, 45, 47, 49 },
            new int[] { -1, 1, 1, 2, 2, 4, 4, 6, 6, 8, 8, 8, 10, 12, 16, 12, 17, 16, 18, 21, 20, 23, 23, 25, 27, 29, 34, 34, 35, 38, 40, 43, 45, 48, 51, 53, 56, 59, 62, 65, 68 },
            new int[] { -1, 1, 1, 2, 4, 4, 4, 5, 6, 8, 8, 11, 11, 16, 16, 18, 16, 19, 21, 25, 25, 25, 34, 30, 32, 35, 37, 40, 42, 45, 48, 51, 54, 57, 60, 63, 66, 70, 74, 77, 81 }
        };

        // The two bits the format information gives each level (L = 01, M = 00, Q = 11, H = 10).
        private static readonly int[] formatLevelBits = new int[] { 1, 0, 3, 2 };

        private int version;
        private int size;
        private int mask;
        private bool[,] modules;
        private bool[,] isFunction;

        private QrEncoder(int version) {
            this.version = version;
            size = version * 4 + 17;
            modules = new bool[size, size];
            isFunction = new bool[size, size];
        }

        /// <summary>
        /// Gets the symbol version (1 to 40).
        /// </summary>
        internal int Version {
            get {
                return version;
            }
        }

        /// <summary>
        /// Gets the number of modules on each side of the symbol.
        /// </summary>
        internal int Size {
            get {
                return size;
            }
        }

        /// <summary>
        /// Gets the data mask applied (0 to 7).
        /// </summary>
        internal int Mask {
            get {
                return mask;
            }
        }

        /// <summary>
        /// Returns true when the module at column x, row y is dark.
        /// </summary>
        internal bool IsDark(int x, int y) {
            return modules[y, x];
        }

        /// <summary>
        /// Encodes the bytes as a QR Code symbol.
        /// </summary>
        /// <param name="data">The bytes to encode in byte mode.</param>
        /// <param name="eciDesignator">The ECI assignment number written before the data, or -1 for none.</param>
        /// <param name="level">The error correction level: 0 = L, 1 = M, 2 = Q, 3 = H.</param>
        /// <returns>The symbol, or null when the data does not fit in version 40 at that level.</returns>
        internal static QrEncoder Encode(byte[] data, int eciDesignator, int level) {
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            if (level < 0 || level > 3) {
                throw new ArgumentOutOfRangeException("level");
            }

            int version = 1;
            while (version <= 40 && GetSegmentBits(data.Length, eciDesignator, version) > GetDataCodewords(version, level) * 8) {
                version++;
            }

            if (version > 40) {
                return null;
            }

            byte[] dataCodewords = GetDataCodewords(data, eciDesignator, version, level);
            byte[] codewords = AddErrorCorrection(dataCodewords, version, level);

            QrEncoder symbol = new QrEncoder(version);
            symbol.DrawFunctionPatterns();
            symbol.DrawCodewords(codewords);
            symbol.ChooseMask(level);
            return symbol;
        }

        /// <summary>
        /// Gets the bits the segment takes: the optional ECI header, the byte mode indicator, the character count
        /// and the data.
        /// </summary>
        private static int GetSegmentBits(int length, int eciDesignator, int version) {
            int countBits = version < 10 ? 8 : 16;
            if (length >= (1 << countBits)) {
                return int.MaxValue;
            }

            return GetEciBits(eciDesignator) + 4 + countBits + length * 8;
        }

        private static int GetEciBits(int eciDesignator) {
            if (eciDesignator < 0) {
                return 0;
            }

            return 4 + (eciDesignator < 128 ? 8 : eciDesignator < 16384 ? 16 : 24);
        }

        /// <summary>
        /// Gets the number of modules left for data and error correction once the function patterns and the
        /// format and version information are placed.
        /// </summary>
        private static int GetRawDataModules(int version) {
            int result = (16 * version + 128) * version + 64;
            if (version >= 2) {
                int alignmentCount = version / 7 + 2;
                result -= (25 * alignmentCount - 10) * alignmentCount - 55;
                if (version >= 7) {
                    result -= 36;
                }
            }

            return result;
        }

        private static int GetDataCodewords(int version, int level) {
            return GetRawDataModules(version) / 8 - eccCodewordsPerBlock[level][version] * errorCorrectionBlocks[level][version];
        }

        /// <summary>
        /// Builds the data codewords: ECI header, byte mode segment, terminator, bit padding and pad codewords.
        /// </summary>
        private static byte[] GetDataCodewords(byte[] data, int eciDesignator, int version, int level) {
            List<bool> bits = new List<bool>();

            if (eciDesignator >= 0) {
                AppendBits(bits, 7, 4);
                if (eciDesignator < 128) {
                    AppendBits(bits, eciDesignator, 8);
                } else if (eciDesignator < 16384) {
                    AppendBits(bits, 2, 2);
                    AppendBits(bits, eciDesignator, 14);
                } else {
                    AppendBits(bits, 6, 3);
                    AppendBits(bits, eciDesignator, 21);
                }
            }

            AppendBits(bits, 4, 4);
            AppendBits(bits, data.Length, version < 10 ? 8 : 16);
            for (int i = 0; i < data.Length; i++) {
                AppendBits(bits, data[i], 8);
            }

            int capacity = GetDataCodewords(version, level) * 8;
            AppendBits(bits, 0, Math.Min(4, capacity - bits.Count));
            AppendBits(bits, 0, (8 - bits.Count % 8) % 8);

            byte[] result = new byte[capacity / 8];
            int index = 0;
            for (; index < bits.Count / 8; index++) {
                int value = 0;
                for (int j = 0; j < 8; j++) {
                    value = (value << 1) | (bits[index * 8 + j] ? 1 : 0);
                }

                result[index] = (byte)value;
            }

            for (bool even = true; index < result.Length; index++, even = !even) {
                result[index] = (byte)(even ? 0xEC : 0x11);
            }

            return result;
        }

        private static void AppendBits(List<bool> bits, int value, int count) {
            for (int i = count - 1; i >= 0; i--) {
                bits.Add(((value >> i) & 1) != 0);
            }
        }

        /// <summary>
        /// Splits the data codewords into blocks, appends each block's error correction codewords and interleaves
        /// the blocks.
        /// </summary>
        private static byte[] AddErrorCorrection(byte[] data, int version, int level) {
            int blockCount = errorCorrectionBlocks[level][version];
            int eccLength = eccCodewordsPerBlock[level][version];
            int rawCodewords = GetRawDataModules(version) / 8;
            int shortBlockCount = blockCount - rawCodewords % blockCount;
            int shortBlockLength = rawCodewords / blockCount;

            byte[] divisor = GetGeneratorPolynomial(eccLength);
            byte[][] blocks = new byte[blockCount][];
            for (int i = 0, offset = 0; i < blockCount; i++) {
                int dataLength = shortBlockLength - eccLength + (i < shortBlockCount ? 0 : 1);
                byte[] ecc = GetRemainder(data, offset, dataLength, divisor);

                // short blocks keep an unused slot so that all blocks interleave column by column
                byte[] block = new byte[shortBlockLength + 1];
                Array.Copy(data, offset, block, 0, dataLength);
                Array.Copy(ecc, 0, block, block.Length - eccLength, eccLength);
                blocks[i] = block;
                offset += dataLength;
            }

            byte[] result = new byte[rawCodewords];
            int index = 0;
            for (int i = 0; i < shortBlockLength + 1; i++) {
                for (int j = 0; j < blockCount; j++) {
                    if (i != shortBlockLength - eccLength || j >= shortBlockCount) {
                        result[index++] = blocks[j][i];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the coefficients of the generator polynomial (x - a^0)(x - a^1)...(x - a^(degree-1)), highest
        /// power first and without its leading 1.
        /// </summary>
        private static byte[] GetGeneratorPolynomial(int degree) {
            byte[] result = new byte[degree];
            result[degree - 1] = 1;

            int root = 1;
            for (int i = 0; i < degree; i++) {
                for (int j = 0; j < degree; j++) {
                    result[j] = (byte)Multiply(result[j], root);
                    if (j + 1 < degree) {
                        result[j] ^= result[j + 1];
                    }
                }

                root = Multiply(root, 2);
            }

            return result;
        }

        /// <summary>
        /// Gets the remainder of the data polynomial divided by the generator: the error correction codewords.
        /// </summary>
        private static byte[] GetRemainder(byte[] data, int offset, int length, byte[] divisor) {
            byte[] result = new byte[divisor.Length];
            for (int i = 0; i < length; i++) {
                int factor = data[offset + i] ^ result[0];
                Array.Copy(result, 1, result, 0, result.Length - 1);
                result[result.Length - 1] = 0;
                for (int j = 0; j < result.Length; j++) {
                    result[j] ^= (byte)Multiply(divisor[j], factor);
                }
            }

            return result;
        }

        /// <summary>
        /// Multiplies two elements of GF(256) built on x^8 + x^4 + x^3 + x^2 + 1.
        /// </summary>
        private static int Multiply(int x, int y) {
            int z = 0;
            for (int i = 7; i >= 0; i--) {
                z = (z << 1) ^ ((z >> 7) * 0x11D);
                z ^= ((y >> i) & 1) * x;
            }

            return z;
        }

        private void SetFunctionModule(int x, int y, bool dark) {
            modules[y, x] = dark;
            isFunction[y, x] = true;
        }

        /// <summary>
        /// Draws the finder, separator, timing and alignment patterns and reserves the format and version areas.
        /// </summary>
        private void DrawFunctionPatterns() {
            for (int i = 0; i < size; i++) {
                SetFunctionModule(6, i, i % 2 == 0);
                SetFunctionModule(i, 6, i % 2 == 0);
            }

            DrawFinderPattern(3, 3);
            DrawFinderPattern(size - 4, 3);
            DrawFinderPattern(3, size - 4);

            int[] positions = GetAlignmentPatternPositions();
            int count = positions.Length;
            for (int i = 0; i < count; i++) {
                for (int j = 0; j < count; j++) {
                    if ((i == 0 && j == 0) || (i == 0 && j == count - 1) || (i == count - 1 && j == 0)) {
                        continue;
                    }

                    DrawAlignmentPattern(positions[i], positions[j]);
                }
            }

            // reserve the format areas now; their bits are written once the mask is chosen
            DrawFormatBits(0, 0);
            DrawVersionBits();
        }

        private void DrawFinderPattern(int centerX, int centerY) {
            for (int dy = -4; dy <= 4; dy++) {
                for (int dx = -4; dx <= 4; dx++) {
                    int x = centerX + dx;
                    int y = centerY + dy;
                    if (x < 0 || x >= size || y < 0 || y >= size) {
                        continue;
                    }

                    int distance = Math.Max(Math.Abs(dx), Math.Abs(dy));
                    SetFunctionModule(x, y, distance != 2 && distance != 4);
                }
            }
        }

        private void DrawAlignmentPattern(int centerX, int centerY) {
            for (int dy = -2; dy <= 2; dy++) {
                for (int dx = -2; dx <= 2; dx++) {
                    SetFunctionModule(centerX + dx, centerY + dy, Math.Max(Math.Abs(dx), Math.Abs(dy)) != 1);
                }
            }
        }

        /// <summary>
        /// Gets the row/column centres of the alignment patterns for this version.
        /// </summary>
        private int[] GetAlignmentPatternPositions() {
            if (version == 1) {
                return new int[0];
            }

            int count = version / 7 + 2;
            int step = version == 32 ? 26 : (version * 4 + count * 2 + 1) / (count * 2 - 2) * 2;
            int[] result = new int[count];
            result[0] = 6;
            for (int i = count - 1, position = size - 7; i >= 1; i--, position -= step) {
                result[i] = position;
            }

            return result;
        }

        /// <summary>
        /// Writes both copies of the format information (level and mask, BCH protected) and the dark module.
        /// </summary>
        private void DrawFormatBits(int level, int mask) {
            int data = (formatLevelBits[level] << 3) | mask;
            int remainder = data;
            for (int i = 0; i < 10; i++) {
                remainder = (remainder << 1) ^ ((remainder >> 9) * 0x537);
            }

            int bits = ((data << 10) | remainder) ^ 0x5412;

            for (int i = 0; i <= 5; i++) {
                SetFunctionModule(8, i, GetBit(bits, i));
            }

            SetFunctionModule(8, 7, GetBit(bits, 6));
            SetFunctionModule(8, 8, GetBit(bits, 7));
            SetFunctionModule(7, 8, GetBit(bits, 8));
            for (int i = 9; i < 15; i++) {
                SetFunctionModule(14 - i, 8, GetBit(bits, i));
            }

            for (int i = 0; i < 8; i++) {
                SetFunctionModule(size - 1 - i, 8, GetBit(bits, i));
            }

            for (int i = 8; i < 15; i++) {
                SetFunctionModule(8, size - 15 + i, GetBit(bits, i));
            }

            SetFunctionModule(8, size - 8, true);
        }

        /// <summary>
        /// Writes both copies of the version information (versions 7 and up).
        /// </summary>
        private void DrawVersionBits() {
            if (version < 7) {
                return;
            }

            int remainder = version;
            for (int i = 0; i < 12; i++) {
                remainder = (remainder << 1) ^ ((remainder >> 11) * 0x1F25);
            }

            int bits = (version << 12) | remainder;
            for (int i = 0; i < 18; i++) {
                bool bit = GetBit(bits, i);
                int a = size - 11 + i % 3;
                int b = i / 3;
                SetFunctionModule(a, b, bit);
                SetFunctionModule(b, a, bit);
            }
        }

        private static bool GetBit(int value, int index) {
            return ((value >> index) & 1) != 0;
        }

        /// <summary>
        /// Places the codewords in two-module columns, zigzagging up and down from the bottom right corner and
        /// skipping the function modules and the vertical timing pattern.
        /// </summary>
        private void DrawCodewords(byte[] codewords) {
            int index = 0;
            int bitCount = codewords.Length * 8;
            for (int right = size - 1; right >= 1; right -= 2) {
                if (right == 6) {
                    right = 5;
                }

                bool upward = ((right + 1) & 2) == 0;
                for (int vertical = 0; vertical < size; vertical++) {
                    int y = upward ? size - 1 - vertical : vertical;
                    for (int j = 0; j < 2; j++) {
                        int x = right - j;
                        if (!isFunction[y, x] && index < bitCount) {
                            modules[y, x] = GetBit(codewords[index >> 3], 7 - (index & 7));
                            index++;
                        }
                    }
                }
            }
        }

        private static bool IsMasked(int mask, int x, int y) {
            switch (mask) {
                case 0: return (x + y) % 2 == 0;
                case 1: return y % 2 == 0;
                case 2: return x % 3 == 0;
                case 3: return (x + y) % 3 == 0;
                case 4: return (x / 3 + y / 2) % 2 == 0;
                case 5: return x * y % 2 + x * y % 3 == 0;
                case 6: return (x * y % 2 + x * y % 3) % 2 == 0;
                default: return ((x + y) % 2 + x * y % 3) % 2 == 0;
            }
        }

        /// <summary>
        /// Inverts the data modules the mask pattern selects (applying it twice removes it).
        /// </summary>
        private void ApplyMask(int mask) {
            for (int y = 0; y < size; y++) {
                for (int x = 0; x < size; x++) {
                    if (!isFunction[y, x] && IsMasked(mask, x, y)) {
                        modules[y, x] = !modules[y, x];
                    }
                }
            }
        }

        /// <summary>
        /// Tries the eight masks and keeps the one with the lowest penalty.
        /// </summary>
        private void ChooseMask(int level) {
            int bestMask = 0;
            int bestPenalty = int.MaxValue;
            for (int candidate = 0; candidate < 8; candidate++) {
                ApplyMask(candidate);
                DrawFormatBits(level, candidate);
                int penalty = GetPenalty();
                if (penalty < bestPenalty) {
                    bestMask = candidate;
                    bestPenalty = penalty;
                }

                ApplyMask(candidate);
            }

            mask = bestMask;
            ApplyMask(mask);
            DrawFormatBits(level, mask);
        }

        /// <summary>
        /// Scores the symbol by the four penalty rules: runs of five or more modules of one colour, 2x2 blocks of
        /// one colour, finder-like 1:1:3:1:1 patterns beside four light modules, and imbalance of dark and light.
        /// </summary>
        private int GetPenalty() {
            int penalty = 0;

            for (int line = 0; line < size; line++) {
                int rowRun = 1;
                int columnRun = 1;
                for (int i = 1; i <= size; i++) {
                    if (i < size && modules[line, i] == modules[line, i - 1]) {
                        rowRun++;
                    } else {
                        if (rowRun >= 5) {
                            penalty += 3 + rowRun - 5;
                        }

                        rowRun = 1;
                    }

                    if (i < size && modules[i, line] == modules[i - 1, line]) {
                        columnRun++;
                    } else {
                        if (columnRun >= 5) {
                            penalty += 3 + columnRun - 5;
                        }

                        columnRun = 1;
                    }
                }
            }

            for (int y = 0; y < size - 1; y++) {
                for (int x = 0; x < size - 1; x++) {
                    bool color = modules[y, x];
                    if (color == modules[y, x + 1] && color == modules[y + 1, x] && color == modules[y + 1, x + 1]) {
                        penalty += 3;
                    }
                }
            }

            for (int y = 0; y < size; y++) {
                for (int x = 0; x < size; x++) {
                    if (IsFinderLike(x, y, 1, 0)) {
                        penalty += 40;
                    }

                    if (IsFinderLike(x, y, 0, 1)) {
                        penalty += 40;
                    }
                }
            }

            int dark = 0;
            for (int y = 0; y < size; y++) {
                for (int x = 0; x < size; x++) {
                    if (modules[y, x]) {
                        dark++;
                    }
                }
            }

            int total = size * size;
            penalty += Math.Abs(dark * 2 - total) * 10 / total * 10;

            return penalty;
        }

        /// <summary>
        /// Returns true when dark-light-dark-dark-dark-light-dark starts at (x, y) in the given direction with four
        /// light modules (or the symbol edge) before or after it.
        /// </summary>
        private bool IsFinderLike(int x, int y, int dx, int dy) {
            int endX = x + 6 * dx;
            int endY = y + 6 * dy;
            if (endX >= size || endY >= size) {
                return false;
            }

            for (int i = 0; i < 7; i++) {
                bool expected = i != 1 && i != 5;
                if (modules[y + i * dy, x + i * dx] != expected) {
                    return false;
                }
            }

            return IsLightRun(x - 4 * dx, y - 4 * dy, dx, dy) || IsLightRun(x + 7 * dx, y + 7 * dy, dx, dy);
        }

        private bool IsLightRun(int x, int y, int dx, int dy) {
            for (int i = 0; i < 4; i++) {
                int px = x + i * dx;
                int py = y + i * dy;
                if (px >= 0 && px < size && py >= 0 && py < size && modules[py, px]) {
                    return false;
                }
            }

            return true;
        }
    }
}

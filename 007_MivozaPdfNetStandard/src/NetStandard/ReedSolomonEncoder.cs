/*
 * Computes Reed-Solomon error-correction symbols over a Galois field defined by fieldSize and a
 * reducing polynomial. Each Encode call builds its own log and exp tables and forms the generator
 * polynomial from the powers exp[1] to exp[eccLength]. It then divides the data by that polynomial
 * with a shift register. The byte and short versions repeat the same steps for different symbol
 * widths.
 */
namespace Mivoza.Pdf.NetStandard {

    internal class ReedSolomonEncoder {

        protected ReedSolomonEncoder() {
        }
        /// <summary>
        /// Multiplies two field elements by adding their logarithms modulo fieldSize - 1. Zero has
        /// no logarithm, so it returns early and log[0] is never read here.
        /// </summary>
        private static int Multiply(int first, int second, int[] log, int[] exp, int fieldSize) {
            if ((first == 0) || (second == 0)) {
                return 0;
            }

            return exp[(log[first] + log[second]) % (fieldSize - 1)];
        }

        public static byte[] Encode(byte[] data, int eccLength, int fieldSize, int polynomial) {
            return Encode(data, data.Length, eccLength, fieldSize, polynomial);
        }

        public static byte[] Encode(byte[] data, int dataLength, int eccLength, int fieldSize, int polynomial) {
            int i, j, k;
            int[] log = new int[fieldSize];
            int[] exp = new int[fieldSize];

            log[0] = 1 - fieldSize;
            exp[0] = 1;

            // Doubling, then XOR-ing with the polynomial on overflow, lists the field's powers.
            // For example, fieldSize 8 and polynomial 11 give 1, 2, 4, 3, 6, 7, 5, then exp[7] =
            // 1. That last step sets log[1] to 7, which Multiply's modulo 7 absorbs.
            for (i = 1; i < fieldSize; i++) {
                exp[i] = exp[i - 1] * 2;

                if (exp[i] >= fieldSize) {
                    exp[i] = exp[i] ^ polynomial;
                }

                log[exp[i]] = i;
            }

            int[] generator = new int[eccLength + 1];

            generator[0] = 1;

            for (i = 1; i <= eccLength; i++) {
                generator[i] = 0;
            }

            for (i = 1; i <= eccLength; i++) {
                generator[i] = generator[i - 1];

                // Runs downward so that generator[j - 1] still holds its value from the previous
                // round when it is read.
                for (j = i - 1; j >= 1; j--) {
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], exp[i], log, exp, fieldSize);
                }

                generator[0] = Multiply(generator[0], exp[i], log, exp, fieldSize);
            }

            // The array is one entry longer than eccLength. ecc[eccLength] is never written, so it
            // stays zero and is shifted in as each data symbol is consumed.
            byte[] ecc = new byte[eccLength + 1];

            for (i = 0; i < dataLength; i++) {
                k = ecc[0] ^ data[i];

                for (j = 0; j < eccLength; j++) {
                    ecc[j] = (byte)(ecc[j + 1] ^ Multiply(k, generator[eccLength - j - 1], log, exp, fieldSize));
                }
            }

            return ecc;
        }

        public static short[] Encode(short[] data, int dataLength, int eccLength, int fieldSize, int polynomial) {
            int i, j, k;
            int[] log = new int[fieldSize];
            int[] exp = new int[fieldSize];

            log[0] = 1 - fieldSize;
            exp[0] = 1;

            for (i = 1; i < fieldSize; i++) {
                exp[i] = exp[i - 1] * 2;

                if (exp[i] >= fieldSize) {
                    exp[i] = exp[i] ^ polynomial;
                }

                log[exp[i]] = i;
            }

            int[] generator = new int[eccLength + 1];

            generator[0] = 1;

            for (i = 1; i <= eccLength; i++) {
                generator[i] = 0;
            }

            for (i = 1; i <= eccLength; i++) {
                generator[i] = generator[i - 1];

                for (j = i - 1; j >= 1; j--) {
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], exp[i], log, exp, fieldSize);
                }

                generator[0] = Multiply(generator[0], exp[i], log, exp, fieldSize);
            }

            short[] ecc = new short[eccLength + 1];

            for (i = 0; i < dataLength; i++) {
                k = ecc[0] ^ data[i];

                for (j = 0; j < eccLength; j++) {
                    ecc[j] = (short)(ecc[j + 1] ^ Multiply(k, generator[eccLength - j - 1], log, exp, fieldSize));
                }
            }

            return ecc;
        }
    }
}

/*
 * Rebuilds a pattern from a parsed dictionary. Only PatternType 1 is handled: PaintType 1 gives a
 * colored tiling pattern and PaintType 2 an uncolored one, each wrapping the same stream as a form
 * XObject. Anything else, including a missing key read as 0, returns null.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents PDF pattern.
    /// </summary>
    public abstract class PdfPattern {
        protected PdfPattern() { }
        internal virtual PdfCosDictionaryContainer PatternDictionary {
            get {
                return null;
            }
        }
        internal static PdfPattern CreateFromDictionary(PdfCosDictionary dictionary) {
            PdfPattern result = null;
            int patternType = dictionary.GetKeyValueAsInt(PdfNames.PatternType, 0);
            switch (patternType) {
                case 1:
                    PdfFormXObject formXObj = new PdfFormXObject(dictionary as PdfCosStream);
                    int paintType = dictionary.GetKeyValueAsInt(PdfNames.PaintType, 0);
                    switch (paintType) {
                        case 1:
                            // The 1 by 1 size is overwritten on the next line by the parsed
                            // stream, so size, steps and matrix come from the file.
                            result = new PdfColoredTilingPattern(1, 1);
                            (result as PdfColoredTilingPattern).PatternContainer = formXObj;
                            break;
                        case 2:
                            result = new PdfUncoloredTilingPattern(1, 1);
                            (result as PdfUncoloredTilingPattern).PatternContainer = formXObj;
                            break;
                    }
                    break;
            }
            return result;
        }
    }
}

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Helpers for indirect objects. In this library an object is written as an indirect object
    /// ("n 0 obj ... endobj", referenced as "n 0 R") when it is a PdfCosDictionaryContainer.
    /// </summary>
    internal static class IndirectObjectHelper
    {
        /// <summary>
        /// Returns the dictionary as an indirect object: the dictionary itself when it already is one,
        /// otherwise a container holding the same entries.
        /// </summary>
        internal static PdfCosDictionary RegisterIndirectObject(PdfCosDictionary dictionary)
        {
            if (dictionary == null || dictionary is PdfCosDictionaryContainer)
            {
                return dictionary;
            }
            return new PdfCosDictionaryContainer(dictionary);
        }
    }
}

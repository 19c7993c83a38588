/*
 * Serves as an abstract base that owns the COS dictionary for derived 3D wrappers. The
 * parameterless constructor creates an empty container, which derived constructors fill through
 * their setters, while the internal constructor adopts an existing dictionary.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public abstract class Pdf3DEntity
    {
        PdfCosDictionary dictionary;
        public Pdf3DEntity()
        {
            dictionary = new PdfCosDictionaryContainer();
        }

        internal Pdf3DEntity(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }
    }
}

/*
 * Represents a 3D annotation whose stream and activation wrappers are kept in fields and mirrored
 * into the ViewProcess dictionary under the _3DD and _3DA keys. The reading constructor rebuilds
 * both wrappers from whatever entries the dictionary already holds. Each setter updates the field
 * and the dictionary entry together, so the two stay in step. Both constructors set the annotation
 * type to _3D.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Each field is null when its entry was absent or was not a dictionary at load time, or
        /// after null is assigned.
        /// </summary>
        Pdf3DStream stream;
        Pdf3DActivation activation;

        public Pdf3DAnnotation()
        {
            ViewProcess[PdfNames.Subtype] = PdfNames._3D;
            annotationType = PdfAnnotationType._3D;
        }

        internal Pdf3DAnnotation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
            // The `as` cast gives null for a missing entry or one of another type, which leaves
            // the stream field null instead of throwing.
            PdfCosDictionary streamDictionary = ViewProcess[PdfNames._3DD] as PdfCosDictionary;
            if (streamDictionary != null)
                stream = new Pdf3DStream(streamDictionary);
            PdfCosDictionary activationDictionary = ViewProcess[PdfNames._3DA] as PdfCosDictionary;
            if (activationDictionary != null)
                activation = new Pdf3DActivation(activationDictionary);
            annotationType = PdfAnnotationType._3D;
        }

        public Pdf3DStream Stream
        {
            get
            {
                return stream;
            }
            set
            {
                stream = value;
                // A null value writes null under _3DD, so the dictionary entry matches the cleared
                // field.
                if (stream != null)
                    ViewProcess[PdfNames._3DD] = stream.CosDictionary;
                else
                    ViewProcess[PdfNames._3DD] = null;
            }
        }

        public Pdf3DActivation Activation
        {
            get
            {
                return activation;
            }
            set
            {
                activation = value;
                // Works the same way as Stream: the field and the _3DA entry are always written
                // together.
                if (activation != null)
                    ViewProcess[PdfNames._3DA] = activation.CosDictionary;
                else
                    ViewProcess[PdfNames._3DA] = null;
            }
        }
    }
}

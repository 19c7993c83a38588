/*
 * A polygon annotation is a polyline subclass with its own subtype and type tag. A new one starts
 * with a 1×1 rectangle and a red RGB color and builds its appearance immediately. A loaded one
 * keeps its dictionary values.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfPolygonAnnotation : PdfPolylineAnnotation
    {
        public PdfPolygonAnnotation()
        {
            ViewProcess[Core.PdfNames.Subtype] = Core.PdfNames.Polygon;
            ViewProcess[Core.PdfNames.Rect] = new PdfCosArray(new double[4] { 0, 0, 1, 1 });
            ViewProcess[Core.PdfNames.C] = new PdfCosArray(new double[3] { 1, 0, 0 });
            annotationType = PdfAnnotationType.Polygon;
            CreateNormalAppearance();
        }

        internal PdfPolygonAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
            annotationType = PdfAnnotationType.Polygon;
        }
    }
}

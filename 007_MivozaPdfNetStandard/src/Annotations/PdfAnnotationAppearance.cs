using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Представляет XForm объект, который содержит внешний вид аннотации.
    /// </summary>
    public class PdfAnnotationAppearance : PdfFormXObject
    {
        /// <summary>
        /// Создает экземпляр класса PdfAnnotationAppearance.
        /// </summary>
        /// <param name="width">Ширина внешнего вида.</param>
        /// <param name="height">Высота внешнего вида.</param>
        public PdfAnnotationAppearance(double width, double height) : base(width, height) { }

        /// <summary>
        /// Создает экземпляр класса PdfAnnotationAppearance.
        /// </summary>
        /// <param name="propStoreID">COS-поток, ассоциированный с экземпляром класса PdfAnnotationAppearance.</param>
        internal PdfAnnotationAppearance(PdfCosStream propStoreID)
            : base(propStoreID)
        {
        }

        /// <summary>
        /// Получает или устанавливает поворот внешнего вида. При установке пересчитывает матрицу (Matrix) по BBox.
        /// </summary>
        internal virtual int Rotation
        {
            get
            {
                return 0;
            }
            set
            {
                double[] bbox = (ContentStreamContainer[PdfNames.BBox] as PdfCosArray).ToDoubleArray();
                double[] store = null;
                switch (value)
                {
                    case 0:
                        store = new double[] { 1, 0, 0, 1, -bbox[0], -bbox[1] };
                        break;
                    case 90:
                    case -270:
                        store = new double[] { 0, 1, -1, 0, bbox[3], -bbox[0] };
                        break;
                    case 180:
                    case -180:
                        store = new double[] { -1, 0, 0, -1, bbox[2], bbox[3] };
                        break;
                    case 270:
                    case -90:
                        store = new double[] { 0, -1, 1, 0, -bbox[1], bbox[2] };
                        break;
                }
                ContentStreamContainer[PdfNames.Matrix] = new PdfCosArray(store);
            }
        }
    }
}

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Представляет типизированную коллекцию аннотаций <see cref="PdfAnnotation" />, ассоциированных с <see cref="PdfPage" />.
    /// </summary>
    public class PdfAnnotationCollection : System.Collections.ObjectModel.Collection<PdfAnnotation>
    {
        private PdfPage PropStoreID;

        internal PdfAnnotationCollection(PdfPage caption)
        {
            this.PropStoreID = caption;
        }

        /// <summary>
        /// Вставляет аннотацию в коллекцию по определенному индексу.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newItem">Вставляемая аннотация.</param>
        protected override void InsertItem(int index, PdfAnnotation newItem)
        {
            // An annotation already in the collection is ignored, so no duplicate is added.
            if (IndexOf(newItem) == -1)
            {
                // The /Annots array is created on first use when the page dictionary lacks one.
                PdfCosArray annots = PropStoreID.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
                if (annots == null)
                {
                    annots = new PdfCosArray();
                    PropStoreID.ContentStreamContainer[PdfNames.Annots] = annots;
                }

                base.InsertItem(index, newItem);

                newItem.Page = PropStoreID;
                // Collection indices are used as /Annots indices, so both lists must keep the same
                // order.
                if (annots.IndexOf(newItem.ViewProcess) == -1)
                {
                    annots.Insert(index, newItem.ViewProcess);
                    // Sets /P so the annotation dictionary points back to its page.
                    newItem.ViewProcess[PdfNames.P] = PropStoreID.ContentStreamContainer;
                }
            }
        }

        /// <summary>
        /// Заменяет аннотацию по определенному индексу новой аннотацией.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="newItem">Новый элемент.</param>
        protected override void SetItem(int index, PdfAnnotation newItem)
        {
            // The replaced annotation is detached from the page before the new one takes its slot.
            this.Items[index].Page = null;
            base.SetItem(index, newItem);

            newItem.Page = this.PropStoreID;
            PdfCosArray annots = PropStoreID.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
            if (annots == null)
            {
                annots = new PdfCosArray();
                PropStoreID.ContentStreamContainer[PdfNames.Annots] = annots;
            }

            annots[index] = newItem.ViewProcess;
            newItem.ViewProcess[PdfNames.P] = PropStoreID.ContentStreamContainer;
        }

        /// <summary>
        /// Удаляет аннотацию по определенному индексу.
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            this.Items[index].Page = null;
            base.RemoveItem(index);
            (PropStoreID.ContentStreamContainer[PdfNames.Annots] as PdfCosArray).RemoveAt(index);
        }

        /// <summary>
        /// Очищает коллекцию аннотаций.
        /// </summary>
        protected override void ClearItems()
        {
            for (int i = this.Count - 1; i >= 0; i--)
            {
                // Back references are cleared before /Annots is dropped, while the items are still
                // reachable.
                this[i].ViewProcess[PdfNames.P] = null;
            }

            PropStoreID.ContentStreamContainer[PdfNames.Annots] = null;
            base.ClearItems();
        }

        /// <summary>
        /// Изменяет порядок аннотаций на странице. Указывает, какие аннотации отображаются поверх других.
        /// </summary>
        /// <param name="annotation">Аннотация для изменения порядка.</param>
        /// <param name="step">Шаг для изменения порядка.</param>
        /// <returns>Значение true, если порядок аннотации был изменен успешно; в противном случае – false.</returns>
        public bool MoveAnnotation(PdfAnnotation annotation, int step)
        {
            int x = this.IndexOf(annotation);
            // Rejects unknown annotations, a zero step and targets outside 0..Count-1; for
            // example, with x = 1 and Count = 4, only steps -1, 1 and 2 succeed.
            if (x == -1 || step == 0 || x + step < 0 && step < 0 || x + step >= this.Count && step > 0)
                return false;

            // The base methods are called directly so the overrides neither clear Page nor edit
            // /Annots; the array is reordered below to stay parallel with the collection.
            base.RemoveItem(x);
            base.InsertItem(x + step, annotation);

            PdfCosArray vessel = PropStoreID.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
            PdfCosObject object1 = vessel[x];
            vessel.RemoveAt(x);
            vessel.Insert(x + step, object1);
            return true;
        }
    }
}

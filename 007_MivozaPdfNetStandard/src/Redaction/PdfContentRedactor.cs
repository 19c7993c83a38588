/*
 * Collects redaction rectangles for one page, each with an optional fill color and a set of
 * content kinds. It applies them by rewriting the page's content streams through OutlineTable and
 * then painting filled rectangles for the areas that have a color. RedactArea applies at once
 * unless BeginRedaction was called; in that case areas accumulate until ApplyRedaction runs them
 * in one pass. The annotation methods take their rectangles from redaction annotations with no
 * fill color and both content kinds, then draw each annotation's overlay appearance onto the page
 * after the rewrite.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Redaction
{
    /// <summary>
    /// Represents a PDF page content redactor.
    /// </summary>
    public class PdfContentRedactor
    {
        private PdfPage page;

        /// <summary>
        /// Parallel lists: index i of each describes the same area.
        /// </summary>
        private List<PdfStandardRectangle> redactionAreas;
        private List<PdfColor> redactionColors;
        private List<PdfContentRedactType> redactTypes;

        /// <summary>
        /// True between BeginRedaction and ApplyRedaction; while it is set, RedactArea only
        /// collects areas.
        /// </summary>
        private bool inRedaction;

        /// <summary>
        /// Initializes a new instance of <see cref="PdfContentRedactor"/> class by using the specified page.
        /// </summary>
        /// <param name="page">The content page.</param>
        public PdfContentRedactor(PdfPage page)
        {
            this.page = page;

            this.inRedaction = false;

            this.redactionAreas = new List<PdfStandardRectangle>();
            this.redactionColors = new List<PdfColor>();
            this.redactTypes = new List<PdfContentRedactType>();
        }

        /// <summary>
        /// Sets the redaction to state to "In Redaction".
        /// </summary>
        public void BeginRedaction()
        {
            // Until ApplyRedaction, RedactArea calls add to the pending lists instead of applying
            // each area at once.
            this.inRedaction = true;
        }

        /// <summary>
        /// Applys redactions that have been set by one or more calls to the RedactArea function.
        /// </summary>
        public void ApplyRedaction()
        {
            // Throws when BeginRedaction was not called or nothing was collected; the flag is left
            // as it was in that case.
            if (!this.inRedaction || this.redactionAreas.Count == 0)
            {
                throw new InvalidOperationException("Redaction has not been initialized or no redaction areas have been created.");
            }

            this.PageContentRedaction(this.redactionAreas, this.redactionColors, this.redactTypes);

            // The lists keep their entries until the next RedactArea call outside batch mode
            // clears them.
            this.inRedaction = false;
        }

        /// <summary>
        /// Sets the stipulated rectangle to be redacted.
        /// </summary>
        /// <param name="redactionArea">The area to redact (with a color of black).</param>
        public void RedactArea(PdfVisualRectangle redactionArea)
        {
            // A null color means no filled rectangle is painted for this area, as
            // PageContentRedaction only paints non-null colors.
            this.RedactArea(redactionArea, null);
        }

        /// <summary>
        /// Sets the stipulated rectangle to be redacted.
        /// </summary>
        /// <param name="redactionArea">The area to redact.</param>
        /// <param name="redactionColor">The redaction color.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfColor redactionColor)
        {
            RedactArea(redactionArea, redactionColor, PdfContentRedactType.Text | PdfContentRedactType.Image);
        }

        /// <summary>
        /// Sets the stipulated rectangle to be redacted.
        /// </summary>
        /// <param name="redactionArea">The area to redact.</param>
        /// <param name="redactionColor">The redaction color.</param>
        /// <param name="contentRedactType">The type of content to redact.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfColor redactionColor, PdfContentRedactType contentRedactType)
        {
            // Outside batch mode earlier areas are discarded, so each call rewrites the page for
            // this one area only.
            if (!this.inRedaction)
            {
                this.redactionAreas.Clear();
                this.redactionColors.Clear();
                this.redactTypes.Clear();
            }

            // Converted against this page into the rectangle type that glyphs and images are
            // tested against.
            PdfStandardRectangle rectangle = ServerProvider.ConvertToStandardRectangle(redactionArea, this.page);

            this.redactionAreas.Add(rectangle);
            this.redactionColors.Add(redactionColor);
            this.redactTypes.Add(contentRedactType);

            if (!this.inRedaction)
            {
                this.PageContentRedaction(this.redactionAreas, this.redactionColors, this.redactTypes);
            }
        }

        /// <summary>
        /// Applys redaction to content areas specified by redaction annotations added to the target page.
        /// </summary>
        public void RedactAnnotations()
        {
            // Gathers every redaction annotation on the page so the content is rewritten in a
            // single pass for all of them.
            List<PdfStandardRectangle> rectangles = new List<PdfStandardRectangle>();
            List<PdfColor> colors = new List<PdfColor>();
            List<PdfContentRedactType> contentRedactTypes = new List<PdfContentRedactType>();

            List<PdfRedactionAnnotation> redactionAnnotations = new List<PdfRedactionAnnotation>();

            for (int i = 0; i < this.page.Annotations.Count; i++)
            {
                PdfRedactionAnnotation annotation = this.page.Annotations[i] as PdfRedactionAnnotation;

                if (annotation != null)
                {
                    rectangles.Add(annotation.Rectangle);
                    // No fill color here, because the annotation's own overlay appearance is drawn
                    // below instead.
                    colors.Add(null);
                    contentRedactTypes.Add(PdfContentRedactType.Text | PdfContentRedactType.Image);

                    redactionAnnotations.Add(annotation);
                }
            }

            // The content pass runs before the overlays are drawn, so the overlays are not passed
            // through it.
            this.PageContentRedaction(rectangles, colors, contentRedactTypes);

            for (int i = 0; i < redactionAnnotations.Count; i++)
            {
                // The overlay appearance is wrapped as a form XObject and drawn at the
                // annotation's visual rectangle.
                PdfFormXObject appearanceStream = new PdfFormXObject(redactionAnnotations[i].BuildOverlayAppearanceStream());

                PdfVisualRectangle redactionAnnotationRectangle = redactionAnnotations[i].VisualRectangle;

                this.page.Graphics.DrawFormXObject(appearanceStream, redactionAnnotationRectangle.Left, redactionAnnotationRectangle.Top, redactionAnnotationRectangle.Width, redactionAnnotationRectangle.Height);
            }

        }

        /// <summary>
        /// Applys redaction to content areas specified by specified redaction annotation.
        /// </summary>
        /// <param name="redactionAnnotation">A redaction annotation that specifies the content to redact.</param>
        public void RedactAnnotation(PdfRedactionAnnotation redactionAnnotation)
        {
            if (redactionAnnotation == null)
            {
                throw new ArgumentNullException("redactionAnnotation");
            }

            // The annotation's rectangle only means something on the page this redactor rewrites.
            if (redactionAnnotation.Page != this.page)
            {
                throw new ArgumentException("The redaction annotation does not belong to current page.");
            }

            List<PdfStandardRectangle> rectangles = new List<PdfStandardRectangle>();
            rectangles.Add(redactionAnnotation.Rectangle);

            List<PdfColor> colors = new List<PdfColor>();
            colors.Add(null);

            List<PdfContentRedactType> contentRedactTypes = new List<PdfContentRedactType>();
            contentRedactTypes.Add(PdfContentRedactType.Text | PdfContentRedactType.Image);

            this.PageContentRedaction(rectangles, colors, contentRedactTypes);

            PdfFormXObject appearanceStream = new PdfFormXObject(redactionAnnotation.BuildOverlayAppearanceStream());

            PdfVisualRectangle redactionAnnotationRectangle = redactionAnnotation.VisualRectangle;

            this.page.Graphics.DrawFormXObject(appearanceStream, redactionAnnotationRectangle.Left, redactionAnnotationRectangle.Top, redactionAnnotationRectangle.Width, redactionAnnotationRectangle.Height);
        }

        /// <summary>
        /// Rewrites the content streams in the page's /Contents array with one OutlineTable, then
        /// paints the colored areas. Consecutive streams with ListConnection false are concatenated
        /// and parsed together as one stream. Streams with ListConnection set are rewritten one by
        /// one in place.
        /// </summary>
        private void PageContentRedaction(List<PdfStandardRectangle> redactionAreas, List<PdfColor> redactionColors, List<PdfContentRedactType> redactTypes)
        {
            PdfCosArray cosArray = this.page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

            if (cosArray != null)
            {
                // The same generator and scope serve every stream, so any state the generator
                // keeps carries over from one stream to the next in drawing order.
                OutlineTable contentGenerator = new OutlineTable();
                DialogScope dialogScope = new DialogScope(this.page.ContentStreamContainer);

                dialogScope.Rectangles.AddRange(redactionAreas);
                dialogScope.RedactTypes.AddRange(redactTypes);

                contentGenerator.Context = dialogScope;

                PdfBlockStream operatorBuffer = new PdfBlockStream();

                // operatorIndex is the array slot of the first stream in the current run (-1 when
                // there is none), and operatorCount is how many streams the run holds.
                int arrayIndex = 0;
                int operatorIndex = -1;
                int operatorCount = 0;

                while (true)
                {
                    PdfCosStream cosStream = cosArray[arrayIndex] as PdfCosStream;

                    if (cosStream != null)
                    {
                        if (!cosStream.ListConnection)
                        {
                            if (operatorIndex == -1)
                            {
                                operatorIndex = arrayIndex;
                            }

                            cosStream.DecodedStream.WriteTo(operatorBuffer);
                            ++operatorCount;
                        }

                        // Flushes the run when a ListConnection stream ends it or the array ends.
                        // Example: [A, B, C*, D] with C* set: A and B merge into M at slot 0,
                        // giving [M, C*, D]; C* is then rewritten in place, and D becomes a new
                        // stream at slot 2.
                        if (operatorBuffer.Position > 0 && (cosStream.ListConnection || arrayIndex == cosArray.Length - 1))
                        {
                            operatorBuffer.Position = 0;

                            contentGenerator.OutputStream = new PdfBlockStream();

                            contentGenerator.ParseContent(operatorBuffer, true, true);

                            contentGenerator.OutputStream.Position = 0;

                            cosStream = new PdfCosStream();

                            cosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                            cosStream.InternalStream = LineType.FlateEncode(contentGenerator.OutputStream);

                            // The run's original streams are removed, and the merged replacement
                            // takes the first one's slot.
                            for (; operatorCount > 0; operatorCount--)
                            {
                                cosArray.RemoveAt(operatorIndex);
                            }

                            cosArray.Insert(operatorIndex, cosStream);

                            // Resumes at the inserted stream; the increment at the bottom of the
                            // loop then moves to the element after it.
                            arrayIndex = operatorIndex;

                            operatorIndex = -1;

                            // Emptying the buffer resets Position to 0, so the flush check stays
                            // false until the next run adds data.
                            operatorBuffer.SetLength(0);
                        }
                        else if (cosStream.ListConnection)
                        {
                            contentGenerator.OutputStream = new PdfBlockStream();

                            contentGenerator.ParseContent(cosStream.DecodedStream, true, true);

                            contentGenerator.OutputStream.Position = 0;

                            // A stream with any Filter entry gets Flate-encoded output; an
                            // unfiltered stream takes the output stream itself.
                            if (cosStream[PdfNames.Filter] != null)
                            {
                                cosStream.InternalStream = LineType.FlateEncode(contentGenerator.OutputStream);
                            }
                            else
                            {
                                cosStream.InternalStream = contentGenerator.OutputStream;
                                contentGenerator.OutputStream.Position = contentGenerator.OutputStream.Length; // the page graphics go on writing at its end
                                // The newline keeps operators appended later from joining the last
                                // token.
                                contentGenerator.OutputStream.WriteByte((byte)'\n');
                            }
                        }
                    }

                    // Length is read on every pass, so the removals and inserts above are taken
                    // into account when deciding to stop.
                    if (++arrayIndex >= cosArray.Length)
                    {
                        break;
                    }
                }               
            }

            // One brush serves all areas; only its color changes.
            PdfBrush brush = new PdfBrush();


            for (int i = 0; i < redactionAreas.Count; i++)
            {
                // Areas with a null color are not painted; the others are converted back to
                // page-visual coordinates for drawing.
                if (redactionColors[i] != null)
                {
                    PdfVisualRectangle rectangle = ServerProvider.ConvertToVisualRectangle(redactionAreas[i], this.page);

                    brush.Color = redactionColors[i];
                    this.page.Graphics.DrawRectangle(brush, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
                }
            }
        }        
    }


}

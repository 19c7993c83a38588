/*
 * Base class for markup annotations. It stores opacity, author, subject and reply linkage directly
 * in the annotation dictionary. A newly constructed instance stamps a creation date and sets
 * Subject to the runtime class name; the loading constructor leaves the dictionary as it is.
 * InReplyTo is resolved lazily from the page's annotations, and assigning it marks this annotation
 * hidden and fills in the reply type and rectangle.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfMarkupAnnotation : PdfAnnotation
    {
        private PdfAnnotation inReplyTo;

        protected PdfMarkupAnnotation()
        {
            ViewProcess[Core.PdfNames.CreationDate] = new PdfCosString(ProjectTable.FormatPdfDate(DateTime.Now));
            // GetType() returns the derived class, so a new polygon gets the subject
            // "PdfPolygonAnnotation".
            Subject = GetType().Name;
        }

        internal PdfMarkupAnnotation(PdfCosDictionary annotationDictionary)
            : base(annotationDictionary)
        {
        }

        public virtual double Opacity
        {
            // /CA is clamped to the range 0 to 1 on read, so a stored 1.5 reads as 1.0.
            get
            {
                double num = ViewProcess.GetKeyValueAsNumber("/CA", 1.0);
                if (num > 1.0)
                    num = 1.0;
                if (num < 0.0)
                    num = 0.0;
                return num;
            }
            set
            {
                // The early return compares against the clamped current value before the new value
                // is clamped. Assigning 1.5 while the opacity is 1.0 therefore still writes 1.0
                // and rebuilds the appearance.
                if (Opacity == value)
                    return;
                if (value > 1.0)
                    value = 1.0;
                if (value < 0.0)
                    value = 0.0;
                ViewProcess[Core.PdfNames.CA] = new PdfCosNumber(value);
                CreateNormalAppearance();
            }
        }

        public string Author
        {
            get
            {
                return ViewProcess.GetKeyValueAsString("/T", "");
            }
            set
            {
                if (value == Author)
                    return;
                ViewProcess[Core.PdfNames.T] = new PdfCosString(value);
            }
        }

        public string Subject
        {
            get
            {
                return ViewProcess.GetKeyValueAsString("/Subj", "");
            }
            set
            {
                if (value == Subject)
                    return;
                ViewProcess[Core.PdfNames.Subj] = new PdfCosString(value);
            }
        }

        public PdfAnnotation InReplyTo
        {
            get
            {
                // a loaded reply finds the annotation it answers on its page (the same dictionary, or the same unique name)
                if (inReplyTo == null && Page != null && ViewProcess[Core.PdfNames.IRT] is PdfCosDictionary irt)
                {
                    string name = irt.GetKeyValueAsString("/NM", "");
                    // A match is either the same dictionary or another annotation whose ID equals
                    // /NM. When nothing matches, the field stays null and the search runs again on
                    // the next read.
                    inReplyTo = System.Linq.Enumerable.FirstOrDefault(Page.Annotations, a => a.ViewProcess == irt || (name != "" && a != this && a.ID == name));
                }
                return inReplyTo;
            }
            set
            {
                if (inReplyTo == value)
                    return;
                inReplyTo = value;
                if (inReplyTo == null)
                {
                    ViewProcess[Core.PdfNames.IRT] = null;
                    ViewProcess[Core.PdfNames.RT] = null;
                }
                else
                {
                    ViewProcess[Core.PdfNames.IRT] = value.ViewProcess;
                    // A reply is hidden. Its /RT defaults to /R only when no reply type is already
                    // stored.
                    Hidden = true;
                    if (ViewProcess[Core.PdfNames.RT] == null)
                        ViewProcess[Core.PdfNames.RT] = Core.PdfNames.R;
                    // The parent's /Rect is copied only when this annotation has no rectangle of
                    // its own.
                    if (ViewProcess[Core.PdfNames.Rect] != null)
                        return;
                    ViewProcess[Core.PdfNames.Rect] = inReplyTo.ViewProcess[Core.PdfNames.Rect];
                }
            }
        }
    }
}

using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Image stream whose data is not held in memory: when the object is saved, the managerLength handler copies
    /// (and encodes) the data from the source stream, so large JPEG and TIFF images are read only at save time.
    /// </summary>
    internal class ToolbarList : PdfCosStream
    {
        private readonly Stream source;
        private readonly bool disposeSource;

        /// <summary>
        /// Called at save time with the source stream, a save context whose stream receives the data, and the object number.
        /// </summary>
        internal OptionsLoader managerLength;

        /// <param name="source">The stream the image data comes from.</param>
        /// <param name="disposeSource">true to dispose the source once the object has been saved.</param>
        internal ToolbarList(Stream source, bool disposeSource)
        {
            this.source = source;
            this.disposeSource = disposeSource;
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            if (this.managerLength == null)
            {
                base.Save(saveContext, objectNumber);
                return;
            }

            if (saveContext.ContextId == this.saveContextID)
            {
                return;
            }

            this.saveContextID = saveContext.ContextId;

            // the handler writes to the context's stream; give it one of its own to learn the length first
            PdfBlockStream data = new PdfBlockStream();
            ControlResolver dataContext = new ControlResolver(0, data, saveContext.SecurityHandler, false);
            this.managerLength(this.source, dataContext, this.ObjectNumber);
            this["/Length"] = new PdfCosNumber(data.Length);

            saveContext.XrefOffsets[this.ObjectNumber] = saveContext.OutputStream.Position;
            PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.ObjectNumber });
            PluginSite.WriteString(saveContext.OutputStream, "0 obj\n");
            this.WriteDictionary(saveContext, this.ObjectNumber);
            PluginSite.WriteString(saveContext.OutputStream, "\nstream\n");
            data.WriteTo(saveContext.OutputStream);
            PluginSite.WriteString(saveContext.OutputStream, "\nendstream\nendobj\r\n");

            if (this.disposeSource)
            {
                this.source.Dispose();
            }
        }
    }
}

using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Indirect object that holds any Cos object (array, number, string...) so that it can be referenced as "n 0 R"
    /// and written as "n 0 obj ... endobj".
    /// </summary>
    internal class DockingPaneSerializer : PdfCosObject, StoreQueue
    {
        private PdfCosObject value;
        private long number;
        private int saveContextID;

        internal DockingPaneSerializer(PdfCosObject value)
        {
            this.value = value;
            this.versionSet = PdfCosObjectType.CosContainer;
        }

        /// <summary>
        /// Gets or sets the object held.
        /// </summary>
        internal PdfCosObject Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public long Number
        {
            get { return this.number; }
            set { this.number = value; }
        }

        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            if (this.number == 0)
            {
                this.number = objectNumber;
                objectNumber++;
            }

            return objectNumber;
        }

        public void Write(object saveContext, long objectNumber)
        {
            this.Save(saveContext as ControlResolver, objectNumber);
        }

        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            if (saveContext.ContextId == this.saveContextID)
            {
                return;
            }

            this.saveContextID = saveContext.ContextId;
            saveContext.XrefOffsets[this.number] = saveContext.OutputStream.Position;
            PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.number });
            PluginSite.WriteString(saveContext.OutputStream, "0 obj\n");
            if (this.value != null)
            {
                this.value.Save(saveContext, this.number);
            }
            else
            {
                PluginSite.WriteString(saveContext.OutputStream, "null");
            }

            PluginSite.WriteString(saveContext.OutputStream, "\nendobj\r\n");
        }

        internal override PdfCosObject Clone()
        {
            return new DockingPaneSerializer(this.value == null ? null : this.value.Clone());
        }
    }
}

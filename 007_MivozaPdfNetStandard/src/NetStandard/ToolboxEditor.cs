using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    internal class ToolboxEditor
    {
        private long position;
        private int length;
        private char objectType;
        private PdfCosObject cosObject;

        internal ToolboxEditor(long position, int length, char objectType)
        {
            this.position = position;
            this.length = length;
            this.objectType = objectType;
        }

        internal ToolboxEditor(ToolboxEditor objectState)
        {
            this.position = objectState.position;
            this.length = objectState.length;
            this.objectType = objectState.objectType;

            this.cosObject = objectState.CosObject;
        }

        internal long Position
        {
            get { return this.position; }
        }

        internal int Length
        {
            get { return this.length; }
        }

        internal char ObjectType
        {
            get { return this.objectType; }
        }

        internal PdfCosObject CosObject
        {
            get { return this.cosObject; }
            set { this.cosObject = value; }
        }
    }
}

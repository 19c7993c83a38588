/*
 * Represents the "Do" operator for a form XObject, identified by its resource name. It can resolve
 * that name to a form object on request. Writing emits the name and the opcode only when a name is
 * set; otherwise it emits nothing. Resolution goes through the Context container's Resources, then
 * its XObject dictionary, then the entry under the name. The result is cached once found.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDisplayFormXObjectOperator : PdfContentStreamOperator
    {
        private PdfCosName formXObjectID;
        private PdfFormXObject formXObject;

        public PdfDisplayFormXObjectOperator()
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
        }

        public PdfDisplayFormXObjectOperator(PdfCosName formXObjectID)
            : base(PdfContentStreamOperatorType.DisplayXObject)
        {
            this.formXObjectID = formXObjectID;
        }

        public PdfCosName FormXObjectID
        {
            get
            {
                return formXObjectID;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("FormXObjectID");
                formXObjectID = value;
            }
        }

        public PdfFormXObject FormXObject
        {
            get
            {
                // The cache is filled only on success. If any step of the lookup misses, null is
                // returned and the next read tries the lookup again.
                if (formXObject == null)
                {
                    // Context must be set before the first read because it is dereferenced here
                    // without a check.
                    PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resources != null)
                    {
                        PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
                        if (xObjects != null)
                        {
                            PdfCosStream formStream = xObjects[formXObjectID] as PdfCosStream;
                            // Only a stream entry becomes a form object. An entry of another type
                            // is treated like a missing one.
                            if (formStream != null)
                            {
                                formXObject = new PdfFormXObject(formStream);
                            }
                        }
                    }
                }
                return formXObject;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("FormXObject");
                formXObject = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            // Unlike the other operators, this one writes neither operand nor opcode when the name
            // is null, so the stream gets no partial "Do".
            if (formXObjectID != null)
            {
                PluginSite.WriteString(output, formXObjectID.Value);
                output.WriteByte((byte)' ');
                base.WriteOperator(output);
            }
        }
    }
}

/*
 * Represents a marked-content operator that opens a sequence with a tag and a property list, and
 * writes it as its operands followed by the base opcode. The constructor stores both values
 * without checks. The setters reject null and accept only a name or dictionary for the properties.
 * WriteOperator writes each operand only when it is present, follows each with one space, and then
 * calls the base to append the opcode.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfBeginMarkedContentPropertyListOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;
        private PdfCosObject properties;

        public PdfBeginMarkedContentPropertyListOperator()
            : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
        {
        }

        /// <summary>
        /// A null tag or null properties passed here is kept, unlike through the setters.
        /// WriteOperator then leaves that operand out.
        /// </summary>
        public PdfBeginMarkedContentPropertyListOperator(PdfCosName tag, PdfCosObject properties)
            : base(PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
        {
            this.tag = tag;
            this.properties = properties;
        }

        public PdfCosName Tag
        {
            get
            {
                return tag;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Tag");
                tag = value;
            }
        }

        public PdfCosObject Properties
        {
            get
            {
                return properties;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Properties");
                // Only name and dictionary objects pass this check. An array, for example, throws
                // ArgumentOutOfRangeException and the old value stays unchanged.
                if (value.Type != PdfCosObjectType.Name
                    && value.Type != PdfCosObjectType.Dictionary)
                    throw new ArgumentOutOfRangeException("Properties",
													  "Properties must be either a COS name or a COS dictionary.");
                properties = value;
            }
        }

        internal override void WriteOperator(Stream output)
        {
            if (tag != null)
            {
                PluginSite.WriteString(output, tag.Value);
                output.WriteByte((byte)' ');
            }
            if (properties != null)
            {
                // The properties are saved through a writer built over the same output stream, so
                // their bytes land between the tag and the opcode.
                ControlResolver writer = new ControlResolver(0, output, new WindowSerializer(), false);
                properties.Save(writer, 0);
                output.WriteByte((byte)' ');
            }
            // Operands must come before the operator text, so the base call goes last.
            base.WriteOperator(output);
        }
    }
}

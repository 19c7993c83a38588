/*
 * Represents the marked-content point operator that carries only a tag, and writes the tag, when
 * present, before the opcode. The setter refuses null, but the constructor does not check its
 * argument.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfDefineMarkedContentOperator : PdfContentStreamOperator
    {
        private PdfCosName tag;

        public PdfDefineMarkedContentOperator()
            : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
        }

        public PdfDefineMarkedContentOperator(PdfCosName tag)
            : base(PdfContentStreamOperatorType.DefineMarkedContent)
        {
            this.tag = tag;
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

        internal override void WriteOperator(Stream output)
        {
            // Without a tag, only the bare opcode is written.
            if (tag != null)
            {
                PluginSite.WriteString(output, tag.Value);
                output.WriteByte((byte)' ');
            }
            base.WriteOperator(output);
        }
    }
}

/*
 * Refers to a named graphics state and writes that name, byte 32 and then the base class output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGraphicsStateOperator : PdfContentStreamOperator
	{
		private PdfCosName graphicsStateID;

		public PdfCosName GraphicsStateID
		{
			get
			{
				PdfCosName result = graphicsStateID;
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("GraphicsStateID");
				}
				graphicsStateID = value;
			}
		}

		public PdfSetGraphicsStateOperator()
			: base(PdfContentStreamOperatorType.SetGraphicsState)
		{
		}

		public PdfSetGraphicsStateOperator(PdfCosName graphicsStateID)
			: base(PdfContentStreamOperatorType.SetGraphicsState)
		{
			this.graphicsStateID = graphicsStateID;
		}

		internal override void WriteOperator(Stream stream)
		{
			// With no name, as after the parameterless constructor, nothing is written at all, not
			// even the base output. The setter rejects null, so only construction can leave the
			// name unset.
			if (graphicsStateID != null)
			{
				PluginSite.WriteString(stream, graphicsStateID.Value);
				stream.WriteByte((byte)32);
				base.WriteOperator(stream);
			}
		}
	}
}

/*
 * Carries a rendering intent as a name and writes that name, byte 32 and the base output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRenderingIntentOperator : PdfContentStreamOperator
	{
		private PdfCosName renderingIntent;

		public PdfCosName RenderingIntent
		{
			get
			{
				PdfCosName result = renderingIntent;
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("RenderingIntent");
				}
				renderingIntent = value;
			}
		}

		public PdfSetRenderingIntentOperator()
			: base(PdfContentStreamOperatorType.SetRenderingIntent)
		{
		}

		public PdfSetRenderingIntentOperator(PdfCosName renderingIntent)
			: base(PdfContentStreamOperatorType.SetRenderingIntent)
		{
			this.renderingIntent = renderingIntent;
		}

		internal override void WriteOperator(Stream stream)
		{
			// If no name was ever given, as after the parameterless constructor, this method
			// writes nothing. The setter throws on null, so only construction can leave the name
			// unset.
			if (renderingIntent != null)
			{
				PluginSite.WriteString(stream, renderingIntent.Value);
				stream.WriteByte((byte)32);
				base.WriteOperator(stream);
			}
		}
	}
}

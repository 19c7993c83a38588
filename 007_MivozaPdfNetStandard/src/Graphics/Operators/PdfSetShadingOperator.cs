/*
 * Names a shading and writes that name, byte 32 and the base output. When the operator is built
 * with a dictionary container, the Shading property turns that container into a PdfShading on
 * first read and caches it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetShadingOperator : PdfContentStreamOperator
	{
		private PdfCosDictionaryContainer shadingContainer;

		private PdfCosName shadingID;

		private PdfShading shading;

		public PdfCosName ShadingID
		{
			get
			{
				PdfCosName result = shadingID;
				return result;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ShadingID");
				}
				shadingID = value;
			}
		}

		public PdfShading Shading
		{
			get
			{
				// The shading is created once and later reads return the cached object. With no
				// container, as from the public constructors, the result stays null.
				if (shading == null && shadingContainer != null)
				{
					shading = PdfShading.CreateFromDictionary(shadingContainer);
				}
				PdfShading result = shading;
				return result;
			}
		}

		public PdfSetShadingOperator()
			: base(PdfContentStreamOperatorType.SetShading)
		{
		}

		public PdfSetShadingOperator(PdfCosName shadingID)
			: this(shadingID, null)
		{
		}

		internal PdfSetShadingOperator(PdfCosName shadingID, PdfCosDictionaryContainer shadingContainer)
			: base(PdfContentStreamOperatorType.SetShading)
		{
			this.shadingID = shadingID;
			this.shadingContainer = shadingContainer;
		}

		internal override void WriteOperator(Stream stream)
		{
			// Without a name the operator writes nothing.
			if (shadingID != null)
			{
				PluginSite.WriteString(stream, shadingID.Value);
				stream.WriteByte((byte)32);
				base.WriteOperator(stream);
			}
		}
	}
}

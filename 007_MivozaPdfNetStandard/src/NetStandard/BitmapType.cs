/*
 * Wraps a rendition action dictionary and links an ActivatorQueue under /R, a screen annotation
 * under /AN and an operation number under /OP.
 */
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class BitmapType : PdfAction
	{
		protected ActivatorQueue rendition;

		/// <summary>
		/// A new action gets an empty ActivatorQueue, /OP set to 0 and /Next set to null.
		/// </summary>
		internal BitmapType()
			: this(new PdfCosDictionaryContainer())
		{
			this.CosAction[PdfNames.Type] = PdfNames.Action;
			this.CosAction[PdfNames.S] = PdfNames.Rendition;
			this.Rendition = new ActivatorQueue();
			this.Operation = 0;
			this.CosAction[PdfNames.Next] = null;
		}

		internal BitmapType(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
			// Only a dictionary container under /R is wrapped; otherwise the rendition stays null.
			PdfCosDictionaryContainer container = aCosAction[PdfNames.R] as PdfCosDictionaryContainer;

			if (container != null)
			{
				this.rendition = new ActivatorQueue(container);
			}
		}

		internal ActivatorQueue Rendition
		{
			get
			{
				return this.rendition;
			}
			set
			{
				// The field and /R are set together so the wrapper and dictionary agree.
				this.rendition = value;

				if (this.rendition != null)
				{
					this.CosAction[PdfNames.R] = this.rendition.Dictionary;
				}
				else
				{
					this.CosAction[PdfNames.R] = null;
				}
			}
		}

		internal PdfScreenAnnotation Annotation
		{
			set
			{
				// Only the annotation's ViewProcess is stored, and there is no getter.
				this.CosAction[PdfNames.AN] = value.ViewProcess;
			}
		}

		internal int Operation
		{
			get
			{
				return this.CosAction.GetKeyValueAsInt("/OP", 0);
			}
			set
			{
				this.CosAction[PdfNames.OP] = new PdfCosNumber(value);
			}
		}
	}
}

/*
 * Wraps a rich media parameters dictionary and exposes its /FlashVars text. A new one gets a type,
 * is bound to /Background and starts with an empty /FlashVars string.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaParameters
	{
		private PdfCosDictionary cosDictionary;

		public PdfRichMediaParameters()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Type] = PdfNames.RichMediaParams;
			this.cosDictionary [PdfNames.Binding] = PdfNames.Background;
			this.cosDictionary [PdfNames.FlashVars] = new PdfCosString ("");
		}

		internal PdfRichMediaParameters(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return this.cosDictionary;
			}
			set {
				this.cosDictionary = value;
			}
		}

		public string Variables {
			get {
				return this.cosDictionary.GetKeyValueAsString ("/FlashVars", "");
			}
			set {
				// Null is stored as an empty string, so after any set the getter reads text rather
				// than its default.
				this.cosDictionary [PdfNames.FlashVars] = new PdfCosString (value ?? "");
			}
		}
	}
}

/*
 * Wraps a rich media settings dictionary. Both constructors leave it holding an activation and a
 * deactivation dictionary. Loading wraps entries that exist as they are. Missing ones are created
 * through the setters, so the new dictionaries are also written back under /Activation and
 * /Deactivation.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaSettings
	{
		private PdfCosDictionary cosDictionary;

		private PdfRichMediaActivation activation;

		private PdfRichMediaDeactivation deactivation;

		public PdfRichMediaSettings()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Type] = PdfNames.RichMediaSettings;
			this.MediaActivation = new PdfRichMediaActivation();
			this.MediaDeactivation = new PdfRichMediaDeactivation();
		}

		internal PdfRichMediaSettings(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
			// Activation and deactivation are handled on their own, so one can be loaded while the
			// other is created.
			PdfCosDictionary pdfCosDictionary = this.cosDictionary [PdfNames.Activation] as PdfCosDictionary;
			if (pdfCosDictionary != null) {
				this.activation = new PdfRichMediaActivation (pdfCosDictionary);
			} else {
				this.MediaActivation = new PdfRichMediaActivation();
			}
			PdfCosDictionary pdfCosDictionary2 = this.cosDictionary [PdfNames.Deactivation] as PdfCosDictionary;
			if (pdfCosDictionary2 != null) {
				this.deactivation = new PdfRichMediaDeactivation (pdfCosDictionary2);
				// The early return skips creating a default deactivation when one was found.
				return;
			}
			this.MediaDeactivation = new PdfRichMediaDeactivation();
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return this.cosDictionary;
			}
			set {
				this.cosDictionary = value;
			}
		}

		public PdfRichMediaActivation MediaActivation {
			get {
				return this.activation;
			}
			internal set {
				this.activation = value;
				// Null assigns null to /Activation. Otherwise the key points at the wrapper's
				// dictionary, so edits through it appear here.
				this.cosDictionary [PdfNames.Activation] = (this.activation != null) ? this.activation.CosDictionary : null;
			}
		}

		public PdfRichMediaDeactivation MediaDeactivation {
			get {
				return this.deactivation;
			}
			internal set {
				this.deactivation = value;
				// Follows the same rule as MediaActivation, for the /Deactivation key.
				this.cosDictionary [PdfNames.Deactivation] = (this.deactivation != null) ? this.deactivation.CosDictionary : null;
			}
		}
	}
}

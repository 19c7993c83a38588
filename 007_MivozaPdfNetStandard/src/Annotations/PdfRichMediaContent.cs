/*
 * Wraps a rich media content dictionary holding an /Assets dictionary and a set of configurations.
 * Both constructors settle the asset collection first, because the configuration collection is
 * built with it.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaContent
	{
		private PdfCosDictionary cosDictionary;

		private PdfRichMediaConfigurationCollection configurations;

		private PdfRichMediaAssetCollection assets;

		public PdfRichMediaContent()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Type] = PdfNames.RichMediaContent;
			// Going through the setter also stores the new collection's dictionary under /Assets.
			this.Assets = new PdfRichMediaAssetCollection();
			this.configurations = new PdfRichMediaConfigurationCollection (this, this.assets);
		}

		internal PdfRichMediaContent(PdfCosDictionary cosDictionary)
		{
			this.cosDictionary = cosDictionary;
			PdfCosDictionary pdfCosDictionary = this.cosDictionary [PdfNames.Assets] as PdfCosDictionary;
			if (pdfCosDictionary != null) {
				// An existing /Assets dictionary is wrapped as is, so the key is not rewritten.
				this.assets = new PdfRichMediaAssetCollection (pdfCosDictionary);
			} else {
				this.Assets = new PdfRichMediaAssetCollection();
			}
			this.configurations = new PdfRichMediaConfigurationCollection (this, this.assets);
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return this.cosDictionary;
			}
			set {
				this.cosDictionary = value;
			}
		}

		public PdfRichMediaConfigurationCollection Configurations {
			get {
				return this.configurations;
			}
		}

		public PdfRichMediaAssetCollection Assets {
			get {
				return this.assets;
			}
			// Null assigns null to /Assets. Otherwise /Assets points at the collection's
			// dictionary, so edits to the collection show up here.
			internal set {
				this.assets = value;
				if (this.assets != null) {
					this.cosDictionary [PdfNames.Assets] = this.assets.CosDictionary;
				} else {
					this.cosDictionary [PdfNames.Assets] = null;
				}
			}
		}
	}
}

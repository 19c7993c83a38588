/*
 * Wraps a rich media instance dictionary: its /Subtype mapped to PdfRichMediaType, its /Params
 * dictionary and the /Asset file specification it plays. A new instance starts as Flash with
 * default parameters. When loading, the /Asset dictionary is compared against each asset in the
 * given collection so the instance can share that asset object. An unmatched dictionary gets its
 * own wrapper with a fixed name.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaInstance
	{
		private PdfCosDictionary cosDictionary;

		private PdfRichMediaParameters parameters;

		private PdfRichMediaAsset asset;

		public PdfRichMediaInstance()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Type] = PdfNames.RichMediaInstance;
			this.cosDictionary [PdfNames.Subtype] = PdfNames.Flash;
			this.Parameters = new PdfRichMediaParameters();
		}

		internal PdfRichMediaInstance(PdfCosDictionary cosDictionary, PdfRichMediaAssetCollection assets)
		{
			this.cosDictionary = cosDictionary;
			PdfCosDictionary pdfCosDictionary = this.cosDictionary [PdfNames.Params] as PdfCosDictionary;
			// Parameters stays null when /Params is missing or is not a dictionary.
			if (pdfCosDictionary != null) {
				this.parameters = new PdfRichMediaParameters (pdfCosDictionary);
			}
			int i = 0;
			PdfCosDictionary pdfCosDictionary2 = this.cosDictionary [PdfNames.Asset] as PdfCosDictionary;
			// The loop does not stop at a match, so if several assets share the dictionary, the
			// last one is kept.
			while (i < assets.Count) {
				if (assets [i].FileSpecification.Dictionary == pdfCosDictionary2) {
					this.asset = assets [i];
				}
				i++;
			}
			// The fallback asset's name is a fixed text, not read from any name array, and the
			// asset is not added to the collection.
			if (this.asset == null && pdfCosDictionary2 != null) {
				this.asset = new PdfRichMediaAsset ("RichMediaAsset", pdfCosDictionary2);
			}
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return this.cosDictionary;
			}
			set {
				this.cosDictionary = value;
			}
		}

		public PdfRichMediaType MediaType {
			get {
				// The same four subtype names as in the configuration are recognised. Anything
				// else reads as Unknown.
				PdfRichMediaType result = PdfRichMediaType.Unknown;
				PdfCosName pdfCosName = this.cosDictionary [PdfNames.Subtype] as PdfCosName;
				if (pdfCosName != null) {
					string value = pdfCosName.Value;
					if (value == "/3D") {
						result = PdfRichMediaType.ThreeD;
					} else if (value == "/Flash") {
						result = PdfRichMediaType.Flash;
					} else if (value == "/Sound") {
						result = PdfRichMediaType.Sound;
					} else if (value == "/Video") {
						result = PdfRichMediaType.Video;
					}
				}
				return result;
			}
			set {
				// Unknown assigns null to /Subtype. Values outside the four cases leave it
				// unchanged.
				if (value == PdfRichMediaType.Unknown) {
					this.cosDictionary [PdfNames.Subtype] = null;
					return;
				}
				switch (value) {
				case PdfRichMediaType.ThreeD:
					this.cosDictionary [PdfNames.Subtype] = PdfNames._3D;
					return;
				case PdfRichMediaType.Flash:
					this.cosDictionary [PdfNames.Subtype] = PdfNames.Flash;
					return;
				case PdfRichMediaType.Sound:
					this.cosDictionary [PdfNames.Subtype] = PdfNames.Sound;
					return;
				case PdfRichMediaType.Video:
					this.cosDictionary [PdfNames.Subtype] = PdfNames.Video;
					return;
				}
			}
		}

		public PdfRichMediaParameters Parameters {
			get {
				return this.parameters;
			}
			set {
				this.parameters = value;
				if (this.parameters != null) {
					this.cosDictionary [PdfNames.Params] = this.parameters.CosDictionary;
				} else {
					this.cosDictionary [PdfNames.Params] = null;
				}
			}
		}

		public PdfRichMediaAsset Asset {
			get {
				return this.asset;
			}
			set {
				this.asset = value;
				if (this.asset != null) {
					// Only the file-specification dictionary is stored here. The asset's name is
					// not written to this dictionary.
					this.cosDictionary [PdfNames.Asset] = this.asset.FileSpecification.Dictionary;
				} else {
					this.cosDictionary [PdfNames.Asset] = null;
				}
			}
		}
	}
}

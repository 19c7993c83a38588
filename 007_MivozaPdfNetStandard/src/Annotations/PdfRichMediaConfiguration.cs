/*
 * Wraps a rich media configuration dictionary, mapping its /Subtype name to PdfRichMediaType and
 * exposing its instances. A new configuration starts as Flash with an asset collection created on
 * the spot. A loaded one receives the asset collection passed in, so its instances can be matched
 * against those assets.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	public class PdfRichMediaConfiguration
	{
		private PdfCosDictionary cosDictionary;

		private PdfRichMediaInstanceCollection instances;

		public PdfRichMediaConfiguration()
		{
			this.cosDictionary = new PdfCosDictionaryContainer();
			this.cosDictionary [PdfNames.Type] = PdfNames.RichMediaConfiguration;
			this.cosDictionary [PdfNames.Subtype] = PdfNames.Flash;
			// The instance collection gets this configuration and a fresh asset collection created
			// here.
			this.instances = new PdfRichMediaInstanceCollection (this, new PdfRichMediaAssetCollection());
		}

		internal PdfRichMediaConfiguration(PdfCosDictionary cosDictionary, PdfRichMediaAssetCollection assets)
		{
			this.cosDictionary = cosDictionary;
			this.instances = new PdfRichMediaInstanceCollection (this, assets);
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
				// A missing subtype, or any name other than the four below, reads as Unknown.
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

		public PdfRichMediaInstanceCollection Instances {
			get {
				return this.instances;
			}
		}
	}
}

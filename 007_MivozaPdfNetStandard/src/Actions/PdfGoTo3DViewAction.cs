/*
 * Builds a GoTo3DView action. Its /V entry holds a view dictionary, a view index or a view name,
 * and /TA holds the target annotation's ViewProcess value. The View, ViewIndex and ViewName
 * setters all write /V, so the last one set wins. The View and TargetAnnotation objects live only
 * in fields and are not rebuilt when an existing dictionary is loaded.
 */
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	public class PdfGoTo3DViewAction : PdfAction
	{
		private Pdf3DView view;

		private Pdf3DAnnotation targetAnnotation;

		public PdfGoTo3DViewAction()
		{
			base.CosAction [PdfNames.S] = PdfNames.GoTo3DView;
		}

		internal PdfGoTo3DViewAction(PdfCosDictionary cosAction)
			: base(cosAction)
		{
		}

		public Pdf3DView View {
			get {
				return this.view;
			}
			set {
				this.view = value;
				if (value != null) {
					base.CosAction [PdfNames.V] = value.CosDictionary;
				} else {
					base.CosAction [PdfNames.V] = null;
				}
			}
		}

		public int ViewIndex {
			get {
				// The -1 default matches the setter, which treats any negative index as clearing
				// /V.
				return base.CosAction.GetKeyValueAsInt ("/V", -1);
			}
			set {
				if (value >= 0) {
					base.CosAction [PdfNames.V] = new PdfCosNumber ((double)value);
				} else {
					base.CosAction [PdfNames.V] = null;
				}
			}
		}

		public string ViewName {
			get {
				return base.CosAction.GetKeyValueAsString ("/V", "");
			}
			set {
				if (value != null) {
					// These five values are written as names and any other text as a string. For
					// example, "/F" becomes a name and "Front" becomes a string.
					if (value == "/F" || value == "/L" || value == "/N" || value == "/P" || value == "/D") {
						base.CosAction [PdfNames.V] = new PdfCosName (value);
					} else {
						base.CosAction [PdfNames.V] = new PdfCosString (value);
					}
				} else {
					base.CosAction [PdfNames.V] = null;
				}
			}
		}

		public Pdf3DAnnotation TargetAnnotation {
			get {
				return this.targetAnnotation;
			}
			set {
				this.targetAnnotation = value;
				if (this.targetAnnotation != null) {
					base.CosAction [PdfNames.TA] = this.targetAnnotation.ViewProcess;
				} else {
					base.CosAction [PdfNames.TA] = null;
				}
			}
		}
	}
}

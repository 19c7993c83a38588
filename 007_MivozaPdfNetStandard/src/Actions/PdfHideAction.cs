/*
 * Wraps a hide action that names a field in /T and says in /H whether to hide or show it.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	public class PdfHideAction : PdfAction
	{
		public PdfHideAction()
		{
			base.CosAction [PdfNames.S] = PdfNames.Hide;
		}

		internal PdfHideAction(PdfCosDictionary cosAction)
			: base(cosAction)
		{
		}

		public string FieldName {
			get {
				return base.CosAction.GetKeyValueAsString ("/T", "");
			}
			set {
				base.CosAction [PdfNames.T] = new PdfCosString (value);
			}
		}

		public bool Hide {
			get {
				// A missing /H reads as true, so the default is to hide.
				return base.CosAction.GetKeyValueAsBool ("/H", true);
			}
			set {
				base.CosAction [PdfNames.H] = new PdfCosBoolean (value);
			}
		}
	}
}

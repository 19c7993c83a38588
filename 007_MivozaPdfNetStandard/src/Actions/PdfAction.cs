/*
 * Wraps a PDF action dictionary and keeps its /Next chain in step with a typed collection.
 * CreateAction picks the subclass from the /S entry. Subclasses pass the dictionary to the base
 * constructor, which builds the collection when /Next holds an array. Their setters then write
 * straight into that same dictionary.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	public abstract class PdfAction
	{
		private PdfCosDictionary cosDictionary;

		private PdfActionCollection actions;

		protected PdfAction()
			: this(new PdfCosDictionary())
		{
		}

		protected PdfAction(PdfCosDictionary cosAction)
		{
			this.cosDictionary = cosAction;
			// Only an array under /Next is read here. Any other value under /Next leaves Actions
			// null.
			PdfCosArray pdfCosArray = cosAction [PdfNames.Next] as PdfCosArray;
			if (pdfCosArray != null) {
				this.actions = new PdfActionCollection (pdfCosArray);
			}
		}

		public PdfCosDictionary CosAction {
			get {
				return this.cosDictionary;
			}
		}

		public PdfActionCollection Actions {
			get {
				return this.actions;
			}
			// Setting the collection points /Next at its backing array, so later edits to the
			// collection show up in this dictionary. Null assigns null to /Next.
			set {
				this.actions = value;
				if (value != null) {
					this.cosDictionary [PdfNames.Next] = value.CosArray;
				} else {
					this.cosDictionary [PdfNames.Next] = null;
				}
			}
		}

		/// <summary>
		/// Returns null for a null dictionary, or when /S is missing or is not one of the ten
		/// listed names. For example, /S /URI yields a PdfUriAction wrapping this same dictionary.
		/// </summary>
		public static PdfAction CreateAction(PdfCosDictionary cosAction)
		{
			PdfAction result = null;
			if (cosAction != null) {
				// With the empty default, a missing /S fails every comparison below.
				string text = cosAction.GetKeyValueAsString ("/S", "");
				if (text == "/GoTo") {
					result = new PdfGoToAction (cosAction);
				} else if (text == "/GoToR") {
					result = new PdfRemoteGoToAction (cosAction);
				} else if (text == "/Launch") {
					result = new PdfLaunchAction (cosAction);
				} else if (text == "/URI") {
					result = new PdfUriAction (cosAction);
				} else if (text == "/JavaScript") {
					result = new PdfJavaScriptAction (cosAction);
				} else if (text == "/SubmitForm") {
					result = new PdfSubmitFormAction (cosAction);
				} else if (text == "/ResetForm") {
					result = new PdfResetFormAction (cosAction);
				} else if (text == "/Hide") {
					result = new PdfHideAction (cosAction);
				} else if (text == "/Named") {
					result = new PdfNamedAction (cosAction);
				} else if (text == "/GoTo3DView") {
					result = new PdfGoTo3DViewAction (cosAction);
				}
			}
			return result;
		}
	}
}

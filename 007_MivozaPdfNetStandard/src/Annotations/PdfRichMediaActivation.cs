using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines the circumstances under which a rich media annotation is activated.
	/// </summary>
	public class PdfRichMediaActivation
	{
		private PdfCosDictionary dictionary;
		private PdfRichMediaConfiguration configuration;

		/// <summary>
		/// Create new instance of PdfRichMediaActivation.
		/// </summary>
		public PdfRichMediaActivation()
		{
			PdfCosDictionary presentation = new PdfCosDictionary();
			presentation[PdfNames.NavigationPane] = PdfCosBoolean.False;
			presentation[PdfNames.PassContextClick] = PdfCosBoolean.False;
			presentation[PdfNames.Toolbar] = PdfCosBoolean.False;
			presentation[PdfNames.Transparent] = PdfCosBoolean.False;
			presentation[PdfNames.Style] = PdfNames.Embedded;

			dictionary = new PdfCosDictionary();
			dictionary[PdfNames.Condition] = PdfNames.XA;
			dictionary[PdfNames.Presentation] = presentation;
			dictionary[PdfNames.Type] = PdfNames.RichMediaActivation;
		}

		internal PdfRichMediaActivation(PdfCosDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return dictionary;
			}
		}

		/// <summary>
		/// Gets or sets the condition under which to activate the rich media annotation.
		/// </summary>
		public PdfRichMediaActivationCondition ActivationCondition
		{
			get
			{
				PdfRichMediaActivationCondition result = PdfRichMediaActivationCondition.ExplicitActivation;
				string value = dictionary.GetKeyValueAsString("/Condition", "/XA");

				switch (value)
				{
					case "/XA":
						result = PdfRichMediaActivationCondition.ExplicitActivation;
						break;

					case "/PO":
						result = PdfRichMediaActivationCondition.PageOpen;
						break;

					case "/PV":
						result = PdfRichMediaActivationCondition.PageVisible;
						break;
				}

				return result;
			}
			set
			{
				switch (value)
				{
					case PdfRichMediaActivationCondition.ExplicitActivation:
						dictionary[PdfNames.Condition] = PdfNames.XA;
						break;

					case PdfRichMediaActivationCondition.PageOpen:
						dictionary[PdfNames.Condition] = PdfNames.PO;
						break;

					case PdfRichMediaActivationCondition.PageVisible:
						dictionary[PdfNames.Condition] = PdfNames.PV;
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the configuration to which the rich media activation dictionary applies.
		/// </summary>
		public PdfRichMediaConfiguration Configuration
		{
			get
			{
				return configuration;
			}
			set
			{
				configuration = value;
				dictionary[PdfNames.Configuration] = (configuration != null ? configuration.CosDictionary : null);
			}
		}
	}
}

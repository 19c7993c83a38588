using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines the circumstances under which a rich media annotation is deactivated.
	/// </summary>
	public class PdfRichMediaDeactivation
	{
		private PdfCosDictionary dictionary;

		/// <summary>
		/// Creates new instance of PdfRichMediaDeactivation.
		/// </summary>
		public PdfRichMediaDeactivation()
		{
			dictionary = new PdfCosDictionary();
			dictionary[PdfNames.Condition] = PdfNames.XD;
			dictionary[PdfNames.Type] = PdfNames.RichMediaDeactivation;
		}

		internal PdfRichMediaDeactivation(PdfCosDictionary dictionary)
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
		/// Gets or sets the condition under which to deactivate the rich media annotation.
		/// </summary>
		public PdfRichMediaDeactivationCondition DeactivationCondition
		{
			get
			{
				PdfRichMediaDeactivationCondition result = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
				string value = dictionary.GetKeyValueAsString("/Condition", "/XD");

				switch (value)
				{
					case "/XD":
						result = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
						break;

					case "/PC":
						result = PdfRichMediaDeactivationCondition.PageClose;
						break;

					case "/PI":
						result = PdfRichMediaDeactivationCondition.PageInvisible;
						break;
				}

				return result;
			}
			set
			{
				switch (value)
				{
					case PdfRichMediaDeactivationCondition.ExplicitDeactivation:
						dictionary[PdfNames.Condition] = PdfNames.XD;
						break;

					case PdfRichMediaDeactivationCondition.PageClose:
						dictionary[PdfNames.Condition] = PdfNames.PC;
						break;

					case PdfRichMediaDeactivationCondition.PageInvisible:
						dictionary[PdfNames.Condition] = PdfNames.PI;
						break;
				}
			}
		}
	}
}

using System;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents an action that resolves a Uniform Resource Locator (URL-remote location on the web).
	/// </summary>
	public class PdfUriAction : PdfAction
	{
		/// <summary>
		/// Initializes a new instance of the PdfUriAction class.
		/// </summary>
		public PdfUriAction()
		{
			// The S entry marks this action dictionary as a URI action.
			this.CosAction[PdfNames.S] = PdfNames.URI;
		}

		/// <summary>
		/// Initializes a new instance of the PdfUriAction class for the specified uri.
		/// </summary>
		/// <param name="uri">Uniform Resource Locator (URL).</param>
		public PdfUriAction(string uri)
			: this()
		{
			this.URI = uri;
		}

		internal PdfUriAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
		}

		/// <summary>
		/// Gets or sets a Uniform Resource Locator (URL).
		/// </summary>
		public string URI
		{
			get
			{
				// A missing URI entry, or one that is not a string, yields an empty string, never
				// null.
				string uri = string.Empty;

				PdfCosString cosString = this.CosAction[PdfNames.URI] as PdfCosString;

				if (cosString != null)
				{
					if (cosString.BinaryValue != null)
					{
						// Raw bytes, when present, take precedence over Value and are decoded as
						// UTF-8.
						uri = Encoding.UTF8.GetString(cosString.BinaryValue, 0, cosString.BinaryValue.Length);
					}
					else
					{
						uri = cosString.Value;
					}
				}

				return uri;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("URI");
				}

				this.CosAction[PdfNames.URI] = new PdfCosString(value);
			}
		}
	}
}

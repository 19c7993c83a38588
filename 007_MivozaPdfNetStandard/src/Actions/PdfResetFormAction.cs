using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
	/// <summary>
	/// Represents an action that resets form fields to their default values.
	/// </summary>
	public class PdfResetFormAction : PdfAction
	{
		/// <summary>
		/// Collection of form fields.
		/// </summary>
		protected List<string> fields;

		/// <summary>
		/// Initializes a new instance of the PdfResetFormAction class.
		/// </summary>
		public PdfResetFormAction()
		{
			this.CosAction[PdfNames.S] = PdfNames.ResetForm;
			this.fields = new List<string>();
		}

		internal PdfResetFormAction(PdfCosDictionary aCosAction)
			: base(aCosAction)
		{
			this.fields = new List<string>();

			PdfCosArray array = aCosAction.GetKeyValueAsArray("/Fields", null);

			if (array != null)
			{
				for (int i = 0; i < array.Length; i++)
				{
					PdfCosString item = array.GetElement(i) as PdfCosString;

					if (item != null)
					{
						this.fields.Add(item.Value);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a collection of form fields.
		/// </summary>
		public List<string> Fields
		{
			get
			{
				return this.fields;
			}
			set
			{
				if (value == null)
				{
					this.CosAction[PdfNames.Fields] = null;
					return;
				}

				this.fields = value;

				PdfCosArray array = this.CosAction[PdfNames.Fields] as PdfCosArray;
				if (array == null)
				{
					array = new PdfCosArray();
					this.CosAction[PdfNames.Fields] = array;
				}

				if (array != null)
				{
					array.Clear();

					for (int i = 0; i < this.fields.Count; i++)
					{
						PdfCosString item = new PdfCosString(this.fields[i]);
						array.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets value indicating whether to reset form fields specified in the <see cref="Fields"/> collection or inverse this collection.
		/// </summary>
		public bool ResetFields
		{
			get
			{
				return (this.CosAction.GetKeyValueAsInt("/Flags", 0) & 0x01) != 0x01;
			}
			set
			{
				int flags = value ? 0 : 1;

				this.CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
			}
		}
	}
}

using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <summary>
	/// Represents operator of marked content. Operands: Tag 
	/// </summary>
	public class PdfBeginMarkedContentOperator : PdfContentStreamOperator
	{
		private PdfCosName _tag;

		/// <summary>
		/// Creates a new instance of <see cref="PdfBeginMarkedContentOperator"/> class.
		/// </summary>
		public PdfBeginMarkedContentOperator()
			: base(PdfContentStreamOperatorType.BeginMarkedContent)
		{ 
		}

		/// <summary>
		/// Creates a new instance of <see cref="PdfBeginMarkedContentOperator"/> class.
		/// </summary>
		/// <param name="tag">The tag.</param>
		public PdfBeginMarkedContentOperator(PdfCosName tag) 
			: base(PdfContentStreamOperatorType.BeginMarkedContent)
		{ 
			_tag = tag;
		}

		/// <summary>
		/// Gets or sets tag.
		/// </summary>
		public PdfCosName Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Tag");
				}
				_tag = value;
			}
		}

		internal override void WriteOperator(Stream outputStream)
		{
			if (_tag != null)
			{
				outputStream.Write(_tag.Value);
				outputStream.WriteByte((byte)' ');
			}
			base.WriteOperator(outputStream);
		}
	}
}

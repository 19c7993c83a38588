using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Annotations;

namespace Mivoza.Pdf.Content
{
	/// <summary>
	/// Represents PDF text visual object
	/// </summary>
	public class PdfTextVisualObject : PdfVisualObject
	{
		PdfTextFragment fragment;
		PdfTextRenderingMode renderingMode;
		double characterSpacing;
		double wordSpacing;
		double horizontalScaling;
		double textLeading;
		double textRise;
		PdfMatrix textMatrix;
		string orderPartition;
		Core.Cos.PdfCosDictionary addPackage;

		internal PdfTextVisualObject(PdfTextFragment textWithState)
		{
			fragment = textWithState;
			type = PdfVisualObjectType.Text;
		}

		/// <summary>
		/// Gets the text fragment.
		/// </summary>
		public PdfTextFragment TextFragment
		{
			get
			{
				return fragment;
			}
		}

		/// <summary>
		/// Gets the text rendering mode.
		/// </summary>
		public PdfTextRenderingMode RenderingMode
		{
			get
			{
				return renderingMode;
			}
			internal set
			{
				renderingMode = value;
			}
		}

		/// <summary>
		/// Gets the character spacing.
		/// </summary>
		public double CharacterSpacing
		{
			get
			{
				return characterSpacing;
			}
			internal set
			{
				characterSpacing = value;
			}
		}

		/// <summary>
		/// Gets the word spacing.
		/// </summary>
		public double WordSpacing
		{
			get
			{
				return wordSpacing;
			}
			internal set
			{
				wordSpacing = value;
			}
		}

		/// <summary>
		/// Gets the horizontal scaling value.
		/// </summary>
		public double HorizontalScaling
		{
			get
			{
				return horizontalScaling;
			}
			internal set
			{
				horizontalScaling = value;
			}
		}

		/// <summary>
		/// Gets the text leading.
		/// </summary>
		public double TextLeading
		{
			get
			{
				return textLeading;
			}
			internal set
			{
				textLeading = value;
			}
		}

		/// <summary>
		/// Gets the text rise.
		/// </summary>
		public double TextRise
		{
			get
			{
				return textRise;
			}
			internal set
			{
				textRise = value;
			}
		}

		/// <summary>
		/// Gets the text matrix.
		/// </summary>
		public PdfMatrix TextMatrix
		{
			get
			{
				return textMatrix;
			}
			internal set
			{
				textMatrix = value;
			}
		}

		internal string FontDictionaryID
		{
			get
			{
				return orderPartition;
			}
			set
			{
				orderPartition = value;
			}
		}
		internal Core.Cos.PdfCosDictionary FontDictionary
		{
			get
			{
				return addPackage;
			}
			set
			{
				addPackage = value;
			}
		}
		/// <summary>
		/// Returns a System.String that represents the current PdfTextVisualObject content.
		/// </summary>
		public override string ToString()
		{
			if (fragment == null)
			{
				return "";
			}
			else
			{
				return fragment.ToString();
			}
		}
	}
}

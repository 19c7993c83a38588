using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Contains standard Annotations names.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The PDF 1.4 specification defines a standard set of names representing iconic images 
	/// to be used in visualizing the effect of <see cref="T:Mivoza.Pdf.Annotations.PdfTextAnnotation">PdfTextAnnotation</see> objects. 
	/// Standard names are defined for the following text annotation icon:
	/// </para>
	/// <list type="number">
	/// <item>
	/// <para>
	/// Comment
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// Help
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// Insert
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// Key
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// NewParagraph
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// Note
	/// </para>
	/// </item>
	/// <item>
	/// <para>
	/// Paragraph
	/// </para>
	/// </item>
	/// </list>
	/// </remarks>
	public class PdfTextAnnotationName
	{
		/// <summary>
		/// Comment annotation name.
		/// </summary>
		public const string Comment = "Comment";

		/// <summary>
		/// Check annotation name.
		/// </summary>
		public const string Check = "Check";

		/// <summary>
		/// Circle annotation name.
		/// </summary>
		public const string Circle = "Circle";

		/// <summary>
		/// Cross annotation name.
		/// </summary>
		public const string Cross = "Cross";

		/// <summary>
		/// Help annotation name.
		/// </summary>
		public const string Help = "Help";

		/// <summary>
		/// Insert annotation name.
		/// </summary>
		public const string Insert = "Insert";

		/// <summary>
		/// Key annotation name.
		/// </summary>
		public const string Key = "Key";

		/// <summary>
		/// NewParagraph annotation name.
		/// </summary>
		public const string NewParagraph = "NewParagraph";

		/// <summary>
		/// Note annotation name.
		/// </summary>
		public const string Note = "Note";

		/// <summary>
		/// Paragraph annotation name.
		/// </summary>
		public const string Paragraph = "Paragraph";

		/// <summary>
		/// RightArrow annotation name.
		/// </summary>
		public const string RightArrow = "RightArrow";

		/// <summary>
		/// RightPointer annotation name.
		/// </summary>
		public const string RightPointer = "RightPointer";

		/// <summary>
		/// Star annotation name.
		/// </summary>
		public const string Star = "Star";

		/// <summary>
		/// UpArrow annotation name.
		/// </summary>
		public const string UpArrow = "UpArrow";

		/// <summary>
		/// UpLeftArrow annotation name.
		/// </summary>
		public const string UpLeftArrow = "UpLeftArrow";

		/// <summary>
		/// Determines whether the specified PDF ICON name is pre-defined. 
		/// </summary>
		/// <param name="iconName">PDF ICON name.</param>
		internal static bool IsPredefined(string iconName)
		{
			if (iconName != Comment)
			{
				if (iconName != Check)
				{
					if (iconName != Circle && iconName != Cross)
					{
						if (iconName != Help)
						{
							if (iconName != Insert)
							{
								if (iconName != Key && iconName != NewParagraph && iconName != Note)
								{
									if (iconName != Paragraph)
									{
										if (iconName != RightArrow && iconName != RightPointer && iconName != Star)
										{
											if (iconName != UpArrow)
											{
												return iconName == UpLeftArrow;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return true;
		}
	}
}

/*
 * Wraps a group dictionary, either new with its Type set to Group or an existing one adopted as
 * given; GetInstance returns the transparency subclass when the S entry is /Transparency.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF group XObject.
	/// </summary>
	public class PdfGroupXObject
	{

		#region Fields

		protected PdfCosDictionary cosGroup;

		#endregion

		#region Ctors

		internal PdfGroupXObject()
		{
			cosGroup = new PdfCosDictionaryContainer();
			// Only a newly built dictionary gets this Type entry; an adopted one is left
			// unchanged.
			cosGroup[Core.PdfNames.Type] = Core.PdfNames.Group;
		}

		internal PdfGroupXObject(PdfCosDictionary cosGroupDictionary)
		{
			cosGroup = cosGroupDictionary;
		}

		#endregion

		#region Properties

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return cosGroup;
			}
		}

		#endregion

		#region Methods

		internal static PdfGroupXObject GetInstance(PdfCosDictionary cosGroupDictionary)
		{
			PdfGroupXObject group = null;

			// A missing S entry reads as an empty string, so it gets the plain base wrapper.
			if (cosGroupDictionary.GetKeyValueAsString(Core.PdfNames.S, "") == "/Transparency")
			{
				group = new PdfTransparencyGroup(cosGroupDictionary);
			}
			else
			{
				group = new PdfGroupXObject(cosGroupDictionary);
			}

			return group;
		}

		#endregion

	}
}

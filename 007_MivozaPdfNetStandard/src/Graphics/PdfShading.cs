/*
 * Base wrapper around a shading dictionary container that subclasses read and write through
 * ShadingDictionary. It caches the color space as an object and keeps the /ColorSpace entry in
 * step with it. CreateFromDictionary chooses the subclass from the ShadingType number.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	public class PdfShading
	{
		#region Private or internal fields

		private PdfCosDictionaryContainer _shadingDict;
		private PdfColorSpace _colorSpace;

		#endregion

		#region Internal Constructors
		/// <summary>
		/// New shadings start with an empty dictionary and an RGB color space that is also written
		/// into /ColorSpace.
		/// </summary>
		internal PdfShading()
		{
			this._shadingDict = new PdfCosDictionaryContainer();
			this.ColorSpace = new PdfRgbColorSpace();
		}

		internal PdfShading(PdfCosDictionaryContainer shadingDict)
		{
			this._shadingDict = shadingDict;
			PdfCosObject colorSpace = shadingDict[PdfNames.ColorSpace];

			// Without a /ColorSpace entry the cached color space stays null.
			if (colorSpace != null)
			{
				this._colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpace);
			}
		}
		#endregion

		#region Public Properties

		internal PdfCosDictionaryContainer ShadingDictionary
		{
			get
			{
				return this._shadingDict;
			}
		}

		public PdfColorSpace ColorSpace
		{
			get
			{
				return this._colorSpace;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("ColorSpace", "ColorSpace cannot be null.");

				this._colorSpace = value;
				this._shadingDict["/ColorSpace"] = this._colorSpace.CosColorSpace;
			}
		}

		public bool AntiAlias
		{
			get
			{
				// A missing /AntiAlias entry reads as false.
				return this._shadingDict.GetKeyValueAsBool("/AntiAlias", false);
			}
			set
			{
				this._shadingDict[PdfNames.AntiAlias] = new PdfCosBoolean(value);
			}
		}
		#endregion

		#region Internal Methods
		internal static PdfShading CreateFromDictionary(PdfCosDictionaryContainer shadingDict)
		{
			PdfShading shading = null;
			// A missing ShadingType reads as 0 and falls to the default branch. Types 1, 2 and 3
			// get their own classes, and any other number, such as 4, gets a plain PdfShading.
			int shadingType = (int)shadingDict.GetKeyValueAsNumber(PdfNames.ShadingType, 0);

			switch (shadingType)
			{
				case 1:
					shading = new PdfFunctionShading(shadingDict);
					break;
				case 2:
					shading = new PdfAxialShading(shadingDict);
					break;
				case 3:
					shading = new PdfRadialShading(shadingDict);
					break;
				default:
					shading = new PdfShading(shadingDict);
					break;
			}

			return shading;
		}
		#endregion
	}
}

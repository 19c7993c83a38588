/*
 * Registers drawing resources (XObjects, color spaces, fonts, extended graphics states, patterns
 * and shadings) in the /Resources dictionary of a wrapped COS dictionary, and looks them up by
 * name. Each Add method creates /Resources and the per-category subdictionary on first use. It
 * reuses the existing key when the same object is already listed, or otherwise stores it under the
 * first free generated name. It returns that name for use in content-stream operators. The Get
 * methods search the container's own resources first, then each ancestor reached through /Parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
namespace Mivoza.Pdf
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfContentStreamContainer
	{
		/// <summary>
		/// The dictionary whose /Resources entry every Add and Get method reads and writes;
		/// replacing it through the property redirects all later calls.
		/// </summary>
		protected PdfCosDictionaryContainer contentStreamContainer;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfContentStreamContainer(PdfCosDictionaryContainer contentStreamContainer)
		{
			this.contentStreamContainer = contentStreamContainer;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosDictionaryContainer ContentStreamContainer
		{
			get
			{
				return contentStreamContainer;
			}
			set
			{
				contentStreamContainer = value;
			}
		}

		/// <summary>
		/// Empty here; derived classes can override this and RestoreVisualCoordinateSystem.
		/// </summary>
		internal virtual void ResetPdfCoordinateSystem()
		{
		}

		internal virtual void RestoreVisualCoordinateSystem()
		{
		}

		/// <summary>
		/// Returns the resource name for xObject, adding it under /Resources /XObject only when no
		/// existing entry compares equal to it with ==.
		/// </summary>
		internal string AddXObjectResource(PdfCosDictionary xObject)
		{
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;
			if (xObjects == null)
			{
				xObjects = new PdfCosDictionary();
				resources[PdfNames.XObject] = xObjects;
			}

			// An empty name means no matching entry was found; the Length check below depends on
			// this.
			string resourceName = "";
			foreach (var entry in xObjects.Items)
			{
				if (entry.Value == xObject)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				// Probes "/XO0", "/XO1", … and keeps the first one with no entry. For example, if
				// XO0 and XO1 are taken, the loop stops at index 2 and stores the object under
				// "/XO2".
				int index = 0;
				resourceName = string.Format("/XO{0}", index);
				while (xObjects[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/XO{0}", index);
				}

				xObjects[resourceName] = xObject;
			}

			return resourceName;
		}

		internal string AddColorSpaceResource(PdfColorSpace colorSpace)
		{
			// Rgb, Cmyk and Gray color spaces are returned by their own Name and are never written
			// into /Resources /ColorSpace.
			if (colorSpace.Type == PdfColorSpaceType.Rgb || colorSpace.Type == PdfColorSpaceType.Cmyk || colorSpace.Type == PdfColorSpaceType.Gray)
			{
				return colorSpace.Name;
			}

			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary colorSpaces = resources[PdfNames.ColorSpace] as PdfCosDictionary;
			if (colorSpaces == null)
			{
				colorSpaces = new PdfCosDictionary();
				resources[PdfNames.ColorSpace] = colorSpaces;
			}

			string resourceName = "";
			foreach (var entry in colorSpaces.Items)
			{
				// Matching compares the entry with colorSpace.CosColorSpace, the same object that
				// is stored below, so a second call for the same color space returns the same
				// "/CS" name.
				if (entry.Value == colorSpace.CosColorSpace)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				int index = 0;
				resourceName = string.Format("/CS{0}", index);
				while (colorSpaces[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/CS{0}", index);
				}

				colorSpaces[resourceName] = colorSpace.CosColorSpace;
			}

			return resourceName;
		}

		/// <summary>
		/// Follows the same find-or-add scheme under /Resources /Font. The font's FontDictionary is
		/// both the match key and the stored value, and names are "/F" plus the first free index.
		/// </summary>
		internal string AddFontResource(PdfFont font)
		{
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
			if (fonts == null)
			{
				fonts = new PdfCosDictionary();
				resources[PdfNames.Font] = fonts;
			}

			string resourceName = "";
			foreach (var entry in fonts.Items)
			{
				if (entry.Value == font.FontDictionary)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				int index = 0;
				resourceName = string.Format("/F{0}", index);
				while (fonts[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/F{0}", index);
				}

				fonts[resourceName] = font.FontDictionary;
			}

			return resourceName;
		}

		/// <summary>
		/// Follows the same find-or-add scheme under /Resources /ExtGState. The state's
		/// CosDictionaryContainer is matched and stored, and names are "/GS" plus the first free
		/// index.
		/// </summary>
		internal string AddGraphicsStateResource(PdfExtendedGraphicState graphicState)
		{
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary graphicStates = resources[PdfNames.ExtGState] as PdfCosDictionary;
			if (graphicStates == null)
			{
				graphicStates = new PdfCosDictionary();
				resources[PdfNames.ExtGState] = graphicStates;
			}

			string resourceName = "";
			foreach (var entry in graphicStates.Items)
			{
				if (entry.Value == graphicState.CosDictionaryContainer)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				int index = 0;
				resourceName = string.Format("/GS{0}", index);
				while (graphicStates[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/GS{0}", index);
				}

				graphicStates[resourceName] = graphicState.CosDictionaryContainer;
			}

			return resourceName;
		}

		/// <summary>
		/// Follows the same find-or-add scheme under /Resources /Pattern with "/PAT" names. Shading
		/// patterns added to a page are also positioned on it.
		/// </summary>
		internal string AddPatternResource(PdfPattern pattern)
		{
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary patterns = resources[PdfNames.Pattern] as PdfCosDictionary;
			if (patterns == null)
			{
				patterns = new PdfCosDictionary();
				resources[PdfNames.Pattern] = patterns;
			}

			string resourceName = "";
			foreach (var entry in patterns.Items)
			{
				if (entry.Value == pattern.PatternDictionary)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				int index = 0;
				resourceName = string.Format("/PAT{0}", index);
				while (patterns[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/PAT{0}", index);
				}

				patterns[resourceName] = pattern.PatternDictionary;
			}

			// Runs after naming, so it also runs when an existing entry was reused. Containers
			// that are not a PdfPage, and patterns that are not shading patterns, skip placement.
			PdfPage page = this as PdfPage;
			if (page != null && pattern is PdfShadingPattern)
			{
				// Uses CropBox when present and falls back to MediaBox. The box corners and the
				// page rotation build the matrix passed to PlaceOnPage.
				PdfStandardRectangle box = page.CropBox ?? page.MediaBox;
				(pattern as PdfShadingPattern).PlaceOnPage(PdfContentStreamExtensions.PageMatrix(box.LLX, box.LLY, box.URX, box.URY, page.Rotation));
			}

			return resourceName;
		}

		/// <summary>
		/// Follows the same find-or-add scheme under /Resources /Shading. The ShadingDictionary is
		/// matched and stored, and names are "/SH" plus the first free index.
		/// </summary>
		internal string AddShadingResource(PdfShading shading)
		{
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources == null)
			{
				resources = new PdfCosDictionary();
				contentStreamContainer[PdfNames.Resources] = resources;
			}

			PdfCosDictionary shadings = resources[PdfNames.Shading] as PdfCosDictionary;
			if (shadings == null)
			{
				shadings = new PdfCosDictionary();
				resources[PdfNames.Shading] = shadings;
			}

			string resourceName = "";
			foreach (var entry in shadings.Items)
			{
				if (entry.Value == shading.ShadingDictionary)
				{
					resourceName = entry.Key.Value;
					break;
				}
			}

			if (resourceName.Length == 0)
			{
				int index = 0;
				resourceName = string.Format("/SH{0}", index);
				while (shadings[resourceName] != null)
				{
					index++;
					resourceName = string.Format("/SH{0}", index);
				}

				shadings[resourceName] = shading.ShadingDictionary;
			}

			return resourceName;
		}

		/// <summary>
		/// Returns the entry resourceID from the resourceType subdictionary of this container's
		/// /Resources. If it is absent there, it moves to the /Parent dictionary and repeats. It
		/// returns null when the chain ends without a match.
		/// </summary>
		private PdfCosObject FindResource(PdfCosName resourceType, PdfCosName resourceID)
		{
			PdfCosObject resource = null;
			PdfCosDictionary resources = contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			PdfCosDictionary container = contentStreamContainer;
			// Holds every dictionary already searched. A /Parent chain that loops back is caught
			// by the reference check below and ends the search instead of looping forever.
			List<PdfCosDictionary> visited = new List<PdfCosDictionary> { container };
			while (resource == null)
			{
				if (resources != null)
				{
					PdfCosDictionary typeResources = resources[resourceType] as PdfCosDictionary;
					if (typeResources != null)
					{
						resource = typeResources[resourceID];
					}
				}

				if (resource == null)
				{
					// A missing or non-dictionary /Parent gives null, which stops the walk.
					container = (container[PdfNames.Parent] as PdfCosDictionary);
					if (container == null || visited.Exists(c => ReferenceEquals(c, container)))
					{
						break;
					}

					visited.Add(container);

					// An ancestor without /Resources leaves resources null. That level is skipped
					// and the walk continues to its parent.
					resources = (container[PdfNames.Resources] as PdfCosDictionary);
				}
			}

			return resource;
		}

		/// <summary>
		/// All the Get methods cast the FindResource result with "as", so an entry of an unexpected
		/// COS type yields null just like a missing one.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosDictionary GetGraphicsStateResource(PdfCosName gsID)
		{
			return FindResource(PdfNames.ExtGState, gsID) as PdfCosDictionary;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosStream GetXObjectResource(PdfCosName xObjectID)
		{
			return FindResource(PdfNames.XObject, xObjectID) as PdfCosStream;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosDictionary GetFontResource(PdfCosName fontID)
		{
			return FindResource(PdfNames.Font, fontID) as PdfCosDictionary;
		}

		/// <summary>
		/// Returns the raw COS object without a cast, so any type of color space entry is passed
		/// through.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosObject GetColorSpaceResource(PdfCosName colorSpaceID)
		{
			return FindResource(PdfNames.ColorSpace, colorSpaceID);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosDictionary GetPatternResource(PdfCosName patternID)
		{
			return FindResource(PdfNames.Pattern, patternID) as PdfCosDictionary;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfCosDictionary GetShadingResource(PdfCosName shadingID)
		{
			return FindResource(PdfNames.Shading, shadingID) as PdfCosDictionary;
		}
	}
}

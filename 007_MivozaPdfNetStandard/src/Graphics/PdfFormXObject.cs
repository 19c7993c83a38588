/*
 * Wraps a PDF stream dictionary as a Form XObject and keeps the typed properties and the
 * dictionary entries in step. The constructors either build a new dictionary and a fresh content
 * stream, or wrap an existing stream. The dictionary they build holds Type, Subtype, a BBox of [0
 * 0 w h] and Resources with a ProcSet. Every constructor binds a PdfGraphics whose ContentStream
 * is this same dictionary, so drawing through Graphics writes into the form. Width, Height and the
 * coordinate-system overrides all read the BBox entry, so it must be a four-number array.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.NetStandard;

using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a PDF Form XObject.
	/// </summary>
	public class PdfFormXObject : PdfContentStreamContainer
	{

		#region Fields

		/// <summary>
		/// Created by each constructor and never replaced afterwards.
		/// </summary>
		private PdfGraphics m_graphics;
		/// <summary>
		/// Typed views kept alongside the Measure, PtData and Group entries; each setter writes the
		/// field and the matching dictionary key together.
		/// </summary>
		private PdfMeasure m_measure;
		private PdfPointData m_pointData;
		/// <summary>
		/// Filled from an existing Group dictionary only by the wrapping constructor; the new-form
		/// constructors leave it null.
		/// </summary>
		private PdfGroupXObject m_group;

		#endregion

		#region Ctors

		/// <summary>
		/// Constructs a 'PdfFormXObject' instance.
		/// </summary>
		public PdfFormXObject(double width, double height) : base(new PdfCosStream())
		{
			// The BBox [0 0 width height] puts the form's lower-left corner at the origin; e.g.
			// width 200 and height 100 give BBox [0 0 200 100], which Width and Height read back
			// as 200 and 100.
			contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			var bbox = new PdfCosArray(new double[] {0, 0, width, height});
			contentStreamContainer[PdfNames.BBox] = bbox;
			var procSet = new PdfCosArray();
			procSet.Add(new PdfCosName("/PDF"));
			procSet.Add(new PdfCosName("/Text"));
			procSet.Add(new PdfCosName("/ImageB"));
			procSet.Add(new PdfCosName("/ImageC"));
			var resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;
			contentStreamContainer[PdfNames.Resources] = resources;
			m_graphics = new PdfGraphics(this);
			m_graphics.ContentStream = contentStreamContainer as PdfCosStream;
			m_graphics.ContentStream.InternalStream = new PdfBlockStream();
			// SetTopLeftOrigin gets the new empty stream and the BBox bounds before any drawing
			// call; RestoreVisualCoordinateSystem makes the same call later from the stored BBox.
			ActionSet.SetTopLeftOrigin(m_graphics.ContentStream.InternalStream, 0, 0, width, height, 0);
		}

		/// <summary>
		/// Constructs a 'PdfFormXObject' instance.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfFormXObject(PdfCosStream cosFormXObject) : base(cosFormXObject)
		{
			// Only Subtype is forced here. Type, BBox, Resources and the existing stream data are
			// kept as found, and Graphics writes into that existing stream.
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			m_graphics = new PdfGraphics(this);
			m_graphics.ContentStream = contentStreamContainer as PdfCosStream;
			// A Group entry that is not a dictionary is ignored, and TransparencyGroup stays null.
			PdfCosDictionary groupAccess = contentStreamContainer[PdfNames.Group] as PdfCosDictionary;

			if (groupAccess != null)
			{
				m_group = PdfGroupXObject.GetInstance(groupAccess);
			}
		}

		/// <summary>
		/// Builds a form sized to the image's oriented dimensions and draws the image into it, with
		/// placement chosen from the image's Orientation.
		/// </summary>
		internal PdfFormXObject(PdfImage image) : base(new PdfCosStream())
		{
			contentStreamContainer[PdfNames.Type] = PdfNames.XObject;
			contentStreamContainer[PdfNames.Subtype] = PdfNames.Form;
			// The oriented width and height size both the BBox and the DrawImage calls below.
			double width = image.OrientedWidth;
			double height = image.OrientedHeight;
			var bbox = new PdfCosArray(new double[] { 0, 0, width, height });
			contentStreamContainer[PdfNames.BBox] = bbox;
			var procSet = new PdfCosArray();
			procSet.Add(new PdfCosName("/PDF"));
			procSet.Add(new PdfCosName("/Text"));
			procSet.Add(new PdfCosName("/ImageB"));
			procSet.Add(new PdfCosName("/ImageC"));
			var resources = new PdfCosDictionary();
			resources[PdfNames.ProcSet] = procSet;
			contentStreamContainer[PdfNames.Resources] = resources;
			m_graphics = new PdfGraphics(this);
			m_graphics.ContentStream = contentStreamContainer as PdfCosStream;
			m_graphics.ContentStream.InternalStream = new PdfBlockStream();
			ActionSet.SetTopLeftOrigin(m_graphics.ContentStream.InternalStream, 0, 0, width, height, 0);
			// The caller's orientation is saved, and each DrawImage call sees propStoreID. The
			// saved value is put back after the switch, leaving the image as it was passed in.
			var val = image.Orientation;
			image.Orientation = ProjectType.propStoreID;

			// Each case picks the anchor point, angle and flip for DrawImage. For example,
			// colorLength with width 200 and height 100 anchors at (200, 100) at 180 degrees. An
			// unrecognised value draws like propStoreID, at (0, 0) and unrotated.
			switch(val)
			{
				case ProjectType.propStoreID:
					m_graphics.DrawImage(image, 0, 0, width, height);
					break;
				case ProjectType.keywordsList:
					var size = m_graphics.DrawImage(image, 0, 0, width, height, 0, PdfFlipDirection.HorizontalFlip);
					break;
				case ProjectType.colorLength:
					size = m_graphics.DrawImage(image, width, height, width, height, 180);
					break;
				case ProjectType.filterDisposed:
					m_graphics.DrawImage(image, width, height, width, height, 180, PdfFlipDirection.HorizontalFlip);
					break;
				case ProjectType.childData:
					size = m_graphics.DrawImage(image, width, 0, width, height, -90, PdfFlipDirection.HorizontalFlip);
					break;
				case ProjectType.windowEnabled:
					m_graphics.DrawImage(image, width, 0, height, width, -90);
					break;
				case ProjectType.propStoreInitialized:
					size = m_graphics.DrawImage(image, 0, height, width, height, 90, PdfFlipDirection.HorizontalFlip);
					break;
				case ProjectType.dataAvailable:
					size = m_graphics.DrawImage(image, 0, height, width, height, 90);
					break;
				default:
					m_graphics.DrawImage(image, 0, 0, width, height);
					break;
			}

			image.Orientation = val;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Provides access to currently used cos dictionary for specified Form XObject.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			// Returns the same dictionary the constructors filled, so edits to it change the form
			// directly.
			get
			{
				return contentStreamContainer;
			}
		}

		/// <summary>
		/// Obtains 'PdfFormXObject' width.
		/// </summary>
		public virtual double Width
		{
			get
			{
				// BBox is [left bottom right top]; e.g. [10 20 110 70] gives a width of 100 here
				// and a height of 50 in Height.
				PdfCosArray bbox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
				double left = bbox.GetElementAsNumber(0);
				double right = bbox.GetElementAsNumber(2);

				return right - left;
			}
		}


		/// <summary>
		/// Obtains 'PdfFormXObject' height.
		/// </summary>
		public virtual double Height
		{
			// PdfPageContent overrides both getters, so base code that calls Height, such as
			// ResetPdfCoordinateSystem, gets its stored source height instead.
			get
			{
				PdfCosArray bbox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
				double bottom = bbox.GetElementAsNumber(1);
				double top = bbox.GetElementAsNumber(3);

				return top - bottom;
			}
		}

		/// <summary>
		/// Obtains graphics associated with this 'PdfFormXObject'.
		/// </summary>
		public PdfGraphics Graphics
		{
			get
			{
				return m_graphics;
			}
		}

		/// <summary>
		/// Defines the relationship between coordinate systems in the Form XObject and the real world.
		/// </summary>
		public PdfMeasure Measure
		{
			get
			{
				return m_measure;
			}
			set
			{
				// The field and the Measure entry change together; assigning null writes null
				// under the key.
				m_measure = value;

				if (m_measure != null)
				{
					contentStreamContainer[PdfNames.Measure] = m_measure.CosDictionary;
				}
				else
				{
					contentStreamContainer[PdfNames.Measure] = null;
				}
			}
		}

		/// <summary>
		/// Provides geospatial points associated with the 'PdfFormXObject'.
		/// </summary>
		public PdfPointData PointData
		{
			get
			{
				return m_pointData;
			}
			set
			{
				// Same pairing for the PtData entry as Measure uses.
				m_pointData = value;

				if (m_pointData != null)
				{
					contentStreamContainer[PdfNames.PtData] = m_pointData.CosDictionary;
				}
				else
				{
					contentStreamContainer[PdfNames.PtData] = null;
				}
			}
		}

		/// <summary>
		/// Obtains or sets a group XObject describing attributes for the transparency model
		/// of the form XObject and/or the colorspace of the group's content.
		/// </summary>
		public PdfGroupXObject TransparencyGroup
		{
			get
			{
				return m_group;
			}
			set
			{
				// Same pairing for the Group entry; the wrapping constructor is the only other
				// place m_group is set.
				m_group = value;

				if (m_group != null)
				{
					contentStreamContainer[PdfNames.Group] = m_group.CosDictionary;
				}
				else
				{
					contentStreamContainer[PdfNames.Group] = null;
				}
			}
		}

		/// <summary>
		/// Obtains or sets the matrix that maps the form space to the parent content unit space.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				// Yields null when the entry is missing, is not an array or does not hold exactly
				// six numbers; each call builds a new PdfMatrix from the stored values.
				PdfMatrix matrix = null;
				var arrayMatrix = contentStreamContainer[PdfNames.Matrix] as PdfCosArray;

				if (arrayMatrix != null)
				{
					if (arrayMatrix.Length == 6)
					{
						matrix = new PdfMatrix(arrayMatrix.ToDoubleArray());
					}
				}

				return matrix;
			}
			set
			{
				// The values are written in PDF matrix order a b c d e f, as M11, M12, M21, M22,
				// TX, TY.
				if (value != null)
				{
					contentStreamContainer[PdfNames.Matrix] = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
				}
				else
				{
					contentStreamContainer[PdfNames.Matrix] = null;
				}
			}
		}

		#endregion

		#region Methods

		internal override void ResetPdfCoordinateSystem()
		{
			// The two matrices compose to x' = x, y' = Height - y, which flips y within the box
			// height; e.g. Height 100 maps y 30 to 70.
			ActionSet.ConcatenateMatrix(m_graphics.ContentStream.InternalStream, 1, 0, 0, 1, 0, Height);
			ActionSet.ConcatenateMatrix(m_graphics.ContentStream.InternalStream, 1, 0, 0, -1, 0, 0);
		}

		internal override void RestoreVisualCoordinateSystem()
		{
			// Reads the current BBox rather than the constructor's size, so a wrapped stream, or a
			// form whose BBox was changed, gets its own bounds.
			PdfCosArray bbox = contentStreamContainer[PdfNames.BBox] as PdfCosArray;
			double left = bbox.GetElementAsNumber(0);
			double bottom = bbox.GetElementAsNumber(1);
			double right = bbox.GetElementAsNumber(2);
			double top = bbox.GetElementAsNumber(3);
			ActionSet.SetTopLeftOrigin(m_graphics.ContentStream.InternalStream, left, bottom, right, top, 0);
		}

		#endregion

	}
}

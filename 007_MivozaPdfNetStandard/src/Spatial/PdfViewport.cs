/*
 * Wraps a viewport dictionary and exposes its BBox, Name, Measure and PtData entries. Bounds,
 * Measure and PointData are wrapper objects built once from the dictionary and cached in fields.
 * Their setters update the field and the matching key together, so the cached wrappers and the
 * dictionary stay in step only while changes go through these properties.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
	public class PdfViewport
	{
		#region Constructors

		public PdfViewport()
		{
			cosViewport = new PdfCosDictionaryContainer();
			cosViewport[PdfNames.Type] = PdfNames.Viewport;
			// Assigned through the property rather than the field, so the zero rectangle is also
			// written to BBox.
			Bounds = new PdfStandardRectangle(0, 0, 0, 0);
		}

		internal PdfViewport(PdfCosDictionary cosViewport)
		{
			this.cosViewport = cosViewport;

			// bounds
			var cosBoundBox = cosViewport[PdfNames.BBox] as PdfCosArray;
			// A missing or non-array entry leaves the cached wrapper null, so the getter returns
			// null.
			if (cosBoundBox != null)
			{
				bounds = new PdfStandardRectangle();
				bounds.CosArray = cosBoundBox;
			}

			// measure
			var cosMeasure = cosViewport[PdfNames.Measure] as PdfCosDictionary;
			if (cosMeasure != null)
			{
				measure = PdfMeasure.CreateMeasure(cosMeasure);
			}

			// point data
			var cosPointData = cosViewport[PdfNames.PtData] as PdfCosDictionary;
			if (cosPointData != null)
			{
				pointData = new PdfPointData(cosPointData);
			}
		}

		#endregion Constructors

		#region Properties

		internal PdfCosDictionary CosDictionary
		{
			get
			{
				return cosViewport;
			}
		}

		public PdfStandardRectangle Bounds
		{
			get
			{
				return bounds;
			}

			set
			{
				// Bounds rejects null, unlike Name, Measure and PointData, which write null under
				// their key.
				if (value == null)
				{
					throw new System.ArgumentNullException("Bounds");
				}

				bounds = value;
				cosViewport[PdfNames.BBox] = bounds.CosArray;
			}
		}

		public string Name
		{
			get
			{
				// Returns null when Name is missing. The setter stores null to clear it.
				return cosViewport.GetKeyValueAsString("/Name", null);
			}

			set
			{
				if (value != null)
				{
					cosViewport[PdfNames.Name] = new PdfCosString(value);
				}
				else
				{
					cosViewport[PdfNames.Name] = null;
				}
			}
		}

		public PdfMeasure Measure
		{
			get
			{
				return measure;
			}

			set
			{
				measure = value;
				if (measure != null)
				{
					cosViewport[PdfNames.Measure] = measure.CosDictionary;
				}
				else
				{
					cosViewport[PdfNames.Measure] = null;
				}
			}
		}

		public PdfPointData PointData
		{
			get
			{
				return pointData;
			}

			set
			{
				pointData = value;
				if (pointData != null)
				{
					cosViewport[PdfNames.PtData] = pointData.CosDictionary;
				}
				else
				{
					cosViewport[PdfNames.PtData] = null;
				}
			}
		}

		#endregion Properties

		#region Fields

		private PdfCosDictionary cosViewport;
		private PdfStandardRectangle bounds;
		private PdfMeasure measure;
		private PdfPointData pointData;

		#endregion Fields
	}
}

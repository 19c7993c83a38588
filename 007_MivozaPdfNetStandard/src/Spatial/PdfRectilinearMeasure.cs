/*
 * Represents a rectilinear measure dictionary (Subtype RL) and keeps a wrapper for each of its
 * number-format arrays X, Y, D, A, T and S. The internal constructor reads those arrays once into
 * fields. After that, getters return the cached wrappers and setters replace both the field and
 * the dictionary entry. As a result, changes made to the dictionary by other means do not show in
 * these properties. ScaleRatio, Origin and CXY read the dictionary on every call instead.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
	public class PdfRectilinearMeasure : PdfMeasure
	{
		public PdfRectilinearMeasure()
		{
			cosMeasure[PdfNames.Subtype] = PdfNames.RL;
		}

		internal PdfRectilinearMeasure(PdfCosDictionary cosMeasure)
		{
			this.cosMeasure = cosMeasure;
			xAxis = ReadFormats(PdfNames.X);
			yAxis = ReadFormats(PdfNames.Y);
			distance = ReadFormats(PdfNames.D);
			area = ReadFormats(PdfNames.A);
			angle = ReadFormats(PdfNames.T);
			slope = ReadFormats(PdfNames.S);
		}

		/// <summary>
		/// Returns null when the key is absent or its value is not an array, so the matching
		/// property reads null.
		/// </summary>
		private PdfNumberFormatCollection ReadFormats(PdfCosName key)
		{
			PdfCosArray formats = cosMeasure[key] as PdfCosArray;
			return formats == null ? null : new PdfNumberFormatCollection(formats);
		}

		public string ScaleRatio
		{
			get
			{
				// Returns null when R is missing.
				return cosMeasure.GetKeyValueAsString("/R", null);
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("ScaleRatio");
				}
				cosMeasure[PdfNames.R] = new PdfCosString(value);
			}
		}

		public PdfNumberFormatCollection X
		{
			get
			{
				return xAxis;
			}

			set
			{
				// X, Distance and Area reject null, while Y, Angle and Slope accept it and write
				// null under their key.
				if (value == null)
				{
					throw new System.ArgumentNullException("X");
				}

				xAxis = value;
				cosMeasure[PdfNames.X] = xAxis.CosArray;
			}
		}

		public PdfNumberFormatCollection Y
		{
			get
			{
				return yAxis;
			}

			set
			{
				yAxis = value;
				// A null value writes null under Y rather than keeping the old array.
				if (yAxis != null)
				{
					cosMeasure[PdfNames.Y] = yAxis.CosArray;
				}
				else
				{
					cosMeasure[PdfNames.Y] = null;
				}
			}
		}

		public PdfNumberFormatCollection Distance
		{
			get
			{
				return distance;
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Distance");
				}

				distance = value;
				cosMeasure[PdfNames.D] = distance.CosArray;
			}
		}

		public PdfNumberFormatCollection Area
		{
			get
			{
				return area;
			}

			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Area");
				}

				area = value;
				cosMeasure[PdfNames.A] = area.CosArray;
			}
		}

		public PdfNumberFormatCollection Angle
		{
			get
			{
				return angle;
			}

			set
			{
				this.angle = value;
				if (angle != null)
				{
					cosMeasure[PdfNames.T] = angle.CosArray;
				}
				else
				{
					cosMeasure[PdfNames.T] = null;
				}
			}
		}

		public PdfNumberFormatCollection Slope
		{
			get
			{
				return slope;
			}

			set
			{
				this.slope = value;
				if (slope != null)
				{
					cosMeasure[PdfNames.S] = slope.CosArray;
				}
				else
				{
					cosMeasure[PdfNames.S] = null;
				}
			}
		}

		public PdfPoint Origin
		{
			get
			{
				// Read-only. Returns null unless O is an array of exactly two numbers; for
				// example, [10 20] gives the point (10, 20).
				PdfPoint origin = null;
				var cosO = cosMeasure[PdfNames.O] as PdfCosArray;
				if (cosO != null)
				{
					var origine = cosO.ToDoubleArray();
					if (origine.Length == 2)
					{
						origin = new PdfPoint(origine[0], origine[1]);
					}
				}

				return origin;
			}
		}

		public double CXY
		{
			get
			{
				// Returns 0 when CXY is absent.
				return cosMeasure.GetKeyValueAsNumber("/CXY", 0);
			}

			set
			{
				cosMeasure[PdfNames.CXY] = new PdfCosNumber(value);
			}
		}

		#region Fields

		private PdfNumberFormatCollection xAxis;
		private PdfNumberFormatCollection yAxis;
		private PdfNumberFormatCollection distance;
		private PdfNumberFormatCollection area;
		private PdfNumberFormatCollection angle;
		private PdfNumberFormatCollection slope;

		#endregion Fields
	}
}

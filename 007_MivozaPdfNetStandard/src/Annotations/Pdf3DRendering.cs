/*
 * Wraps a 3D render mode dictionary and exposes its mode name, two colours, opacity and crease
 * angle as typed properties. The public constructor fills in a Solid mode with opacity 0.5 and
 * crease value 45. Colours are stored as four-element arrays: a colour space name followed by
 * three components from 0 to 1. They are converted to and from byte RGB values on each access.
 * Numeric setters clamp their input to a fixed range before writing.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DRendering
    {
        PdfCosDictionary _map;

        /// <summary>
        /// Opacity 0.5 and crease 45 here match the getters' fallback values, so a new dictionary
        /// and a sparse loaded one read alike.
        /// </summary>
        public Pdf3DRendering()
        {
            _map = new PdfCosDictionaryContainer();

            _map[PdfNames.Type] = PdfNames._3DRenderMode;
            _map[PdfNames.Subtype] = PdfNames.GetMatchingName("/Solid");
            _map[PdfNames.O] = new PdfCosNumber(0.5);
            _map[PdfNames.CV] = new PdfCosNumber(45);
        }

        internal Pdf3DRendering(PdfCosDictionary dictionary)
        {
            _map = dictionary;
        }

        /// <summary>
        /// Settable, so the owning code can rebind this wrapper to another dictionary. Later reads
        /// and writes then go to that dictionary.
        /// </summary>
        internal PdfCosDictionary CosDictionary
        {
            get { return _map; }
            set { _map = value; }
        }

        /// <summary>
        /// Returns null unless "/AC" is an array of exactly 4 elements. Index 0 is the colour space
        /// name and is not checked. Each component is scaled by 255 and rounded half up, so 0.5
        /// becomes 127.5 + 0.5 = 128.
        /// </summary>
        public PdfRgbColor AuxiliaryColor
        {
            get
            {
                PdfRgbColor result = null;

                var AC = _map[PdfNames.AC] as PdfCosArray;
                if (AC != null)
                {
                    if (AC.Length == 4)
                    {
                        var red = (byte)((AC.GetElementAsNumber(1) * 255) + 0.5);
                        var green = (byte)((AC.GetElementAsNumber(2) * 255) + 0.5);
                        var blue = (byte)((AC.GetElementAsNumber(3) * 255) + 0.5);

                        result = new PdfRgbColor(red, green, blue);
                    }

                }

                return result;
            }
            set
            {
                // Writes the components as fractions, so R = 128 is stored as about 0.502. Setting
                // null removes the key.
                if (value != null)
                {
                    var AC = new PdfCosArray();
                    AC.Add(PdfNames.DeviceRGB);
                    AC.Add(new PdfCosNumber(value.R / 255.0));
                    AC.Add(new PdfCosNumber(value.G / 255.0));
                    AC.Add(new PdfCosNumber(value.B / 255.0));

                    _map[PdfNames.AC] = AC;
                }
                else
                {
                    _map[PdfNames.AC] = null;
                }
            }
        }

        /// <summary>
        /// Same layout and rounding as AuxiliaryColor, stored under "/FC": null when the array is
        /// missing or not 4 long.
        /// </summary>
        public PdfRgbColor FaceColor
        {
            get
            {
                PdfRgbColor result = null;

                var FC = _map[PdfNames.FC] as PdfCosArray;
                if (FC != null)
                {
                    if (FC.Length == 4)
                    {
                        var red = (byte)((FC.GetElementAsNumber(1) * 255) + 0.5);
                        var green = (byte)((FC.GetElementAsNumber(2) * 255) + 0.5);
                        var blue = (byte)((FC.GetElementAsNumber(3) * 255) + 0.5);

                        result = new PdfRgbColor(red, green, blue);
                    }

                }

                return result;
            }
            set
            {
                if (value != null)
                {
                    var FC = new PdfCosArray();
                    FC.Add(PdfNames.DeviceRGB);
                    FC.Add(new PdfCosNumber(value.R / 255.0));
                    FC.Add(new PdfCosNumber(value.G / 255.0));
                    FC.Add(new PdfCosNumber(value.B / 255.0));

                    _map[PdfNames.FC] = FC;
                }
                else
                {
                    _map[PdfNames.FC] = null;
                }
            }
        }

        public Pdf3DRenderingMode Mode
        {
            get
            {
                Pdf3DRenderingMode result = Pdf3DRenderingMode.Solid;

                // A missing "/Subtype" or any unlisted name reads as Solid.
                var value = _map.GetKeyValueAsString("/Subtype", "/Solid");
                if (value == "/Solid")
                {
                    result = Pdf3DRenderingMode.Solid;
                }
                else if (value == "/SolidWireframe")
                {
                    result = Pdf3DRenderingMode.SolidWireframe;
                }
                else if (value == "/Transparent")
                {
                    result = Pdf3DRenderingMode.Transparent;
                }
                else if (value == "/TransparentWireframe")
                {
                    result = Pdf3DRenderingMode.TransparentWireframe;
                }
                else if (value == "/BoundingBox")
                {
                    result = Pdf3DRenderingMode.BoundingBox;
                }
                else if (value == "/TransparentBoundingBox")
                {
                    result = Pdf3DRenderingMode.TransparentBoundingBox;
                }
                else if (value == "/TransparentBoundingBoxOutline")
                {
                    result = Pdf3DRenderingMode.TransparentBoundingBoxOutline;
                }
                else if (value == "/Wireframe")
                {
                    result = Pdf3DRenderingMode.Wireframe;
                }
                else if (value == "/ShadedWireframe")
                {
                    result = Pdf3DRenderingMode.ShadedWireframe;
                }
                else if (value == "/HiddenWireframe")
                {
                    result = Pdf3DRenderingMode.HiddenWireframe;
                }
                else if (value == "/Vertices")
                {
                    result = Pdf3DRenderingMode.Vertices;
                }
                else if (value == "/ShadedVertices")
                {
                    result = Pdf3DRenderingMode.ShadedVertices;
                }
                else if (value == "/Illustration")
                {
                    result = Pdf3DRenderingMode.Illustration;
                }
                else if (value == "/SolidOutline")
                {
                    result = Pdf3DRenderingMode.SolidOutline;
                }
                else if (value == "/ShadedIllustration")
                {
                    result = Pdf3DRenderingMode.ShadedIllustration;
                }

                return result;
            }
            set
            {
                // The PDF name is built from the enum member's name, so SolidWireframe becomes
                // "/SolidWireframe". The getter's strings must match those member names for a
                // value to read back unchanged.
                _map[PdfNames.Subtype] = PdfNames.GetMatchingName("/" + value.ToString());
            }
        }

        public double Opacity
        {
            // Reads 0.5 when "/O" is absent. The setter clamps to 0 to 1, so 1.2 is stored as 1.
            get { return _map.GetKeyValueAsNumber("/O", 0.5); }
            set
            {
                if (value < 0)
                    value = 0;

                if (value > 1)
                    value = 1;

                _map[PdfNames.O] = new PdfCosNumber(value);
            }
        }

        public double CreaseValue
        {
            // Reads 45 when "/CV" is absent. The setter clamps to 0 to 360, so -10 is stored as 0.
            get { return _map.GetKeyValueAsNumber("/CV", 45); }
            set
            {
                if (value < 0)
                    value = 0;

                if (value > 360)
                    value = 360;

                _map[PdfNames.CV] = new PdfCosNumber(value);
            }
        }
    }
}

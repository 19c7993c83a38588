/*
 * Wraps a 3D projection dictionary and maps its PDF name and number entries to typed properties. A
 * new instance starts as a perspective projection with automatic near/far clipping and a 90 degree
 * field of view. An instance built from an existing dictionary reads and writes that dictionary
 * directly. Several getters use a default that differs from the values the public constructor
 * writes, and Scaling uses one of two keys depending on the current Type.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DProjection
    {
        PdfCosDictionary _map;
        
        /// <summary>
        /// Writes "/P", "/ANF" and 90 at once, so a new projection is explicitly perspective even
        /// though an empty dictionary would read as orthographic.
        /// </summary>
        public Pdf3DProjection()
        {
            _map = new PdfCosDictionaryContainer();
            _map[PdfNames.Subtype] = PdfNames.GetMatchingName("/P");
            _map[PdfNames.CS] = PdfNames.GetMatchingName("/ANF");
            _map[PdfNames.FOV] = new PdfCosNumber(90);
        }

        /// <summary>
        /// No defaults are added here, so missing keys fall back to each getter's default.
        /// </summary>
        internal Pdf3DProjection(PdfCosDictionary dictionary)
        {
            _map = dictionary;
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return _map; }
        }

        public Pdf3DProjectionType Type
        {
            get
            {
                // A missing "/Subtype" reads as "/O", which makes it Orthographic; any name other
                // than "/O" reads as Perspective.
                if (_map.GetKeyValueAsString("/Subtype", "/O") == "/O")
                    return Pdf3DProjectionType.Orthographic;
                else
                    return Pdf3DProjectionType.Perspective;
            }
            set
            {
                var subType = value == Pdf3DProjectionType.Orthographic ? "/O" : "/P";
                _map[PdfNames.Subtype] = PdfNames.GetMatchingName(subType);
            }
        }

        public Pdf3DProjectionClippingStyle ClippingStyle
        {
            get
            {
                // A missing "/CS" or "/ANF" gives automatic clipping; any other name, not only
                // "/XNF", gives explicit clipping.
                var result =
                    _map.GetKeyValueAsString("/CS", "/ANF") == "/ANF"
                        ? Pdf3DProjectionClippingStyle.AutomaticNearFar
                        : Pdf3DProjectionClippingStyle.ExplicitNearFar;

                return result;
            }
            set
            {
                var subType = value == Pdf3DProjectionClippingStyle.AutomaticNearFar ? "/ANF" : "/XNF";
                _map[PdfNames.CS] = PdfNames.GetMatchingName(subType);
            }
        }

        public double FarClippingDistance
        {
            // Reads 0.0 when "/F" is absent; the near distance below does the same for "/N".
            get { return _map.GetKeyValueAsNumber("/F", 0.0); }
            set { _map[PdfNames.F] = new PdfCosNumber(value); }
        }

        public double NearClippingDistance
        {
            get { return _map.GetKeyValueAsNumber("/N", 0.0); }
            set { _map[PdfNames.N] = new PdfCosNumber(value); }
        }

        public double FieldOfView
        {
            get { return _map.GetKeyValueAsNumber("/FOV", 0.0); }
            set
            {
                // Clamped to the range 0 to 180, so 200 is stored as 180 and -5 as 0. The getter
                // returns 0.0 when "/FOV" is absent.
                if (value > 180)
                    value = 180;

                if (value < 0)
                    value = 0;

                _map[PdfNames.FOV] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Reads and writes "/OS" for orthographic and "/PS" for perspective. Set Type first: if
        /// Type changes afterwards, the getter reads the other key and the earlier value stays
        /// unused in the dictionary.
        /// </summary>
        public double Scaling
        {
            get
            {
                var result = 0.0;

                if (this.Type == Pdf3DProjectionType.Orthographic)
                    result = _map.GetKeyValueAsNumber("/OS", 0.0);
                else
                    result = _map.GetKeyValueAsNumber("/PS", 0.0);

                return result;
            }
            set
            {
                // Negative scaling is stored as 0.
                if (value < 0)
                    value = 0;

                if (this.Type == Pdf3DProjectionType.Orthographic)
                {
                    _map[PdfNames.OS] = new PdfCosNumber(value);
                }
                else
                {
                    _map[PdfNames.PS] = new PdfCosNumber(value);
                }
            }
        }

        public Pdf3DProjectionOrthoScaleStrategy OrthoScaleStrategy
        {
            get
            {
                // A missing "/OB" or an unrecognised name reads as Absolute.
                Pdf3DProjectionOrthoScaleStrategy result = Pdf3DProjectionOrthoScaleStrategy.Absolute;

                var name = _map.GetKeyValueAsString("/OB", "");
                switch (name)
                {
                    case "/W":
                        result = Pdf3DProjectionOrthoScaleStrategy.Width;
                        break;
                    case "/H":
                        result = Pdf3DProjectionOrthoScaleStrategy.Height;
                        break;
                    case "/Min":
                        result = Pdf3DProjectionOrthoScaleStrategy.Min;
                        break;
                    case "/Max":
                        result = Pdf3DProjectionOrthoScaleStrategy.Max;
                        break;
                }

                return result;
            }
            set
            {
                // Absolute is written as the name "/Absolute", while the getter only recognises it
                // by falling through the switch.
                var name = "/Absolute";
                switch (value)
                {
                    case Pdf3DProjectionOrthoScaleStrategy.Width:
                        name = "/W";
                        break;
                    case Pdf3DProjectionOrthoScaleStrategy.Height:
                        name = "/H";
                        break;
                    case Pdf3DProjectionOrthoScaleStrategy.Min:
                        name = "/Min";
                        break;
                    case Pdf3DProjectionOrthoScaleStrategy.Max:
                        name = "/Max";
                        break;
                }

                _map[PdfNames.OB] = PdfNames.GetMatchingName(name);
            }
        }
    }
}

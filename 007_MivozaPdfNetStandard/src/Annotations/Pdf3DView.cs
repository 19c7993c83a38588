/*
 * Wraps a 3D view dictionary, which holds names, camera placement, node and cross-section lists,
 * and optional projection, background, render mode and lighting sub-objects. The node and
 * cross-section collections are built on this view's own dictionary and write their entries into
 * it. A loaded view wraps each sub-dictionary it finds. Each object-valued setter links the given
 * wrapper's dictionary by reference, so later edits through that wrapper show up in this view.
 * CameraToWorldMatrix and U3DPath both set the shared "/MS" entry.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DView
    {
        PdfCosDictionary _map;
        Pdf3DProjection _projection;
        Pdf3DBackground _background;
        Pdf3DRendering _renderMode;
        Pdf3DLightingScheme _lightingScheme;
        Pdf3DCrossSectionCollection _crossSections;
        Pdf3DNodeCollection _nodes;

        /// <summary>
        /// Only "/Type" is written. Every other entry stays absent until a property or collection
        /// sets it.
        /// </summary>
        public Pdf3DView()
        {
            _map = new PdfCosDictionaryContainer();

            _map[PdfNames.Type] = PdfNames._3DView;

            _crossSections = new Pdf3DCrossSectionCollection(_map);
            _nodes = new Pdf3DNodeCollection(_map);
        }

        internal Pdf3DView(PdfCosDictionary dictionary)
        {
            _map = dictionary;

            _crossSections = new Pdf3DCrossSectionCollection(_map);
            _nodes = new Pdf3DNodeCollection(_map);

            // The local variable has the same name as the field, so the field is reached through
            // "this.".
            var _projection = _map[PdfNames.P] as PdfCosDictionary;
            if (_projection != null)
            {
                this._projection = new Pdf3DProjection(_projection);
            }

            var BG = _map[PdfNames.BG] as PdfCosDictionary;
            if (BG != null)
            {
                this._background = new Pdf3DBackground(BG);
            }

            var RM = _map[PdfNames.RM] as PdfCosDictionary;
            if (RM != null)
            {
                this._renderMode = new Pdf3DRendering(RM);
            }

            var LS = _map[PdfNames.LS] as PdfCosDictionary;
            if (LS != null)
            {
                this._lightingScheme = new Pdf3DLightingScheme(LS);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return _map; }
        }

        /// <summary>
        /// Reads null when "/XN" is absent. Null or empty input throws ArgumentNullException, so
        /// this name cannot be cleared through the setter; InternalName behaves the same way.
        /// </summary>
        public string ExternalName
        {
            get { return _map.GetKeyValueAsString("/XN", null); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("ExternalName", "ExternalName cannot be null or empty.");

                _map[PdfNames.XN] = new PdfCosString(value);
            }
        }

        public string InternalName
        {
            get { return _map.GetKeyValueAsString("/IN", null); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("InternalName", "InternalName cannot be null or empty.");

                _map[PdfNames.IN] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Reads null when "/C2W" is absent. Setting requires exactly 12 numbers and also sets
        /// "/MS" to "/M". Setting null removes both entries.
        /// </summary>
        public double[] CameraToWorldMatrix
        {
            get
            {
                double[] result = null;

                var C2W = _map[PdfNames.C2W] as PdfCosArray;
                if (C2W != null)
                {
                    result = C2W.ToDoubleArray();
                }

                return result;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length != 12)
                        throw new ArgumentOutOfRangeException("CameraToWorldMatrix",
                            "CameraToWorldMatrix array must have 12 elements.");

                    var  C2W = new PdfCosArray(value);
                    _map[PdfNames.C2W] = C2W;
                    _map[PdfNames.MS] = PdfNames.M;
                }
                else
                {
                    _map[PdfNames.C2W] = null;
                    _map[PdfNames.MS] = null;
                }
            }
        }

        public string U3DPath
        {
            get { return _map.GetKeyValueAsString("/U3DPath", null); }
            // A null or empty path removes "/U3DPath" and "/MS". A non-empty path sets "/MS" to
            // "/U3D", replacing the "/M" written by CameraToWorldMatrix. Clearing either property
            // drops "/MS" even if the other is still set.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _map[PdfNames.U3DPath] = null;
                    _map[PdfNames.MS] = null;
                    return;
                }

                 _map[PdfNames.U3DPath] = new PdfCosString(value);
                _map[PdfNames.MS] = PdfNames.U3D;
            }
        }

        public double CenterOfOrbit
        {
            // Reads 0.0 when "/CO" is absent.
            get { return _map.GetKeyValueAsNumber("/CO", 0.0); }
            set { _map[PdfNames.CO] = new PdfCosNumber(value); }
        }

        /// <summary>
        /// Returns the wrapper made when the view was loaded or last assigned. Setting null removes
        /// "/P". Background, RenderMode and LightingScheme follow the same pattern with their own
        /// keys.
        /// </summary>
        public Pdf3DProjection Projection
        {
            get { return _projection; }
            set
            {
                _projection = value;
                if (_projection != null)
                {
                    _map[PdfNames.P] = _projection.CosDictionary;
                }
                else
                {
                    _map[PdfNames.P] = null;
                }
            }
        }

        public Pdf3DBackground Background
        {
            get { return _background; }
            set
            {
                _background = value;
                if (_background != null)
                {
                    _map[PdfNames.BG] = _background.CosDictionary;
                }
                else
                {
                    _map[PdfNames.BG] = null;
                }
            }
        }

        public Pdf3DRendering RenderMode
        {
            get { return _renderMode; }
            set
            {
                _renderMode = value;
                if (_renderMode != null)
                {
                    _map[PdfNames.RM] = _renderMode.CosDictionary;
                }
                else
                {
                    _map[PdfNames.RM] = null;
                }
            }
        }

        public Pdf3DLightingScheme LightingScheme
        {
            get { return _lightingScheme; }
            set
            {
                _lightingScheme = value;
                if (_lightingScheme != null)
                {
                    _map[PdfNames.LS] = _lightingScheme.CosDictionary;
                }
                else
                {
                    _map[PdfNames.LS] = null;
                }
            }
        }

        public Pdf3DCrossSectionCollection CrossSections
        {
            get { return _crossSections; }
        }

        public Pdf3DNodeCollection Nodes
        {
            get { return _nodes; }
        }

        public bool ResetNodes
        {
            // Reads false when "/NR" is absent. The setter always writes an explicit boolean,
            // false included.
            get { return _map.GetKeyValueAsBool("/NR", false); }
            set { _map[PdfNames.NR] = new PdfCosBoolean(value); }
        }
    }
}

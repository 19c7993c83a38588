/*
 * Wraps a 3D stream object, which holds compressed model bytes plus its views, default view,
 * animation and instantiate script. Both constructors make sure a "/VA" array exists and bind the
 * view collection to it, so Views is never null. Sub-objects are linked by putting their
 * dictionaries into this stream's entries. DefaultView, DefaultViewIndex and DefaultViewName all
 * write the same "/DV" key, so the last one set wins.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DStream
    {
        PdfCosDictionary _map;

        PdfJavaScriptBlock _onInstantiate;
        Pdf3DViewCollection _views;
        Pdf3DView _defaultView;
        Pdf3DAnimation _animation;

        public Pdf3DStream()
        {
            // A real stream object is created because Content casts the dictionary to
            // PdfCosStream.
            _map = new PdfCosStream();

            _map[PdfNames.Type] = PdfNames._3D;
            _map[PdfNames.Subtype] = PdfNames.U3D;

            var VA = new PdfCosArray();
            _map[PdfNames.VA] = VA;
            _views = new Pdf3DViewCollection(VA);
        }

        /// <summary>
        /// When "/VA" is missing, an empty array is added to the loaded dictionary, which changes
        /// it. "/AN" is wrapped only when it is a dictionary.
        /// </summary>
        internal Pdf3DStream(PdfCosDictionary dictionary)
        {
            _map = dictionary;

            var VA = _map[PdfNames.VA] as PdfCosArray;
            if (VA == null)
            {
                VA = new PdfCosArray();
                _map[PdfNames.VA] = VA;
            }
            _views = new Pdf3DViewCollection(VA);

            var AN = _map[PdfNames.AN] as PdfCosDictionary;
            if (AN != null)
            {
                _animation = new Pdf3DAnimation(AN);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return _map; }
            set { _map = value; }
        }

        public byte[] Content
        {
            // Requires the dictionary to be a PdfCosStream whose decoded stream is a
            // PdfBlockStream. Otherwise a cast fails or the result is null.
            get { return (((PdfCosStream)_map).DecodedStream as PdfBlockStream).ToArray(); }
            set
            {
                // Null is rejected. An empty array is accepted, and the bytes are Flate-compressed
                // with "/Filter" set to match.
                if (value == null)
                    throw new ArgumentNullException("Content", "Content canot be null.");

                ((PdfCosStream)_map).InternalStream = Mivoza.Pdf.NetStandard.LineType.FlateEncode(new MemoryStream(value));
                _map[PdfNames.Filter] = PdfNames.FlateDecode;
            }
        }

        public PdfJavaScriptBlock OnInstantiate
        {
            // Returns the block last assigned through this property, not one read from an existing
            // "/OnInstantiate" entry.
            get { return _onInstantiate; }
            set
            {
                _onInstantiate = value;
                if (_onInstantiate != null)
                {
                    // Stores only the block's "/JS" entry, and only when that entry is a
                    // dictionary. Any other value leaves "/OnInstantiate" set to null.
                    var stream = _onInstantiate.CosDictionary[PdfNames.JS] as PdfCosDictionary;
                    _map[PdfNames.OnInstantiate] = stream;
                }
                else
                {
                    _map[PdfNames.OnInstantiate] = null;
                }
            }
        }

        public Pdf3DViewCollection Views
        {
            get { return _views; }
        }

        public Pdf3DView DefaultView
        {
            // Returns the view last assigned here. Setting it replaces any index or name stored
            // under "/DV".
            get { return _defaultView; }
            set
            {
                _defaultView = value;
                if (_defaultView != null)
                {
                    _map[PdfNames.DV] = _defaultView.CosDictionary;
                }
                else
                {
                    _map[PdfNames.DV] = null;
                }
            }
        }

        public int DefaultViewIndex
        {
            // Reads -1 when "/DV" is absent.
            get { return _map.GetKeyValueAsInt("/DV", -1); }
            set { _map[PdfNames.DV] = new PdfCosNumber(value); }
        }

        public string DefaultViewName
        {
            // Reads null when "/DV" is absent. Setting null removes the key, which also clears a
            // default view set by object or by index.
            get { return _map.GetKeyValueAsString("/DV", null); }
            set
            {
                if (value != null)
                {
                    _map[PdfNames.DV] = new PdfCosString(value);
                }
                else
                {
                    _map[PdfNames.DV] = null;
                }
            }
        }

        public Pdf3DAnimation Animation
        {
            get { return _animation; }
            set
            {
                _animation = value;
                if (_animation != null)
                {
                    _map[PdfNames.AN] = _animation.CosDictionary;
                }
                else
                {
                    _map[PdfNames.AN] = null;
                }
            }
        }
    }
}

/*
 * Holds two objects made at construction, a ViewOptions and a NetworkSettings, each built with a
 * null argument, and exposes them internally; TextExtractionOptions reads and writes the
 * ExtractionOptions of the ViewOptions instance, so changes to it are visible through
 * TextExtractionContext.
 */
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Defines the context of PDF contents extraction.
    /// </summary>
    public class PdfContentExtractionContext
    {
        private ViewOptions _contentExtractionContext;
        private NetworkSettings _textExtractionState;

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        public PdfContentExtractionContext()
        {
            // Both fields are set here and have no setters, so each property returns the same
            // instance for the whole life of this object.
            _contentExtractionContext = new ViewOptions(null);
            _textExtractionState = new NetworkSettings(null);
        }        

        internal ViewOptions TextExtractionContext
        {
            get
            {
                return _contentExtractionContext;
            }
        }

        /// <summary>
        /// Options for text extraction.        
        /// </summary>
        public PdfTextExtractionOptions TextExtractionOptions
        {
            get
            {
                return _contentExtractionContext.ExtractionOptions;
            }

            set
            {
                _contentExtractionContext.ExtractionOptions = value;
            }
        }

        internal NetworkSettings VisualObjectExtractionContext
        {
            get
            {
                return _textExtractionState;
            }
        }
    }
}

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;
using System;

namespace Mivoza.Pdf.Annotations
{
    public class PdfScreenAnnotation : PdfAnnotation
    {
        #region Private Fields

        private BitmapType action;
        private PdfFormXObject placeholder;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes new instance of PdfScreenAnnotation annotation class.
        /// </summary>
        public PdfScreenAnnotation()
        {
            ViewProcess[PdfNames.Subtype] = PdfNames.Screen;
            annotationType = PdfAnnotationType.Screen;
            action = new BitmapType();
            action.Annotation = this;
            action.Rendition = new ActivatorQueue();
            action.Rendition.MediaClip = new PathManager();
            action.Rendition.MediaClip.FileSpecification = new ComponentContext();
            action.Rendition.MediaClip.FileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
            action.Rendition.MediaClip.FileSpecification.EmbeddedFiles.File = new EmbeddedFileStream();
            ViewProcess[PdfNames.A] = action.CosAction;
        }

        #endregion Public Constructors

        #region Internal Constructors

        /// <summary>
        /// Creates new PdfScreenAnnotation instance from existing property store.
        /// </summary>
        /// <param name="cosDictionary">Property store for screen annotation.</param>
        internal PdfScreenAnnotation(PdfCosDictionary cosDictionary) : base(cosDictionary)
        {
            annotationType = PdfAnnotationType.Screen;
            PdfCosDictionary aNode = cosDictionary[PdfNames.A] as PdfCosDictionary;
            if (aNode != null)
            {
                action = new BitmapType(aNode);
                action.Annotation = this;
            }
            var mkNode = cosDictionary[PdfNames.MK] as PdfCosDictionary;
            if (mkNode != null)
            {
                var placeholderNode = mkNode[PdfNames.I] as PdfCosStream;
                if (placeholderNode != null)
                {
                    placeholder = new PdfFormXObject(placeholderNode);
                }
            }
            if (this.appearance != null)
            {
                this.isStandardAppearance = false;
            }
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets screen annotation title.
        /// </summary>
        public string Title
        {
            get
            {
                return this.ViewProcess.GetKeyValueAsString("/T", "");
            }
            set
            {
                if (value != null)
                {
                    this.ViewProcess[PdfNames.T] = new PdfCosString(value);
                }
                else
                {
                    this.ViewProcess[PdfNames.T] = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets movie payload for the movie activation action
        /// assosiated with the movie annotation.
        /// </summary>
        public byte[] MoviePayload
        {
            get
            {
                byte[] payload = null;
                if (action != null)
                {
                    payload = action.Rendition.MediaClip.FileSpecification.EmbeddedFiles.File.Data;
                }
                return payload;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("MoviePayload", "MoviePayload cannot be null.");
                }
                if (action != null)
                {
                    action.Rendition.MediaClip.FileSpecification.EmbeddedFiles.File.Data = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets MIME type of the embedded movie or sound file that shall be played.
        /// </summary>
        public string MimeType
        {
            get
            {
                string mimeType = null;
                if (action != null)
                {
                    mimeType = action.Rendition.MediaClip.FileSpecification.EmbeddedFiles.File.MimeType;
                }
                return mimeType;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
                }
                if (action != null)
                {
                    action.Rendition.MediaClip.ContentType = value;
                    action.Rendition.MediaClip.FileSpecification.EmbeddedFiles.File.MimeType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets placeholder image XObject, which shall be
        /// displayed in lieu of the movie annotation prior to activation.
        /// </summary>
        public PdfFormXObject Placeholder
        {
            get
            {
                return placeholder;
            }
            set
            {
                if (placeholder != value)
                {
                    placeholder = value;
                    if (placeholder != null)
                    {
                        var mkNode = this.ViewProcess[PdfNames.MK] as PdfCosDictionary;
                        if (mkNode == null)
                        {
                            mkNode = new PdfCosDictionary();
                            this.ViewProcess[PdfNames.MK] = mkNode;
                        }
                        mkNode[PdfNames.I] = placeholder.ContentStreamContainer;
                    }
                    else
                    {
                        var mkNode = this.ViewProcess[PdfNames.MK] as PdfCosDictionary;
                        if (mkNode != null)
                        {
                            mkNode[PdfNames.I] = null;
                            if (mkNode.Count == 0)
                            {
                                this.ViewProcess[PdfNames.MK] = null;
                            }
                        }
                    }

                    this.isStandardAppearance = true;
                    CreateNormalAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets wheather to show the movie player's user interface.
        /// </summary>
        public bool ShowMoviePlayerUserInterface
        {
            get
            {
                bool showUi = false;
                if (action != null)
                {
                    showUi = action.Rendition.ShowController;
                }
                return showUi;
            }
            set
            {
                if (action != null)
                {
                    action.Rendition.ShowController = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets The duration of the movie file in seconds. Valid values: 0 or greater.
        /// </summary>
        public double Duration
        {
            get
            {
                double duration = -1;
                if (action != null)
                {
                    duration = action.Rendition.Duration;
                }
                return duration;
            }
            set
            {
                if (action != null)
                {
                    action.Rendition.Duration = value;
                }
            }
        }

        #endregion Public Properties

        #region Internal Methods

        internal override void CreateNormalAppearance()
        {
            if (isStandardAppearance == true)
            {
                if (placeholder != null)
                {
                    double width = 0;
                    double height = 0;
                    if (Rectangle != null)
                    {
                        width = Rectangle.Width;
                        height = Rectangle.Height;
                    }
                    else if (VisualRectangle != null)
                    {
                        width = VisualRectangle.Width;
                        height = VisualRectangle.Height;
                    }

                    PdfAnnotationAppearance appearance = new PdfAnnotationAppearance(width, height);
                    appearance.Graphics.DrawFormXObject(placeholder, 0, 0, appearance.Width, appearance.Height);

                    this.NormalAppearance = appearance;
                }
                else
                {
                    this.NormalAppearance = null;
                }
            }
            else
            {
                PdfCosArray matrix = UncheckActivator();
                appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
            }
        }

        #endregion Internal Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets URL of the movie or sound file that shall be played.
        /// </summary>
        public string MovieFile
        {
            get
            {
                string filePath = "";
                if (action != null)
                {
                    filePath = action.Rendition.MediaClip.FileSpecification.FileName;
                }
                return filePath;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
                }
                if (action != null)
                {
                    string filePath = value;
                    action.Rendition.MediaClip.FileSpecification.FileName = filePath;
                    action.Rendition.Name = filePath;
                    action.Rendition.MediaClip.Name = filePath;
                }
            }
        }

        #endregion Public Properties
    }
}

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
            action.SplitNetwork = this;
            action.JoinQueue = new ActivatorQueue();
            action.JoinQueue.ExtractAddin = new PathManager();
            action.JoinQueue.ExtractAddin.FileSpecification = new ComponentContext();
            action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow = new EmbeddedFilesDictionary();
            action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow.File = new EmbeddedFileStream();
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
                action.SplitNetwork = this;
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
                return this.ViewProcess.FreeView("/T", "");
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
                    payload = action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow.File.Data;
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
                    action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow.File.Data = value;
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
                    mimeType = action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow.File.MimeType;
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
                    action.JoinQueue.ExtractAddin.ContentType = value;
                    action.JoinQueue.ExtractAddin.FileSpecification.LoadWindow.File.MimeType = value;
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
                    ReplaceBuilder();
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
                    showUi = action.JoinQueue.LoadWindow;
                }
                return showUi;
            }
            set
            {
                if (action != null)
                {
                    action.JoinQueue.LoadWindow = value;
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
                    duration = action.JoinQueue.ReduceGroup;
                }
                return duration;
            }
            set
            {
                if (action != null)
                {
                    action.JoinQueue.ReduceGroup = value;
                }
            }
        }

        #endregion Public Properties

        #region Internal Methods

        internal override void ReplaceBuilder()
        {
            if (isStandardAppearance == true)
            {
                if (placeholder != null)
                {
                    double width = 0;
                    double height = 0;
                    if (SortNetwork != null)
                    {
                        width = SortNetwork.Width;
                        height = SortNetwork.Height;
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
                    filePath = action.JoinQueue.ExtractAddin.FileSpecification.BatchBuildAction;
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
                    action.JoinQueue.ExtractAddin.FileSpecification.BatchBuildAction = filePath;
                    action.JoinQueue.BatchBuildAction = filePath;
                    action.JoinQueue.ExtractAddin.Name = filePath;
                }
            }
        }

        #endregion Public Properties
    }
}

/*
 * Wraps a PDF rich media annotation and keeps its settings, content and placeholder form in step
 * with the RichMediaSettings, RichMediaContent and MK/I entries of the annotation dictionary. The
 * public constructor creates empty settings and content. The loading constructor reads both,
 * creating settings if they are absent but leaving content null. The Flash payload and file
 * properties act on the first asset of the content and create the content and asset collection on
 * demand. CreateNormalAppearance either draws the placeholder stretched over the annotation box
 * or, for an appearance found at load, only rewrites that appearance's Matrix.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    ///     Represents an annotations that contains rich media content.
    /// </summary>
    public class PdfRichMediaAnnotation : PdfAnnotation
    {
        /// <summary>
        /// Each field wraps the dictionary stored under its key, and most setters that replace a
        /// field also write that dictionary back.
        /// </summary>
        private PdfRichMediaSettings settings;
        private PdfRichMediaContent content;
        /// <summary>
        /// Form taken from MK/I, drawn as the normal appearance while isStandardAppearance is true.
        /// </summary>
        private PdfFormXObject placeholder;

        /// <summary>
        ///     Initializes a new instance of the PdfRichMediaAnnotation class.
        /// </summary>
        public PdfRichMediaAnnotation()
        {
            ViewProcess[PdfNames.Subtype] = PdfNames.RichMedia;
            annotationType = PdfAnnotationType.RichMedia;

            // Both dictionaries are attached at once, so later property setters change objects
            // already held by the annotation.
            content = new PdfRichMediaContent();
            ViewProcess[PdfNames.RichMediaContent] = content.CosDictionary;

            settings = new PdfRichMediaSettings();
            ViewProcess[PdfNames.RichMediaSettings] = settings.CosDictionary;
        }

        internal PdfRichMediaAnnotation(PdfCosDictionary dictionary): base(dictionary)
        {

            annotationType = PdfAnnotationType.RichMedia;

            //media settings
            var settingsDict = ViewProcess[PdfNames.RichMediaSettings] as PdfCosDictionary;

            // Missing settings are created and stored, so a loaded annotation always starts with a
            // settings object.
            if (settingsDict != null)
            {
                settings = new PdfRichMediaSettings(settingsDict);
                
            }
            else
            {
                settings = new PdfRichMediaSettings();
                ViewProcess[PdfNames.RichMediaSettings] = settings.CosDictionary;
            }

            //media content
            var contentDict = ViewProcess[PdfNames.RichMediaContent] as PdfCosDictionary;

            // Content stays null when the entry is absent; the FlashPayload and FlashFile setters
            // create it on demand.
            if (contentDict != null)
            {
                content = new PdfRichMediaContent(contentDict);
            }

            //placeholder if valid
            var mkDict = ViewProcess[PdfNames.MK] as PdfCosDictionary;

            if(mkDict != null)
            {
                // Only a stream under MK/I is accepted as the placeholder.
                if(mkDict[PdfNames.I] is PdfCosStream placeholderCos)
                {
                    placeholder = new PdfFormXObject(placeholderCos);
                }
            }

            //custom placeholder
            if(appearance != null)
            {
                // An appearance present at load counts as custom, so CreateNormalAppearance leaves
                // its content alone and only replaces its Matrix.
                isStandardAppearance = false;
            }

        }

        /// <summary>
        ///     Gets or sets default settings for rich media content.
        /// </summary>
        public PdfRichMediaSettings Settings
        {
            get
            {
                return settings;
            }
            internal set
            {
                settings = value;
                // A null value stores null under the key through the null-conditional.
                ViewProcess[PdfNames.RichMediaSettings] = settings?.CosDictionary;
            }
        }

        /// <summary>
        ///     Gets or sets rich media content of the annotation.
        /// </summary>
        public PdfRichMediaContent RichMediaContent
        {
            get
            {
                return content;
            }
            internal set
            {
                // Only the field changes; the RichMediaContent entry in the dictionary still holds
                // whatever it held before.
                content = value;
            }
        }

        /// <summary>
        /// Gets or sets payload for the annotation.
        /// </summary>
        public byte[] FlashPayload
        {
            get
            {
                byte[] tValue = null;

                // Returns the embedded file data of the first asset, or null when the content,
                // assets or embedded files are missing.
                if (content != null)
                {
                    if (content.Assets != null)
                    {
                        if (content.Assets.Count > 0)
                        {
                            if (content.Assets[0].FileSpecification.EmbeddedFiles != null)
                            {
                                tValue = content.Assets[0].FileSpecification.EmbeddedFiles.File.Data;
                            }
                        }

                    }
                }

                return tValue;
            }
            set
            {
                if(value == null)
                {
                    throw new ArgumentNullException("FlashPayload", "FlashPayload data cannot be null.");
                }

                if (content == null)
                {
                    content = new PdfRichMediaContent();
                    ViewProcess[PdfNames.RichMediaContent] = content.CosDictionary;
                }

                // The first asset is replaced or created under the name FlashData; any other
                // assets are kept.
                var asset = new PdfRichMediaAsset("FlashData", value);

                if (content.Assets == null || content.Assets.Count == 0)
                {
                    content.Assets = new PdfRichMediaAssetCollection();
                    content.Assets.Add(asset);
                }
                else
                {
                    content.Assets[0] = new PdfRichMediaAsset("FlashData", value);
                }

                // Every call appends one configuration and adds one instance to the first
                // configuration, but only the first instance of the first configuration is linked
                // to the asset. After two calls there are two configurations, and the first holds
                // two instances.
                content.Configurations.Add(new PdfRichMediaConfiguration());
                content.Configurations[0].Instances.Add(new PdfRichMediaInstance());
                content.Configurations[0].Instances[0].Asset = content.Assets[0];

            }
        }

        /// <summary>
        ///     Gets or sets activation condition for the annotation rich media.
        /// </summary>
        public PdfRichMediaActivationCondition ActivationCondition
        {
            get
            {

                // Falls back to explicit activation when the settings or their activation entry
                // are missing.
                var tValue = PdfRichMediaActivationCondition.ExplicitActivation;

                if (settings != null)
                {
                    if (settings.MediaActivation != null)
                    {
                        tValue = settings.MediaActivation.ActivationCondition;
                    }
                }

                return tValue;
            }
            set
            {
                // Creates and attaches settings when absent, then writes the condition into
                // MediaActivation.
                if (settings == null)
                {
                    settings = new PdfRichMediaSettings();
                    ViewProcess[PdfNames.RichMediaSettings] = settings.CosDictionary;
                }

                settings.MediaActivation.ActivationCondition = value;
            }
        }

        /// <summary>
        ///     Gets or sets deactivation condition for the annotation rich media.
        /// </summary>
        public PdfRichMediaDeactivationCondition DeactivationCondition
        {
            get
            {
                // Used when settings is null; otherwise the value comes from MediaDeactivation.
                var tValue = PdfRichMediaDeactivationCondition.ExplicitDeactivation;

                if (settings != null)
                {
                    tValue = settings.MediaDeactivation.DeactivationCondition;
                }

                return tValue;
            }
            set
            {
                if (settings == null)
                {
                    settings = new PdfRichMediaSettings();
                    ViewProcess[PdfNames.RichMediaSettings] = settings.CosDictionary;
                }

                settings.MediaDeactivation.DeactivationCondition = value;
            }
        }

        /// <summary>
        ///     Gets or sets a file designated as a placeholder for the annotation rich media.
        /// </summary>
        public PdfFormXObject Placeholder
        {
            get
            {
                return placeholder;
            }
            set
            {
                // Assigning the same form again does nothing, so the appearance is not rebuilt.
                if (!ReferenceEquals(placeholder, value))
                {
                    placeholder = value;

                    if (placeholder != null)
                    {
                        var mkDict = ViewProcess[PdfNames.MK] as PdfCosDictionary;

                        if (mkDict == null)
                        {
                            mkDict = new PdfCosDictionary();
                            ViewProcess[PdfNames.MK] = mkDict;
                        }

                        mkDict[PdfNames.I] = placeholder.ContentStreamContainer;
                    }
                    else
                    {
                        if (ViewProcess[PdfNames.MK] is PdfCosDictionary mkDict)
                        {
                            mkDict[PdfNames.I] = null;

                            if (mkDict.Count == 0)
                            {
                                ViewProcess[PdfNames.MK] = null;
                            }
                        }
                    }

                    // Setting or clearing a placeholder switches to the generated appearance, even
                    // if a custom one was loaded.
                    isStandardAppearance = true;
                    CreateNormalAppearance();
                }
            }
        }


        internal override void CreateNormalAppearance()
        {
            // In standard mode the appearance is rebuilt from the placeholder; with no
            // placeholder, NormalAppearance becomes null.
            if (isStandardAppearance)
            {
                if (placeholder != null)
                {
                    var width = 0.0;
                    var height = 0.0;

                    var tRectangle = Rectangle;

                    // The size comes from Rectangle, else from VisualRectangle, else stays 0 by 0.
                    if (tRectangle != null)
                    {
                        width = tRectangle.Width;
                        height = tRectangle.Height;
                    }
                    else
                    {
                        var tVisualRect = VisualRectangle;

                        if (tVisualRect != null)
                        {
                            width = tVisualRect.Width;
                            height = tVisualRect.Height;
                        }
                    }

                    var appearanceInstance = new PdfAnnotationAppearance(width, height);
                    // The placeholder is drawn at the origin and stretched to the full appearance
                    // size.
                    appearanceInstance.Graphics.DrawFormXObject(placeholder, 0, 0, appearanceInstance.Width,
                        appearanceInstance.Height);

                    NormalAppearance = appearanceInstance;
                }
                else
                {
                    NormalAppearance = null;
                }
            }
            else
            {
                // A custom appearance keeps its content; only its Matrix entry is replaced with
                // the UncheckActivator result.
                var matrix = UncheckActivator();

                appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
            }
        }

        /// <summary>
        ///     Gets or sets the rich media file path.
        /// </summary>
        public string FlashFile
        {
            get
            {
                // Returns an empty string, not null, unless the first asset has a file
                // specification with embedded files; the name comes from FileName.
                var tValue = "";

                if (content != null)
                {
                    if (content.Assets != null)
                    {
                        if (content.Assets.Count > 0)
                        {
                            if (content.Assets[0].FileSpecification != null)
                            {
                                if (content.Assets[0].FileSpecification.EmbeddedFiles != null)
                                {
                                    tValue = content.Assets[0].FileSpecification.FileName;
                                }
                            }
                        }
                    }
                }

                return tValue;
            }
            set
            {
                // Null and empty both throw ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("FlashFile", "FlashFile cannot be null or empty.");
                }

                if (content == null)
                {
                    content = new PdfRichMediaContent();
                    ViewProcess[PdfNames.RichMediaContent] = content.CosDictionary;
                }

                // Creates a first asset with empty data when none exists; an existing first asset
                // keeps its data and only gets the new name.
                if (content.Assets == null || content.Assets.Count == 0)
                {
                    content.Assets = new PdfRichMediaAssetCollection();
                    content.Assets.Add(new PdfRichMediaAsset(value, new byte[0]));
                }

                // The value becomes both the file specification name and the asset name.
                content.Assets[0].FileSpecification.FileName = value;
                content.Assets[0].AssetName = value;
            }
        }

    }

}

/*
 * Wraps one page dictionary of a fixed document and keeps its page boxes, rotation, viewports,
 * annotations, form fields and optional content groups in step with the dictionary entries they
 * mirror. Existing page content is wrapped between an under and an over graphics layer, so new
 * drawing can go beneath it or on top of it. Both layers clip to the crop box or, when there is
 * none, to the media box. Loader methods fill the collections after construction, and
 * FlattenFields draws visible widgets into a content stream. PrepareForSave, SaveGraphics,
 * SaveImages and Save write parts of the page through the document's save context, and the three
 * Save methods advance its NextObjectNumber. Save releases most of the page dictionary and strips
 * image XObjects from its resources, so images have to be saved before it runs.
 */
namespace Mivoza.Pdf
{
    using System;
    using System.Collections.Generic;
    using Mivoza.Pdf.Annotations;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Exceptions;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Graphics.OptionalContent;
    using Mivoza.Pdf.NetStandard;
    using Mivoza.Pdf.Forms;
    using Mivoza.Pdf.Spatial;

    /// <summary>
    /// Represents an individual page of the fixed document.
    /// </summary>
    public class PdfPage : PdfContentStreamContainer
    {
        #region Fields

        private bool generateDisk;
        private PdfFixedDocument document;
        /// <summary>
        /// Null when the internal constructor ran without createAnnotations, and null again after
        /// Save.
        /// </summary>
        private PdfAnnotationCollection annotations;
        /// <summary>
        /// Null when the internal constructor ran without createFields, and null again after Save.
        /// </summary>
        private PdfFieldCollection fields;
        /// <summary>
        /// The layer that Graphics returns and that drawing goes to. It is null until graphics are
        /// initialised and otherwise points at overGraphics or underGraphics, as chosen by
        /// SetGraphicsPosition.
        /// </summary>
        private PdfPageGraphics graphics;
        /// <summary>
        /// Layer whose streams sit in front of the existing content in /Contents, so whatever it
        /// draws ends up beneath that content. It is null on pages built with the public
        /// constructor, on pages loaded without createGraphics, and after Save.
        /// </summary>
        private PdfPageGraphics underGraphics;
        /// <summary>
        /// Layer whose streams are appended after the existing content, so whatever it draws paints
        /// over it.
        /// </summary>
        private PdfPageGraphics overGraphics;
        /// <summary>
        /// Cached page boxes. Each property setter keeps the matching dictionary entry in step, and
        /// wherever clipping or page size is computed the crop box is used, or the media box when
        /// there is no crop box.
        /// </summary>
        private PdfStandardRectangle mediaBox;
        private PdfStandardRectangle cropBox;
        private PdfStandardRectangle artBox;
        private PdfStandardRectangle trimBox;
        private PdfStandardRectangle bleedBox;
        /// <summary>
        /// Null unless the dictionary holds a /VP array or a caller assigns a collection.
        /// </summary>
        private PdfViewportCollection viewports;
        private PdfOptionalContentGroupCollection optionalContentGroups;
        #endregion

        #region Constructors

        /// <summary>
        /// Builds a page over an existing dictionary. The flags let the caller skip the graphics,
        /// annotation or field objects, and the matching loaders need those objects to exist. Page
        /// boxes are read first because InitPageGraphics clips both layers to them.
        /// </summary>
        internal PdfPage(PdfCosDictionaryContainer cosDictionary, bool createGraphics, bool createAnnotations, bool createFields)
    : base(cosDictionary)
        {
            // get page boxes
            this.ReadPageBoxes(ContentStreamContainer);

            // init page graphics
            if (createGraphics)
            {
                this.InitPageGraphics();
            }

            // init annotations
            if (createAnnotations)
            {
                this.annotations = new PdfAnnotationCollection(this);
            }

            // init fields
            if (createFields)
            {
                // The collection is built with no parent and then tied to this page, so the fields
                // added to it later are linked to this page.
                this.fields = new PdfFieldCollection(null);
                this.fields.Page = this;
            }

            // When /VP is missing or is not an array, Viewports stays null.
            PdfCosArray arr = cosDictionary[PdfNames.VP] as PdfCosArray;

            if (arr != null)
            {
                this.viewports = new PdfViewportCollection(arr);
            }

            // Starts empty; LoadOptionalContentGroups fills it later from the page's resources.
            this.optionalContentGroups = new PdfOptionalContentGroupCollection();
        }

        /// <summary>
        /// Creates a new instance of PdfPage class.
        /// </summary>
        public PdfPage()
            : base(new PdfCosDictionaryContainer())
        {
            // page graphics
            this.overGraphics = new PdfPageGraphics(this);

            ContentStreamContainer[PdfNames.Type] = PdfNames.Page;

            // empty resources
            ContentStreamContainer[PdfNames.Resources] = new PdfCosDictionary();

            // A new page's contents array holds only the three streams of the over layer, in
            // begin, content, end order.
            PdfCosArray arr = new PdfCosArray();

            ContentStreamContainer[PdfNames.Contents] = arr;
            arr.Add(this.overGraphics.BeginStream);
            arr.Add(this.overGraphics.ContentStream);
            arr.Add(this.overGraphics.EndStream);

            // default media box
            this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
            // The MediaBox setter above has already clipped the over layer. A new page has no crop
            // box, so this sets the same 612 by 792 box again.
            this.overGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
            // A new page gets no under layer, so SetGraphicsPosition cannot switch it to drawing
            // beneath existing content.
            this.graphics = this.overGraphics;
            // Unlike the internal constructor, this one always creates annotation and field
            // collections tied to this page.
            this.annotations = new PdfAnnotationCollection(this);
            this.fields = new PdfFieldCollection(null);
            this.fields.Page = this;
            this.optionalContentGroups = new PdfOptionalContentGroupCollection();
        }
        #endregion

        #region Properties

        internal bool GenerateDisk
        {
            get
            {
                return this.generateDisk;
            }
            set
            {
                this.generateDisk = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// A media box or crop box array whose length is not four makes the page invalid and throws
        /// PdfInvalidDataException. Art, trim and bleed boxes of the wrong length are silently left
        /// null.
        /// </summary>
        private void ReadPageBoxes(PdfCosDictionaryContainer pageDictionary)
        {
            // Values come from ServerProvider.FindInheritedValue, and an entry that is not an
            // array is treated like a missing one.
            PdfCosArray mediaBoxArr = ServerProvider.FindInheritedValue(pageDictionary, PdfNames.MediaBox) as PdfCosArray;

            if (mediaBoxArr != null)
            {
                if (mediaBoxArr.Length == 4)
                {
                    this.mediaBox = new PdfStandardRectangle(mediaBoxArr);
                }
                else
                {
                    throw new PdfInvalidDataException("Invalid page definition. MediaBox array has not 4 elements.");
                }
            }
            else
            {
                // A missing media box is set through the property setter, so a 612 by 792 box is
                // also written into the dictionary. No graphics layer exists yet at this point, so
                // no clip box is touched.
                this.MediaBox = new PdfStandardRectangle(0, 0, 612, 792);
            }

            PdfCosArray cropBoxArr = ServerProvider.FindInheritedValue(pageDictionary, PdfNames.CropBox) as PdfCosArray;

            if (cropBoxArr != null)
            {
                if (cropBoxArr.Length == 4)
                {
                    this.cropBox = new PdfStandardRectangle(cropBoxArr);
                }
                else
                {
                    throw new PdfInvalidDataException("Invalid page definition. CropBox array has not 4 elements.");
                }
            }

            PdfCosArray artBoxArr = ServerProvider.FindInheritedValue(pageDictionary, PdfNames.ArtBox) as PdfCosArray;

            if (artBoxArr != null && artBoxArr.Length == 4)
            {
                this.artBox = new PdfStandardRectangle(artBoxArr);
            }

            PdfCosArray trimBoxArr = ServerProvider.FindInheritedValue(pageDictionary, PdfNames.TrimBox) as PdfCosArray;

            if (trimBoxArr != null)
            {
                if (trimBoxArr.Length == 4)
                {
                    this.trimBox = new PdfStandardRectangle(trimBoxArr);
                }
            }

            PdfCosArray bleedBoxArr = ServerProvider.FindInheritedValue(pageDictionary, PdfNames.BleedBox) as PdfCosArray;

            if (bleedBoxArr != null)
            {
                if (bleedBoxArr.Length == 4)
                {
                    this.bleedBox = new PdfStandardRectangle(bleedBoxArr);
                }
            }
        }

        /// <summary>
        /// Reads the ON, OFF and Locked arrays of the /D configuration in ocProperties, then
        /// creates a group for each /OCG dictionary under the page's /Resources /Properties. A
        /// group defaults to On when there is no ON array or when its number appears in ON. The OFF
        /// check runs afterwards and wins, so a group listed in both arrays ends up Off. A group
        /// listed in neither array, while an ON array exists, keeps whatever state its constructor
        /// gave it.
        /// </summary>
        internal void LoadOptionalContentGroups(PdfCosDictionary ocProperties)
        {
            PdfCosArray onArr = null;
            PdfCosArray offArr = null;
            PdfCosArray lockedArr = null;

            // When ocProperties is null all three arrays stay null, so every group found defaults
            // to On and none is locked.
            if (ocProperties != null)
            {
                PdfCosDictionary dictionary = ocProperties[PdfNames.D] as PdfCosDictionary;

                if (dictionary != null)
                {
                    onArr = dictionary[PdfNames.ON] as PdfCosArray;
                    offArr = dictionary[PdfNames.OFF] as PdfCosArray;
                    lockedArr = dictionary[PdfNames.Locked] as PdfCosArray;
                }
            }

            PdfCosDictionary resourceDictionary = this.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resourceDictionary != null)
            {
                PdfCosDictionary properties = resourceDictionary[PdfNames.Properties] as PdfCosDictionary;

                if (properties != null)
                {
                    // Groups are added while InitializationMode is true, and the mode is switched
                    // back off once every property entry has been read.
                    this.optionalContentGroups.InitializationMode = true;
                    foreach (string key in properties.Keys)
                    {
                        PdfCosDictionaryContainer ocgDictionaryContainer = properties[key] as PdfCosDictionaryContainer;

                        if (ocgDictionaryContainer != null)
                        {
                            if (ocgDictionaryContainer.GetKeyValueAsString(PdfNames.Type, string.Empty) == "/OCG")
                            {
                                PdfOptionalContentGroup group = new PdfOptionalContentGroup(ocgDictionaryContainer);
                                this.optionalContentGroups.Add(group);
                                if (onArr != null)
                                {
                                    for (int i = 0; i < onArr.Length; i++)
                                    {
                                        ProjectAttribute reference = onArr[i] as ProjectAttribute;
                                        if (reference != null)
                                        {
                                            // Matching compares a reference's ObjectNumber with
                                            // the group dictionary's OriginalObjectNumber. Array
                                            // entries that are not ProjectAttribute instances
                                            // never match.
                                            if (reference.ObjectNumber == ocgDictionaryContainer.OriginalObjectNumber)
                                            {
                                                group.DefaultState = PdfOptionalContentGroupDefaultState.On;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    group.DefaultState = PdfOptionalContentGroupDefaultState.On;
                                }

                                if (offArr != null)
                                {
                                    for (int i = 0; i < offArr.Length; i++)
                                    {
                                        ProjectAttribute reference = offArr[i] as ProjectAttribute;
                                        if (reference != null)
                                        {
                                            if (reference.ObjectNumber == ocgDictionaryContainer.OriginalObjectNumber)
                                            {
                                                group.DefaultState = PdfOptionalContentGroupDefaultState.Off;
                                            }
                                        }
                                    }
                                }

                                if (lockedArr != null)
                                {
                                    for (int i = 0; i < lockedArr.Length; i++)
                                    {
                                        ProjectAttribute reference = lockedArr[i] as ProjectAttribute;
                                        if (reference != null)
                                        {
                                            if (reference.ObjectNumber == ocgDictionaryContainer.OriginalObjectNumber)
                                            {
                                                group.Locked = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    this.optionalContentGroups.InitializationMode = false;
                }
            }

        }

        /// <summary>
        /// Normalises /Contents into an array and surrounds the existing streams with the two
        /// layers. For original content [A] the result is [under begin, under content, under end,
        /// envelope q, A, Q, over begin, over content, over end]. The under layer draws first, a
        /// save/restore pair isolates the existing content, and the over layer draws last.
        /// </summary>
        internal void InitPageGraphics()
        {
            PdfCosArray cosContents = null;

            if (this.ContentStreamContainer[PdfNames.Contents] == null)
            {
                cosContents = new PdfCosArray();
                this.ContentStreamContainer[PdfNames.Contents] = cosContents;
            }
            else
            {
                cosContents = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            }

            // A /Contents value that is not an array but is a single stream or an indirect
            // reference is wrapped into a new array. Any other value is dropped, and the page
            // continues with an empty array.
            if (cosContents == null)
            {
                cosContents = new PdfCosArray();
                PdfCosStream stream = this.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;

                if (stream != null)
                {
                    cosContents.Add(stream);
                }
                else
                {
                    ProjectAttribute indirectReference = this.ContentStreamContainer[PdfNames.Contents] as ProjectAttribute;

                    if (indirectReference != null)
                    {
                        cosContents.Add(indirectReference);
                    }
                }

                this.ContentStreamContainer[PdfNames.Contents] = cosContents;
            }

            this.underGraphics = new PdfPageGraphics(this);
            this.overGraphics = new PdfPageGraphics(this);
            this.overGraphics.GraphicsState.StrokeColorSpace = null;
            this.overGraphics.GraphicsState.FillColorSpace = null;

            // The envelope stream carries a custom /MIVOZA.Pdf:Type marker and writes the q
            // operator, which saves the graphics state before the original content runs.
            PdfCosStream streamBegin = new PdfCosStream();
            streamBegin["/MIVOZA.Pdf:Type"] = new PdfCosName("/PageEnvelope");
            streamBegin.InternalStream = new PdfBlockStream();
            PluginSite.WriteString(streamBegin.InternalStream, " q\n");

            cosContents.Insert(0, streamBegin);

            // The matching Q restores that state after the original content, so a transform,
            // colour or clip that content leaves behind cannot reach the over layer.
            PdfCosStream streamEnd = new PdfCosStream();
            streamEnd.InternalStream = new PdfBlockStream();
            PluginSite.WriteString(streamEnd.InternalStream, " Q\n");
            cosContents.Add(streamEnd);

            // The under layer's streams go in at indexes 0, 1 and 2, in front of the envelope that
            // was just inserted at 0; the envelope therefore moves to index 3.
            cosContents.Insert(0, this.underGraphics.BeginStream);
            cosContents.Insert(1, this.underGraphics.ContentStream);
            cosContents.Insert(2, this.underGraphics.EndStream);

            cosContents.Add(this.overGraphics.BeginStream);
            cosContents.Add(this.overGraphics.ContentStream);
            cosContents.Add(this.overGraphics.EndStream);

            // Both layers clip to the crop box when one exists and otherwise to the media box. The
            // MediaBox, CropBox and Rotation setters reapply this rule whenever those values
            // change.
            this.underGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
            this.overGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
            this.graphics = this.overGraphics;
        }

        /// <summary>
        /// Turns each dictionary in /Annots into an annotation object and adds it to the page
        /// collection. Both the annotation and field collections must exist, because widgets are
        /// first looked up with fields.FindWidget. Entries that are not dictionaries are skipped.
        /// </summary>
        internal void LoadAnnotations()
        {
            PdfCosArray annots = this.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;

            if (annots == null)
            {
                return;
            }

            for (int i = 0; i < annots.Length; i++)
            {
                PdfAnnotation annot = null;

                PdfCosDictionary annotDictionary = annots[i] as PdfCosDictionary;

                if (annotDictionary != null)
                {
                    // Each annotation's /P is pointed at this page's dictionary. IsModified is
                    // reset afterwards, so this link on its own does not mark the annotation as
                    // changed.
                    annotDictionary[PdfNames.P] = this.ContentStreamContainer;

                    if (annotDictionary.GetKeyValueAsString("/Subtype", string.Empty) == "/Widget")
                    {
                        annot = this.fields.FindWidget(annotDictionary);
                    }

                    // Non-widget annotations, and widgets that FindWidget could not match, are
                    // built by PdfAnnotation.ExtractPlugin instead.
                    if (annot == null)
                    {
                        annot = PdfAnnotation.ExtractPlugin(annotDictionary);
                    }

                    this.annotations.Add(annot);

                    annotDictionary.IsModified = false;
                }
            }
        }

        /// <summary>
        /// Replaces each widget annotation, at the same index, with the first widget of a field
        /// built from it, and adds that field to this page's fields. The widget dictionary is first
        /// merged with inherited entries by MethodAttribute.MergeInheritedEntries. When that merge
        /// returns null, the plain annotation is left in place.
        /// </summary>
        internal void LoadFields()
        {
            // replace widget annotations with form field widgets
            for (int i = 0; i < this.annotations.Count; i++)
            {
                if (this.annotations[i].ViewProcess.GetKeyValueAsString("/Subtype", string.Empty) == "/Widget")
                {
                    PdfCosDictionary form = MethodAttribute.MergeInheritedEntries(this.annotations[i].ViewProcess);
                    if (form != null)
                    {
                        PdfField field = MethodAttribute.CreateField(form, true);
                        this.annotations[i] = field.Widgets[0];
                        this.fields.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the appearance of each visible widget into one content stream marked as the form
        /// fields layer. It then removes every widget and clears the field collection, leaving only
        /// non-widget annotations. An existing marked stream is reused, so repeated calls append to
        /// that stream instead of adding another one.
        /// </summary>
        internal void FlattenFields()
        {
            PdfCosStream fieldsLayer = null;
            bool isNewLayer = true;

            // find fields layer stream
            if (this.ContentStreamContainer != null)
            {
                PdfCosArray contents = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

                // When several streams carry the fields layer marker, the last one found is the
                // one used.
                for (int i = 0; i < contents.Length; i++)
                {
                    PdfCosStream cosStream = contents[i] as PdfCosStream;
                    if (cosStream != null && cosStream.GetKeyValueAsString("/AlraRix:Type", string.Empty) == "/FormFieldsLayer")
                    {
                        fieldsLayer = cosStream;
                        isNewLayer = false;
                    }
                }

                if (fieldsLayer == null)
                {
                    fieldsLayer = new PdfCosStream();
                    fieldsLayer["/AlraRix:Type"] = new PdfCosName("/FormFieldsLayer");
                    fieldsLayer.InternalStream = new PdfBlockStream();
                }

                bool hasFieldContent = false;
                int index = 0;

                // The index advances only past non-widgets, because removing a widget shifts the
                // next entry into the same slot. For [link, widget, widget, text]: index 0 passes
                // the link, index 1 removes both widgets in turn and then passes the text, and the
                // loop ends with a count of 2.
                while (index < this.annotations.Count)
                {
                    PdfFieldWidget widget = this.annotations[index] as PdfFieldWidget;
                    if (widget != null)
                    {
                        // Widgets whose Visibility is Visible or the enum's zero value are drawn.
                        // All other widgets are removed without leaving anything on the page.
                        if (widget.Visibility == PdfFieldWidgetVisibility.Visible || widget.Visibility == 0)
                        {
                            widget.DrawAppearance(fieldsLayer.InternalStream); // appends widget content to fields layer stream
                            hasFieldContent = true;
                        }

                        this.annotations.Remove(widget); // remove widget from annotations
                    }
                    else
                    {
                        index++;
                    }
                }

                this.fields.Clear(); // fields hierarchy is no more needed

                // append fields layer to content array
                if (hasFieldContent & isNewLayer)
                {
                    contents.Add(fieldsLayer);
                }
            }
        }

        /// <summary>
        /// Embeds the font files referenced from the page resources and lets each annotation update
        /// its dictionary through FormatProject before the page is written. The annotation step is
        /// skipped when the page has no annotation collection.
        /// </summary>
        internal void PrepareForSave()
        {
            PdfCosDictionary resources = this.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resources != null)
            {
                ServerProvider.EmbedFontFiles(resources);
            }

            // update annotations
            if (this.annotations != null)
            {
                for (int i = 0; i < this.annotations.Count; i++)
                {
                    this.annotations[i].FormatProject();
                }
            }
        }

        /// <summary>
        /// Writes a graphics state restore onto the current layer's content stream, undoing the
        /// save made by RestoreVisualCoordinateSystem, so the two calls have to come in pairs.
        /// </summary>
        internal override void ResetPdfCoordinateSystem()
        {
            ActionSet.RestoreGraphicsState(this.graphics.ContentStream.InternalStream);
        }

        /// <summary>
        /// Saves the graphics state on the current layer, then sets a top-left origin from the crop
        /// box (or the media box when there is none) and the page rotation. Later drawing uses
        /// visual coordinates until ResetPdfCoordinateSystem pops that state.
        /// </summary>
        internal override void RestoreVisualCoordinateSystem()
        {
            ActionSet.SaveGraphicsState(this.graphics.ContentStream.InternalStream);
            PdfStandardRectangle rect = this.cropBox != null ? this.cropBox : this.mediaBox;
            ActionSet.SetTopLeftOrigin(this.graphics.ContentStream.InternalStream, rect.LLX, rect.LLY, rect.URX, rect.URY, this.Rotation);
        }

        /// <summary>
        /// Sets each XObject entry whose stream has /Subtype /Image to null, and recurses into the
        /// /Resources of every XObject stream so that images inside nested resources are removed
        /// too. Save calls it last, so images have to be written by SaveImages before Save runs.
        /// </summary>
        private void RemoveImageXObjects(PdfCosDictionary resources)
        {
            PdfCosDictionary xObjectDictionary = resources[PdfNames.XObject] as PdfCosDictionary;

            if (xObjectDictionary != null)
            {
                foreach (string key in xObjectDictionary.Keys)
                {
                    PdfCosStream imageStream = xObjectDictionary[key] as PdfCosStream;

                    if (imageStream != null)
                    {
                        if (imageStream.GetKeyValueAsString(PdfNames.Subtype, string.Empty) == "/Image")
                        {
                            xObjectDictionary[key] = null;
                        }

                        PdfCosDictionary childResources = imageStream[PdfNames.Resources] as PdfCosDictionary;

                        if (childResources != null)
                        {
                            this.RemoveImageXObjects(childResources);
                        }
                    }
                }
            }
        }
        #endregion

        #region Public members
        /// <summary>
        /// Gets the dictionary of this page.
        /// </summary>
        public PdfCosDictionary CosDictionary
        {
            get
            {
                return this.contentStreamContainer;
            }
        }

        /// <summary>
        /// Gets the fixed document that owns this page.
        /// </summary>
        public PdfFixedDocument Document
        {
            get
            {
                return this.document;
            }
            internal set
            {
                this.document = value;
            }
        }

        /// <summary>
        /// Gets the annotations in this page.
        /// </summary>
        public PdfAnnotationCollection Annotations
        {
            get
            {
                return this.annotations;
            }
        }

        /// <summary>
        /// Gets an object representing form fields in this page.
        /// </summary>
        public PdfFieldCollection Fields
        {
            get
            {
                return this.fields;
            }
        }

        /// <summary>
        /// Gets the object used to paint on this page.
        /// </summary>
        public PdfPageGraphics Graphics
        {
            get
            {
                return this.graphics;
            }
            internal set
            {
                // Only one assignment has an effect: setting null while drawing goes to the under
                // layer. That moves drawing to the over layer and drops the under layer, after
                // which SetGraphicsPosition can no longer select it. Any other value is ignored.
                if (this.graphics == this.underGraphics && value == null)
                {
                    this.graphics = this.overGraphics;
                    this.underGraphics = null;
                }
            }
        }

        /// <summary>
        /// Gets the required media box defining the size of this page.
        /// </summary>
        public PdfStandardRectangle MediaBox
        {
            get
            {
                return this.mediaBox;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("MediaBox", "MediaBox cannot be null.");
                }

                // The dictionary entry is rewritten only when the new value differs from the
                // cached one by the != operator.
                if (this.mediaBox != value)
                {
                    this.mediaBox = value;
                    this.ContentStreamContainer[PdfNames.MediaBox] = this.mediaBox.CosArray;
                }

                // Clip boxes follow the media box only while there is no crop box, because the
                // crop box takes precedence for clipping.
                if (this.cropBox == null)
                {
                    if (this.underGraphics != null)
                    {
                        this.underGraphics.SetClipBox(this.mediaBox);
                    }

                    if (this.overGraphics != null)
                    {
                        this.overGraphics.SetClipBox(this.mediaBox);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the optional crop box defining the page content that should be displayed or printed.
        /// </summary>
        public PdfStandardRectangle CropBox
        {
            get
            {
                return this.cropBox;
            }
            set
            {
                // Setting null removes /CropBox, after which both layers clip to the media box
                // again.
                if (value == null)
                {
                    this.ContentStreamContainer.Remove("/CropBox");

                    this.cropBox = value;
                }
                else if (this.cropBox != value)
                {
                    this.cropBox = value;
                    this.ContentStreamContainer[PdfNames.CropBox] = this.cropBox.CosArray;
                }

                // Clip boxes are reset even when the same crop box object is assigned again. This
                // is what refreshes clipping when Width or Height resize the current crop box in
                // place.
                if (this.underGraphics != null)
                {
                    this.underGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
                }

                if (this.overGraphics != null)
                {
                    this.overGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
                }
            }
        }

        /// <summary>
        /// Gets the optional art box defining the page extent of the meaningful content of the page.
        /// </summary>
        public PdfStandardRectangle ArtBox
        {
            get
            {
                return this.artBox;
            }
            set
            {
                // As with the trim and bleed boxes, setting null removes the entry while a new
                // value is cached and written. None of these three boxes affects clipping.
                if (value == null)
                {
                    this.ContentStreamContainer.Remove("/ArtBox");

                    this.artBox = value;
                }
                else if (this.artBox != value)
                {
                    this.artBox = value;
                    this.ContentStreamContainer[PdfNames.ArtBox] = this.artBox.CosArray;
                }
            }
        }

        /// <summary>
        /// Gets the optional trim bos defining the intended dimensions of the finished page after trimming.
        /// </summary>
        public PdfStandardRectangle TrimBox
        {
            get
            {
                return this.trimBox;
            }
            set
            {
                if (value == null)
                {
                    this.ContentStreamContainer.Remove("/TrimBox");

                    this.trimBox = value;
                }
                else if (this.trimBox != value)
                {
                    this.trimBox = value;
                    this.ContentStreamContainer[PdfNames.TrimBox] = this.trimBox.CosArray;
                }
            }
        }

        /// <summary>
        /// Gets the optional bleed box defining the region to which the contents of the page should be clipped when output in a production environment.
        /// </summary>
        public PdfStandardRectangle BleedBox
        {
            get
            {
                return this.bleedBox;
            }
            set
            {
                if (value == null)
                {
                    this.ContentStreamContainer.Remove("/BleedBox");

                    this.bleedBox = value;
                }
                else if (this.bleedBox != value)
                {
                    this.bleedBox = value;
                    this.ContentStreamContainer[PdfNames.BleedBox] = this.bleedBox.CosArray;
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of this page.
        /// </summary>
        public double Width
        {
            get
            {
                // Width is measured on the crop box, or on the media box when there is none. At 90
                // or 270 degrees the box height is returned instead. For example, a 612 by 792
                // media box with Rotation 90 gives a Width of 792.
                int rotate = Math.Abs(this.Rotation);

                PdfStandardRectangle cropBox = this.CropBox;

                if (cropBox == null)
                {
                    cropBox = this.MediaBox;
                }

                switch (rotate)
                {
                    case 0:
                    case 180:
                        return cropBox.Width;
                    default:
                        return cropBox.Height;
                }
            }
            set
            {
                // Zero and negative widths throw ArgumentOutOfRangeException.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width");
                }

                int rotate = Math.Abs(this.Rotation);
                bool changeHeight = rotate == 90 || rotate == 270;

                PdfStandardRectangle cropBox = this.CropBox;

                // Without a crop box, a copy of the media box becomes the new crop box. Both boxes
                // are then resized, and the final assignment writes a /CropBox entry.
                if (cropBox == null)
                {
                    cropBox = new PdfStandardRectangle(this.mediaBox.LLX, this.mediaBox.LLY, this.mediaBox.URX, this.mediaBox.URY);
                }

                // At 90 or 270 degrees the visible width is the box height. So Width = 500 on a
                // page rotated 90 degrees sets Height to 500 on both the crop box and the media
                // box.
                if (changeHeight)
                {
                    cropBox.Height = value;
                    this.mediaBox.Height = value;
                }
                else
                {
                    cropBox.Width = value;
                    this.mediaBox.Width = value;
                }

                this.CropBox = cropBox;
            }
        }

        /// <summary>
        /// Gets or sets the height of this page.
        /// </summary>
        public double Height
        {
            get
            {
                int rotate = Math.Abs(this.Rotation);

                PdfStandardRectangle cropBox = this.CropBox;

                if (cropBox == null)
                {
                    cropBox = this.MediaBox;
                }

                switch (rotate)
                {
                    case 0:
                    case 180:
                        return cropBox.Height;
                    default:
                        return cropBox.Width;
                }
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Height");
                }

                // Mirrors the Width setter: at 90 or 270 degrees the visible height is the box
                // width, so that is the dimension changed on the crop and media boxes.
                int rotate = Math.Abs(this.Rotation);
                bool changeHeight = rotate == 90 || rotate == 270;

                PdfStandardRectangle cropBox = this.CropBox;

                if (cropBox == null)
                {
                    cropBox = new PdfStandardRectangle(this.mediaBox.LLX, this.mediaBox.LLY, this.mediaBox.URX, this.mediaBox.URY);
                }

                if (changeHeight)
                {
                    cropBox.Width = value;
                    this.mediaBox.Width = value;
                }
                else
                {
                    cropBox.Height = value;
                    this.mediaBox.Height = value;
                }

                this.CropBox = cropBox;
            }
        }

        /// <summary>
        /// Gets or sets the rotation of this page.
        /// </summary>
        public int Rotation
        {
            get
            {
                // The stored /Rotate value, default 0, is brought into 0..359 by adding or
                // subtracting 360. For example, -90 reads as 270 and 450 reads as 90.
                int rot = this.ContentStreamContainer.GetKeyValueAsInt("/Rotate", 0);

                while (rot < 0)
                {
                    // negative rotation, this might happen in case Rotation = -90
                    rot += 360;
                }

                while (rot >= 360)
                {
                    // convert > 360 to 0..360
                    rot -= 360;
                }

                return rot;
            }
            set
            {
                // Only 0, 90, 180 and 270 are accepted; any other value throws
                // ArgumentOutOfRangeException. /Rotate is written only when the normalised current
                // value differs from the new one.
                switch (value)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        if (this.Rotation != value)
                        {
                            this.ContentStreamContainer["/Rotate"] = new PdfCosNumber(value);
                            if (this.underGraphics != null)
                            {
                                this.underGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
                            }

                            if (this.overGraphics != null)
                            {
                                this.overGraphics.SetClipBox(this.cropBox != null ? this.cropBox : this.mediaBox);
                            }
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Rotation");
                }
            }
        }

        /// <summary>
        /// Gets or sets a collection of patterns that specify rectangular regions of the page to be available for interactive use in a viewer application.
        /// </summary>
        public PdfViewportCollection Viewports
        {
            get
            {
                return this.viewports;
            }
            set
            {
                // Setting null writes a null /VP entry, whereas the box setters remove their keys.
                this.viewports = value;

                if (this.viewports != null)
                {
                    this.CosDictionary[PdfNames.VP] = this.viewports.CosArray;
                }
                else
                {
                    this.CosDictionary[PdfNames.VP] = null;
                }
            }
        }

        /// <summary>
        /// Gets a collection of optional content memberships used by this page.
        /// </summary>
        public PdfOptionalContentGroupCollection OptionalContentGroups
        {
            get
            {
                return this.optionalContentGroups;
            }
            internal set
            {
                this.optionalContentGroups = value;
            }
        }

        /// <summary>
        /// Sets the position of this page's graphics.
        /// </summary>
        /// <param name="graphicsPosition">Position to be set.</param>
        public void SetGraphicsPosition(PdfPageGraphicsPosition graphicsPosition)
        {
            // Only pages that have an under layer can switch layers. On other pages the call does
            // nothing, and drawing stays on the over layer, or stays null when graphics were never
            // initialised.
            if (this.underGraphics != null)
            {
                this.graphics = graphicsPosition == PdfPageGraphicsPosition.OverExistingPageContent ? this.overGraphics : this.underGraphics;
            }
        }

        /// <summary>
        /// Saves this page to stream. called from PdfDocument.EndSave.
        /// </summary>
        public void Save()
        {
            // These checks require the page to belong to a document whose save has been started,
            // because every later step goes through document.Context.
            if (this.document == null)
            {
                throw new InvalidOperationException("The page must be included in a document before it can be saved.");
            }

            if (this.document.Context == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the page.");
            }

            // flush all pending graphics operations
            if (this.document.Context.Formatter != null)
            {
                this.document.Context.Formatter.Verify(this.document, false);
            }

            // serialize page dictionary and all compressed referenced objects (font streams and images) and get objects to be saved
            Dictionary<StoreQueue, bool> objects = this.document.PdfFile.Catalog.GetPageReferencedObjects(this.contentStreamContainer);

            // get position of first unused object
            long objectNumber = this.document.Context.NextObjectNumber;

            // assign numbers to serialized objects
            foreach (StoreQueue item in objects.Keys)
            {
                // Numbers are handed out starting at NextObjectNumber, and each AssignObjectNumber
                // call returns the next free number. For example, starting at 10 with three
                // objects taking one number each gives them 10, 11 and 12 and leaves objectNumber
                // at 13, so the cross-reference offsets are resized up to 12.
                objectNumber = item.AssignObjectNumber(this.document.Context, objectNumber);
            }

            // update offset of registry to add serialized objects
            this.document.Context.ResizeXrefOffsets(objectNumber - 1);

            PdfCosName name = null;
            PdfCosDictionaryContainer dictionary = null;

            // save referenced streams & images
            foreach (KeyValuePair<StoreQueue, bool> item in objects)
            {
                // Font and font descriptor dictionaries receive object numbers above but are not
                // written by this loop.
                dictionary = item.Key as PdfCosDictionaryContainer;

                if (dictionary != null)
                {
                    name = dictionary[PdfNames.Type] as PdfCosName;

                    if (name != null && (name.Value == "/FontDescriptor" || name.Value == "/Font"))
                    {
                        continue;
                    }
                }

                // Each remaining object is written under the number it was just given.
                item.Key.Write(this.document.Context, item.Key.Number);
            }

            // update object number offset
            this.document.Context.NextObjectNumber = objectNumber;

            // free memory
            this.annotations = null;
            // After Save, Annotations and Fields return null and both graphics layers are gone, so
            // the page cannot be drawn on or have its annotations read afterwards.
            this.fields = null;
            this.underGraphics = null;
            this.overGraphics = null;
            PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            PdfCosObject parent = this.contentStreamContainer[PdfNames.Parent];
            // Release empties the page dictionary, and the three entries captured just before are
            // put back afterwards.
            this.contentStreamContainer.Release();
            this.contentStreamContainer[PdfNames.Parent] = parent; // parent is used by acrobat
            this.contentStreamContainer[PdfNames.Resources] = resources; // resources are used by acrobat
            this.contentStreamContainer[PdfNames.Type] = PdfNames.Page; // type is used by acrobat

            if (resources != null)
            {
                this.RemoveImageXObjects(resources);
            }
        }

        /// <summary>
        /// Saves this page's images to stream. called from PdfDocument.EndSave.
        /// </summary>
        public void SaveImages()
        {
            if (this.document == null)
            {
                throw new InvalidOperationException("The page must be included in a document before images can be saved.");
            }

            if (this.document.Context == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
            }

            // Collects the objects referenced from every stream in the page's /Resources /XObject,
            // whether or not its subtype is image.
            List<StoreQueue> imagesWithoutInternalStream = new List<StoreQueue>();

            // serialize page images and get objects to be saved
            PdfCosDictionary resources = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (resources != null)
            {
                PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                if (xObjects != null)
                {
                    foreach (string key in xObjects.Keys)
                    {
                        PdfCosStream imageStrema = xObjects[key] as PdfCosStream;

                        if (imageStrema != null)
                        {
                            foreach (KeyValuePair<StoreQueue, bool> item in this.document.PdfFile.Catalog.GetPageReferencedObjects(imageStrema))
                            {
                                imagesWithoutInternalStream.Add(item.Key);
                            }
                        }
                    }
                }
            }

            // get position of first unused object
            long objectNumber = this.document.Context.NextObjectNumber;

            // assign numbers to serialized objects
            for (int i = 0; i < imagesWithoutInternalStream.Count; i++)
            {
                // Every object is numbered first and the cross-reference offsets are resized once,
                // so each write below has a slot for its number.
                objectNumber = imagesWithoutInternalStream[i].AssignObjectNumber(this.document.Context, objectNumber);
            }

            // update offset of registry to add serialized objects
            this.document.Context.ResizeXrefOffsets(objectNumber - 1);

            // save resource streams & images
            for (int i = 0; i < imagesWithoutInternalStream.Count; i++)
            {
                imagesWithoutInternalStream[i].Write(this.document.Context, imagesWithoutInternalStream[i].Number);
            }

            // update object number offset
            this.document.Context.NextObjectNumber = objectNumber;

            // free memory
            for (int i = 0; i < imagesWithoutInternalStream.Count; i++)
            {
                // Written streams drop their InternalStream so the data can be reclaimed. The
                // stream objects stay in the resources until Save strips the images.
                PdfCosStream stream = imagesWithoutInternalStream[i] as PdfCosStream;

                if (stream != null)
                {
                    stream.InternalStream = null;
                }
            }
        }

        /// <summary>
        /// Saves this page's graphics to stream. called from PdfDocument.EndSave.
        /// </summary>
        public void SaveGraphics()
        {
            if (this.document == null)
            {
                throw new InvalidOperationException("The page must be included in a document before images can be saved.");
            }

            if (this.document.Context == null)
            {
                throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
            }

            // get position of first unused object
            long objectNumber = this.document.Context.NextObjectNumber;

            // /Contents has to be an array here, as InitPageGraphics and the public constructor
            // make it. Only streams with a /Filter entry are numbered and written; unfiltered
            // streams and entries that are not streams are skipped.
            PdfCosArray contents = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;

            // The first pass assigns numbers so the cross-reference offsets can be resized once
            // before the second pass writes, saves each stream under its number and then clears
            // its InternalStream.
            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream stream = contents[i] as PdfCosStream;

                if (stream != null)
                {
                    if (stream[PdfNames.Filter] != null)
                    {
                        // assign object numbers
                        objectNumber = stream.SetObjectNumber(this.document.Context, objectNumber);
                    }
                }
            }

            this.document.Context.ResizeXrefOffsets(objectNumber - 1);

            for (int i = 0; i < contents.Length; i++)
            {
                PdfCosStream stream = contents[i] as PdfCosStream;

                if (stream != null)
                {
                    if (stream[PdfNames.Filter] != null)
                    {
                        // save content stream
                        stream.Save(this.document.Context, stream.ObjectNumber);
                        stream.InternalStream = null;
                    }
                }
            }

            // update object number offset
            this.document.Context.NextObjectNumber = objectNumber;
        }

        /// <summary>
        /// Converts a point position on a PdfPage to point position of the VisualRectangle used in the ConvertToStandardRectangle method.
        /// </summary>
        /// <param name="point">Point to transform into standard one.</param>
        /// <returns>PdfPoint in standard space.</returns>
        public PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point)
        {
            return ServerProvider.ConvertVisualPointToStandardPoint(point, this);
        }

        /// <summary>
        /// Converts a standard point position on a PdfPage to point position of the VisualRectangle used in the ConvertToStandardRectangle method.
        /// </summary>
        /// <param name="point">Point to transform into Visual one.</param>
        /// <returns>PdfPoint in visual space.</returns>
        public PdfPoint ConvertStandardPointToVisualPoint(PdfPoint point)
        {
            return ServerProvider.ConvertStandardPointToVisualPoint(point, this);
        }

        /// <summary>
        /// Converts the extent of a VisualRectangle on a PdfPage to a BoundingRectangle used in the ConvertToVisualRectangle.
        /// </summary>
        /// <param name="visualRectangle">VisualRectangle to be converted.</param>
        /// <returns>StandardRectangle with reference to media box.</returns>
        public PdfStandardRectangle ConvertVisualRectangleToStandardRectangle(PdfVisualRectangle visualRectangle)
        {
            // The visual rectangle's top-left and bottom-right corners are mapped separately, then
            // Math.Min and Math.Max sort the coordinates into a proper lower-left and upper-right.
            // For example, corners mapped to (100, 700) and (300, 650) give a rectangle from (100,
            // 650) to (300, 700).
            PdfPoint lowerLeft = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left, visualRectangle.Top));
            PdfPoint upperRight = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left + visualRectangle.Width, visualRectangle.Top + visualRectangle.Height));

            return new PdfStandardRectangle(Math.Min(lowerLeft.X, upperRight.X), Math.Min(lowerLeft.Y, upperRight.Y), Math.Max(lowerLeft.X, upperRight.X), Math.Max(lowerLeft.Y, upperRight.Y));
        }

        /// <summary>
        /// Converts the extent of a VisualRectangle on a PdfPage to a BoundingRectangle used in the ConvertToVisualRectangle.
        /// </summary>
        /// <param name="standardRectangle">StandardRectangle to convert into VisualRectangle.</param>
        /// <returns>VisualRectangle with reference to upper left corner/top left corner.</returns>
        public PdfVisualRectangle ConvertStandardRectangleToVisualRectangle(PdfStandardRectangle standardRectangle)
        {
            // Maps the lower-left and upper-right corners, then takes the smaller X and Y as the
            // visual position and the absolute differences as the size, so the width and height
            // are never negative. For example, points mapped to (50, 300) and (250, 100) give left
            // 50, top 100, width 200 and height 200.
            PdfPoint LowerLeft = this.ConvertStandardPointToVisualPoint(standardRectangle.LL);
            PdfPoint UpperRight = this.ConvertStandardPointToVisualPoint(standardRectangle.UR);

            return new PdfVisualRectangle(Math.Min(LowerLeft.X, UpperRight.X), Math.Min(LowerLeft.Y, UpperRight.Y), Math.Abs(UpperRight.X - LowerLeft.X), Math.Abs(UpperRight.Y - LowerLeft.Y));
        }
        #endregion
    }
}

/*
 * Manages an interactive PDF form held in the catalog's /AcroForm dictionary. The constructor
 * makes sure that dictionary exists. LoadFields then fills the field collection, links each widget
 * to the page whose /Annots lists it, and clears modified flags so that loading alone leaves
 * objects unchanged. AddToFieldTree and RemoveFromFieldTree edit the tree of /T-named nodes joined
 * by /Kids and /Parent. Imports find fields by full dotted name, and exports walk /Fields
 * recursively to write names and /V values as FDF, XFDF or plain XML. Flattening works page by
 * page and then replaces the AcroForm with an empty one.
 */
namespace Mivoza.Pdf.Forms
{
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.NetStandard;
    using Mivoza.Pdf.Core.Xml;
    using System.IO;
    using System.Collections.Generic;
    using XmlWriter = System.Xml.XmlWriter;
    using XmlWriterSettings = System.Xml.XmlWriterSettings;
    using System.Text;
    using System;

    /// <summary>
    /// Created only from inside the library, with a document and its catalog. Callers work through
    /// the two field collections, NeedAppearances, ImportData, ExportData and the flatten methods.
    /// </summary>
    public class PdfForm
    {
        /// <summary>
        /// Backing value for ReduceGroup; it starts as false.
        /// </summary>
        private bool internalFlag;
        /// <summary>
        /// Bag of values keyed by name, exposed through Properties. It starts empty and the setter
        /// can replace it whole.
        /// </summary>
        private Dictionary<string, object> properties;
        /// <summary>
        /// The catalog's /AcroForm dictionary. Field loading, tree edits, imports and exports all
        /// start from its /Fields array.
        /// </summary>
        private PdfCosDictionary acroForm;
        private PdfFixedDocument document;
        private PdfFieldCollection fields;
        private PdfCalculatedFieldCollection calculatedFields;

        internal PdfForm(PdfFixedDocument document, PdfCosDictionary catalog)
        {
            this.document = document;
            // If the /AcroForm entry is missing or is not a dictionary, the cast gives null and a
            // new dictionary is created below.
            this.acroForm = catalog[PdfNames.AcroForm] as PdfCosDictionary;
            if (this.acroForm == null)
            {
                this.acroForm = new PdfCosDictionaryContainer();

                // Creating the /Fields array here means the exporters and AddToFieldTree can read
                // the top-level list of a new form without creating it first.
                this.acroForm[PdfNames.Fields] = new PdfCosArray();

                // Writing the new dictionary back into the catalog keeps the catalog and
                // this.acroForm on the same object.
                catalog[PdfNames.AcroForm] = this.acroForm;
            }

            // Both collections are given this form as their owner.
            this.fields = new PdfFieldCollection(this);
            this.calculatedFields = new PdfCalculatedFieldCollection(this);
            this.properties = new Dictionary<string, object>();
        }

        internal bool ReduceGroup
        {
            get
            {
                return this.internalFlag;
            }
            set
            {
                this.internalFlag = value;
            }
        }

        internal Dictionary<string, object> Properties
        {
            get
            {
                return this.properties;
            }
            set
            {
                this.properties = value;
            }
        }

        /// <summary>
        /// The setter only swaps the reference held here. Unlike ResetAcroForm, it leaves the
        /// catalog's /AcroForm entry alone.
        /// </summary>
        internal PdfCosDictionary AcroForm
        {
            get
            {
                return this.acroForm;
            }
            set
            {
                this.acroForm = value;
            }
        }

        internal PdfFixedDocument Document
        {
            get
            {
                return this.document;
            }
        }

        public PdfFieldCollection Fields
        {
            get
            {
                return this.fields;
            }
        }

        public PdfCalculatedFieldCollection CalculatedFields
        {
            get
            {
                return this.calculatedFields;
            }
        }

        public bool NeedAppearances
        {
            get
            {
                // If the key is absent, this reads as false.
                return this.acroForm.GetKeyValueAsBool(PdfNames.NeedAppearances, false);
            }
            set
            {
                // Setting false stores an explicit false entry; it does not remove the key.
                this.acroForm[PdfNames.NeedAppearances] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Adds newField's dictionaries to the /Fields tree, or merges it into a field that already
        /// has the same full name. FieldPath gives the chain of dictionaries from the top level
        /// down, and fieldName is looked up in the field collection.
        /// </summary>
        internal void AddToFieldTree(PdfField newField, string fieldName)
        {
            PdfField insertPoint;
            int i;

            // First case: a field with this name already exists, so no tree node is added and only
            // the widgets move over.
            if (this.fields[fieldName] != null)
            {
                insertPoint = this.fields[fieldName];

                insertPoint.SeparateWidget();

                // copy widget. note that radio buttons groups are merged into 1 field
                newField.SeparateWidget();
                for (i = 0; i < newField.Widgets.Count; i++)
                {
                    // Each widget's Field link is cleared before the widget joins the existing
                    // field's list, so it stops pointing at newField.
                    newField.Widgets[i].Field = null;
                    insertPoint.Widgets.Add(newField.Widgets[i]);
                }

                return;
            }

            // Second case: walk FieldPath one level at a time. At each level, match the
            // dictionary's /T against the kids reached so far, starting with the top-level /Fields
            // array.
            PdfCosDictionary currentParent = null;
            PdfCosArray parentKids = this.acroForm[PdfNames.Fields] as PdfCosArray;
            List<PdfCosDictionary> fieldsList = newField.FieldPath;

            if (parentKids.IndexOf(fieldsList[0]) != -1)
            {
                // field is referenced more than once in /Fields array. should not happen, but in reality yes
                return;
            }

            for (i = 0; i < fieldsList.Count; i++)
            {
                // check if parent of current field name is already in /Fields array
                bool nameExists = false;
                // For example, take path [a, b, c] when /Fields already holds a with kid b. At
                // i=0, a matches and the search moves into a's /Kids. At i=1, b matches and it
                // moves into b's /Kids. At i=2, c is not found, so c is attached under b.
                string name = fieldsList[i].GetKeyValueAsString("/T", "");

                for (int j = 0; j < parentKids.Length; j++)
                {
                    PdfCosDictionary child = parentKids[j] as PdfCosDictionary;

                    if (child.GetKeyValueAsString("/T", "") == name)
                    {
                        nameExists = true;
                        currentParent = child;
                        // The search continues one level down, inside the matched node's own kids.
                        parentKids = currentParent[PdfNames.Kids] as PdfCosArray;
                        break;
                    }
                }

                if (nameExists)
                {
                    // if field is the last in the field name array -> parent name already exists -> delete parent childs
                    if (i + 1 == fieldsList.Count)
                    {
                        // When every level matched, the existing node with the same name receives
                        // the new node's kids. MethodAttribute.SeparateWidget is called on both
                        // nodes first.
                        MethodAttribute.SeparateWidget(currentParent);

                        // if the current field has childs, copy childs to current parent
                        PdfCosDictionary field = MethodAttribute.SeparateWidget(fieldsList[i]);

                        PdfCosArray newKids = currentParent[PdfNames.Kids] as PdfCosArray;
                        PdfCosArray oldKids = fieldsList[i][PdfNames.Kids] as PdfCosArray;

                        // Each kid is appended to the existing node's /Kids and its /Parent is
                        // pointed at that node, so the two same-named nodes become one.
                        for (int j = 0; j < oldKids.Length; j++)
                        {
                            PdfCosDictionary fieldChild = oldKids[j] as PdfCosDictionary;
                            newKids.Add(fieldChild);

                            // change child parent
                            fieldChild[PdfNames.Parent] = currentParent;
                        }
                    }
                }
                else
                {
                    // add the field to parent. if it is the fist field in parent kids, add parent too
                    if (currentParent != null)
                    {
                        fieldsList[i][PdfNames.Parent] = currentParent;
                    }
                    else
                    {
                        fieldsList[i][PdfNames.Parent] = null;
                    }
                    // Appending the first node that did not match also brings along its subtree,
                    // which still hangs off its /Kids. The deeper levels are already in place, so
                    // the loop stops.
                    parentKids.Add(fieldsList[i]);

                    break;
                }
            }
        }

        /// <summary>
        /// Detaches a field's dictionary and climbs upward, also removing each ancestor that is
        /// left with no kids. For example, take a.b.c, where c is b's only kid and b is a's only
        /// kid. c is removed from b, then b from a. The climb ends at a, which is then taken out of
        /// /Fields.
        /// </summary>
        internal void RemoveFromFieldTree(PdfField field)
        {
            PdfCosDictionary removeField = field.FieldDictionary;
            PdfCosDictionary parent = removeField[PdfNames.Parent] as PdfCosDictionary;

            while (parent != null)
            {
                PdfCosArray kids = parent[PdfNames.Kids] as PdfCosArray;

                // A parent without /Kids ends the climb. One example is the AcroForm dictionary,
                // which LoadFields sets as /Parent of top-level fields. The current node is then
                // removed from /Fields below.
                if (kids == null)
                    break;

                removeField[PdfNames.Parent] = null;
                kids.Remove(removeField);

                // A parent that still has other kids stays in the tree. Nulling removeField skips
                // the /Fields removal.
                if (kids.Length > 0)
                {
                    removeField = null;
                    break; // parent will not be removed
                }

                removeField = parent;
                parent = removeField[PdfNames.Parent] as PdfCosDictionary;
            }

            // This is reached when the climb hit a top-level node: one whose parent has no /Kids,
            // or which has no /Parent at all.
            if (removeField != null)
            {
                (this.AcroForm[PdfNames.Fields] as PdfCosArray).Remove(removeField);
            }
        }

        /// <summary>
        /// Rebuilds the field collection from /Fields, links each widget to its page, and then
        /// clears modified flags across the whole field tree. Searching pages for widgets costs
        /// about fields × widgets × pages × annotations.
        /// </summary>
        internal void LoadFields()
        {
            if (this.acroForm == null)
            {
                return;
            }

            this.fields.Clear();

            PdfCosArray mergeStreams = this.acroForm[PdfNames.Fields] as PdfCosArray;

            // set parent
            for (int i = 0; mergeStreams != null && i < mergeStreams.Length; i++)
            {
                PdfCosDictionary field = mergeStreams[i] as PdfCosDictionary;
                if (field != null)
                {
                    // A top-level field without /Parent gets the AcroForm dictionary as its
                    // parent. IsModified is reset straight away so this bookkeeping does not count
                    // as a change.
                    if (field[PdfNames.Parent] == null)
                    {
                        field[PdfNames.Parent] = this.acroForm;
                        field.IsModified = false;
                    }
                }
            }

            if (mergeStreams != null)
            {
                // MethodAttribute.LoadFields fills this.fields from the top-level array.
                MethodAttribute.LoadFields(mergeStreams, this.fields);
            }

            for (int i = 0; i < this.fields.Count; i++)
            {
                PdfField field = this.fields[i];
                field.Form = this;
                for (int j = 0; j < field.Widgets.Count; j++)
                {
                    int pageIndex = -1;
                    // The first page whose /Annots holds the widget wins. A widget that appears on
                    // no page keeps its Page unset and is not added to any page's field list.
                    for (int k = 0; k < this.document.Pages.Count; k++)
                    {
                        PdfCosArray annots = this.document.Pages[k].ContentStreamContainer[PdfNames.Annots] as PdfCosArray;

                        if (annots != null)
                        {
                            // First the same dictionary is looked for directly. Then
                            // ReplaceLoadedWidget tries to match by original object number and
                            // swaps in the field's copy.
                            if (annots.IndexOf(field.Widgets[j].ViewProcess) != -1 || this.ReplaceLoadedWidget(annots, field.Widgets[j]))
                            {
                                pageIndex = k;
                                break;
                            }
                        }
                    }

                    if (pageIndex >= 0)
                    {
                        // AddItemOnly records the field on the page, and the widget's Page is set
                        // to that page.
                        this.document.Pages[pageIndex].Fields.AddItemOnly(field);
                        field.Widgets[j].Page = this.document.Pages[pageIndex];
                    }
                }
            }

            mergeStreams = this.acroForm[PdfNames.Fields] as PdfCosArray;
            // The visited map makes sure each dictionary is handled once, even if it is reached by
            // more than one path.
            Dictionary<PdfCosDictionary, bool> writtenIndirectObjects = new Dictionary<PdfCosDictionary, bool>();
            if (mergeStreams != null)
            {
                // The flags are cleared last, after the /Parent entries and widget swaps made
                // above.
                SetFieldsModified(mergeStreams, false, writtenIndirectObjects);
            }
        }

        // A loaded page holds a copy of the widget read from the same object: the field's widget takes its place.
        private bool ReplaceLoadedWidget(PdfCosArray annots, PdfFieldWidget widget)
        {
            // If ViewProcess is not a container, or has no original object number, number stays 0.
            // The loop is then skipped and false is returned.
            long number = (widget.ViewProcess as PdfCosDictionaryContainer)?.OriginalObjectNumber ?? 0;
            for (int i = 0; number > 0 && i < annots.Length; i++)
            {
                if ((annots[i] as PdfCosDictionaryContainer)?.OriginalObjectNumber == number)
                {
                    // The page's entry is overwritten with the field's widget dictionary, so the
                    // page and the field share one object from here on.
                    annots[i] = widget.ViewProcess;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops every field by installing a new, empty AcroForm. The catalog is reached through
        /// document.PdfFile, and the old dictionary is no longer referenced from it.
        /// </summary>
        internal void ResetAcroForm()
        {
            this.fields.Clear();

            this.acroForm = new PdfCosDictionaryContainer();
            this.acroForm[PdfNames.Fields] = new PdfCosArray();
            this.document.PdfFile.Catalog[PdfNames.AcroForm] = this.acroForm;
        }

        /// <summary>
        /// Sets or clears the modified flag on every field dictionary under fieldsArray, recursing
        /// through /Kids. Each field's /AP dictionary also gets UpdateModifiedFlag, and so does its
        /// /N entry when that entry is a dictionary. Other appearance entries are not touched.
        /// </summary>
        internal void SetFieldsModified(PdfCosArray fieldsArray, bool value, Dictionary<PdfCosDictionary, bool> visited)
        {
            for (int i = 0; i < fieldsArray.Length; i++)
            {
                PdfCosDictionary field = fieldsArray[i] as PdfCosDictionary;
                if (field != null)
                {
                    // A dictionary already in visited is skipped, together with its kids.
                    if (!visited.ContainsKey(field))
                    {
                        field.IsModified = value;
                        visited[field] = true;

                        PdfCosArray kids = field[PdfNames.Kids] as PdfCosArray;
                        if (kids != null)
                        {
                            this.SetFieldsModified(kids, value, visited);
                        }

                        PdfCosDictionary apForm = field[PdfNames.AP] as PdfCosDictionary;
                        if (apForm != null)
                        {
                            apForm.UpdateModifiedFlag(value);
                            PdfCosDictionary appearanceStream = apForm[PdfNames.N] as PdfCosDictionary;
                            if (appearanceStream != null)
                            {
                                appearanceStream.IsModified = value;
                                appearanceStream.UpdateModifiedFlag(value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each format is tested on its own. A value matching none of the three reads nothing from
        /// the stream.
        /// </summary>
        public void ImportData(Stream stream, PdfFormDataFormat dataFormat)
        {
            if (dataFormat == PdfFormDataFormat.FDF)
            {
                FdfDocument fdf = FdfDocument.Parse(stream);
                this.ImportFields(fdf);
            }

            if (dataFormat == PdfFormDataFormat.XFDF)
            {
                StoreScope xFdf = StoreScope.Parse(stream);
                this.ImportFields(xFdf);
            }

            if (dataFormat == PdfFormDataFormat.XML)
            {
                this.ImportXmlData(stream);
            }
        }

        internal void ImportFields(FdfDocument fdf)
        {
            for (int i = 0; i < fdf.Fields.Count; i++)
            {
                EmulatorSet field = fdf.Fields[i];
                // Fields are matched by full name. A name with no field in this form is ignored.
                PdfField pdfField = this.fields[field.Name];

                if (pdfField != null)
                {
                    try
                    {
                        // An exception from one field is caught and dropped, so the remaining
                        // fields are still imported.
                        pdfField.ImportFdfField(field);
                    }
                    catch
                    {
                    }
                }
            }
        }

        internal void ImportFields(StoreScope xfdf)
        {
            // If the parsed XFDF has no field list, nothing is imported.
            AddinSettings xFdfFields = xfdf.Fields;

            if (xFdfFields != null)
            {
                for (int i = 0; i < xFdfFields.Count; i++)
                {
                    PdfField pdfField = this.fields[xFdfFields[i].Name];

                    if (pdfField != null)
                    {
                        try
                        {
                            pdfField.ImportXfdfField(xFdfFields[i]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        private void ImportXmlData(Stream stream)
        {
            XmlDocument xmlDataDocument = new XmlDocument();
            xmlDataDocument.Load(stream);

            // The root element must be named fields, which is the root that ExportXml writes. Any
            // other root throws ArgumentException.
            if (xmlDataDocument.Root.Name.Value != "fields")
            {
                throw new ArgumentException("The XML form data stream is not valid");
            }

            this.ImportXmlFields(xmlDataDocument.Root.ChildNodes);
        }

        /// <summary>
        /// Rebuilds each field's full name from the element nesting and passes the values to the
        /// matching field. For example, in
        /// &lt;fields&gt;&lt;a&gt;&lt;b&gt;&lt;value&gt;x&lt;/value&gt;&lt;value&gt;y&lt;/value&gt;&lt;/b&gt;&lt;/a&gt;&lt;/fields&gt;,
        /// node b collects [x, y]. Its name starts as b, gets a. added in front by its parent, and
        /// becomes a.b. Then fields["a.b"].ImportXmlValues(["x","y"]) is called.
        /// </summary>
        private void ImportXmlFields(List<XmlNode> nodes)
        {
            XmlName pdfFormat = new XmlName("xfdf:original");

            for (int i = 0; i < nodes.Count; i++)
            {
                bool isValue = false;
                string data = nodes[i].Content;
                string[] fieldData = new string[] { data };

                // Only child elements whose local name is value count as values. If there are
                // none, the node's own content stays the single data item.
                if (nodes[i].ChildNodes.Count > 0)
                {
                    List<string> values = new List<string>();
                    for (int j = 0; j < nodes[i].ChildNodes.Count; j++)
                    {
                        if (nodes[i].ChildNodes[j].Name.LocalName == "value")
                        {
                            values.Add(nodes[i].ChildNodes[j].Content);
                        }
                    }

                    if (values.Count > 0)
                    {
                        fieldData = values.ToArray();
                        isValue = true;
                    }
                }

                XmlNode parent = nodes[i].ParentNode;
                // A node that has value children begins the name with its own local name. Any
                // other node starts with an empty name, so only its ancestors' names are joined.
                string name = isValue ? nodes[i].Name.LocalName : "";

                // The climb stops at the root fields element, which never becomes part of the
                // name.
                while (parent.Name.Value != "fields")
                {
                    if (name.Length > 0)
                    {
                        name = "." + name;
                    }

                    // An ancestor that carries xfdf:original contributes that attribute instead of
                    // its element name. ExportXmlField writes this attribute for names that begin
                    // with a digit.
                    if (parent.Attributes.ContainsKey(pdfFormat))
                    {
                        name = parent.Attributes[pdfFormat] + name;
                    }
                    else
                    {
                        name = parent.Name.Value + name;
                    }

                    parent = parent.ParentNode;
                }

                PdfField pdfField = this.fields[name];

                if (pdfField != null)
                {
                    try
                    {
                        pdfField.ImportXmlValues(fieldData);
                    }
                    catch
                    {
                    }
                }

                // Only nodes without value children are searched further, so value elements are
                // never treated as fields.
                if (nodes[i].ChildNodes != null && !isValue)
                {
                    ImportXmlFields(nodes[i].ChildNodes);
                }
            }
        }

        /// <summary>
        /// pdfFileName becomes /F in FDF and the href of the f element in XFDF. XML export ignores
        /// it. A format matching none of the three writes nothing.
        /// </summary>
        public void ExportData(Stream stream, PdfFormDataFormat format, string pdfFileName)
        {
            if (format == PdfFormDataFormat.FDF)
            {
                this.ExportFdf(stream, pdfFileName);
            }

            if (format == PdfFormDataFormat.XFDF)
            {
                this.ExportXfdf(stream, pdfFileName);
            }

            if (format == PdfFormDataFormat.XML)
            {
                this.ExportXml(stream);
            }
        }

        /// <summary>
        /// Writes an FDF body with a single object: object 1 holds /FDF with /F, /ID and a copy of
        /// the field tree. A trailer pointing at 1 0 R follows. The stream is flushed but left open
        /// for the caller.
        /// </summary>
        private void ExportFdf(Stream stream, string fileName)
        {
            ControlResolver writer = new ControlResolver(1, stream, new WindowSerializer(), false);
            writer.XrefOffsets = new long[2];
            PluginSite.WriteString(stream, "%FDF-1.2\n");

            PdfCosDictionaryContainer root = new PdfCosDictionaryContainer();
            // The root dictionary is registered with the writer as object number 1, the number the
            // trailer line refers to.
            long idGroupRootEnd = root.SetObjectNumber(writer, 1);

            PdfCosDictionary fdfObj = new PdfCosDictionary();
            fdfObj[PdfNames.F] = new PdfCosString(fileName);
            PdfCosArray idsArray = new PdfCosArray();

            // The same ID string is used for both entries of /ID.
            PdfCosRawString id = new PdfCosRawString(ProjectTable.ToHexString(this.document.ID));
            idsArray.Add(id);
            idsArray.Add(id);

            fdfObj[PdfNames.ID] = idsArray;

            PdfCosArray fieldsArray = new PdfCosArray();
            fdfObj[PdfNames.Fields] = fieldsArray;

            // generate fields tree first
            PdfCosArray formFields = this.acroForm[PdfNames.Fields] as PdfCosArray;
            if (formFields != null)
            {
                for (int i = 0; i < formFields.Length; i++)
                {
                    PdfCosDictionary field = formFields[i] as PdfCosDictionary;
                    // Top-level fields are copied in their /Fields order, and each one brings its
                    // named subtree.
                    this.ExportFdfField(fieldsArray, field);
                }
            }

            root[PdfNames.FDF] = fdfObj;
            // The body is saved before the trailer is written, so the trailer comes after object 1
            // in the stream.
            root.Save(writer, 1);
            PluginSite.WriteString(stream, "trailer\n<</Root 1 0 R>>\n");

            stream.Flush();
        }

        /// <summary>
        /// Copies /T, /V and the nested kids of one field into target. A source without /T is
        /// skipped together with its whole subtree, so unnamed widget kids are left out.
        /// </summary>
        private void ExportFdfField(PdfCosArray target, PdfCosDictionary source)
        {
            PdfCosObject fieldName = source[PdfNames.T];

            if (fieldName != null)
            {
                PdfCosDictionary field = new PdfCosDictionary();
                field[PdfNames.T] = fieldName;
                PdfCosArray kids = source[PdfNames.Kids] as PdfCosArray;

                if (kids != null)
                {
                    PdfCosArray childsArray = new PdfCosArray();
                    field[PdfNames.Kids] = childsArray;

                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosDictionary kid = kids[i] as PdfCosDictionary;
                        this.ExportFdfField(childsArray, kid);
                    }
                }

                // /V is taken from the source as is, so the FDF entry holds the same value object
                // as the form.
                if (source[PdfNames.V] != null)
                {
                    field[PdfNames.V] = source[PdfNames.V];
                }

                target.Add(field);
            }
        }

        /// <summary>
        /// Writes an xfdf root that holds the file reference, the document ID as both original and
        /// modified, and a fields element with the exported tree. The writer is flushed but not
        /// disposed.
        /// </summary>
        private void ExportXfdf(Stream stream, string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;

            XmlWriter writer = XmlWriter.Create(stream, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement("", "xfdf", "http://ns.adobe.com/xfdf/");
            writer.WriteAttributeString("xmlns", "http://ns.adobe.com/xfdf/");

            writer.WriteStartElement("f");
            writer.WriteAttributeString("href", fileName);

            writer.WriteEndElement();

            writer.WriteStartElement("ids");
            string id = ProjectTable.ToHexString(this.document.ID);
            // Only the first and last characters of the ToHexString result are dropped, so the
            // attribute holds the characters between them.
            id = id.Substring(1, id.Length - 2);
            writer.WriteAttributeString("original", id);
            writer.WriteAttributeString("modified", id);
            writer.WriteEndElement();

            writer.WriteStartElement("fields");

            PdfCosArray fieldsArray = this.AcroForm[PdfNames.Fields] as PdfCosArray;
            if (fieldsArray != null)
            {
                for (int i = 0; i < fieldsArray.Length; i++)
                {
                    PdfCosDictionary field = fieldsArray[i] as PdfCosDictionary;
                    this.ExportXfdfField(writer, field);
                }
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();
        }

        private void ExportXfdfField(XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string fieldName = fieldDictionary.GetKeyValueAsString("/T", "");
            string fieldValueStr = fieldDictionary.GetKeyValueAsString("/V", "");

            PdfCosArray fieldValue = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray kids = fieldDictionary[PdfNames.Kids] as PdfCosArray;

            // A node is written if it has a name or has kids. An unnamed parent is still written,
            // with an empty name attribute, so its named descendants keep their nesting.
            if (fieldName != "" || kids != null)
            {
                writer.WriteStartElement("field");
                writer.WriteAttributeString("name", fieldName);

                if (kids != null)
                {
                    // Nested fields are written before this node's own value elements.
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosDictionary field = kids[i] as PdfCosDictionary;
                        this.ExportXfdfField(writer, field);
                    }
                }

                if (fieldValue != null)
                {
                    // A /V array produces one value element per item, using each item's ToString.
                    for (int i = 0; i < fieldValue.Length; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(fieldValue[i].ToString());
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    if (fieldValueStr != "")
                    {
                        writer.WriteStartElement("value");

                        // A value that comes back with a leading slash is treated as a name. The
                        // slash is removed and the rest is passed through StubType.UnescapeName.
                        if (fieldValueStr.StartsWith("/"))
                        {
                            fieldValueStr = fieldValueStr.Substring(1);
                            fieldValueStr = StubType.UnescapeName(fieldValueStr);
                        }

                        writer.WriteString(fieldValueStr);
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes a fields root and each top-level field as an element, nested the way
        /// ImportXmlFields reads it. The writer is flushed and left open.
        /// </summary>
        private void ExportXml(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;

            XmlWriter writer = XmlWriter.Create(stream, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement("fields");

            PdfCosArray fieldsArray = this.AcroForm[PdfNames.Fields] as PdfCosArray;
            if (fieldsArray != null)
            {
                for (int i = 0; i < fieldsArray.Length; i++)
                {
                    PdfCosDictionary field = fieldsArray[i] as PdfCosDictionary;
                    this.ExportXmlField(writer, field);
                }
            }

            writer.WriteEndElement();
            writer.Flush();
        }

        private void ExportXmlField(XmlWriter writer, PdfCosDictionary fieldDictionary)
        {
            string fieldName = fieldDictionary.GetKeyValueAsString("/T", "");
            string fieldValueStr = fieldDictionary.GetKeyValueAsString("/V", "");

            PdfCosArray fieldValue = fieldDictionary[PdfNames.V] as PdfCosArray;
            PdfCosArray kids = fieldDictionary[PdfNames.Kids] as PdfCosArray;

            if (fieldName != "") // if no name, skip this field
            {
                if (char.IsDigit(fieldName[0])) // if name starts from digit, use XFDF rules
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("xfdf:original", fieldName);
                }
                else
                {
                    // Any other name is used directly as the element name.
                    writer.WriteStartElement(fieldName);
                }

                if (kids != null)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PdfCosDictionary field = kids[i] as PdfCosDictionary;
                        this.ExportXmlField(writer, field);
                    }
                }

                // Array values become value children. A single value is written below as plain
                // text inside the field element, with no value wrapper.
                if (fieldValue != null)
                {
                    for (int i = 0; i < fieldValue.Length; i++)
                    {
                        writer.WriteStartElement("value");
                        writer.WriteString(fieldValue[i].ToString());
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    if (fieldValueStr != "")
                    {
                        if (fieldValueStr.StartsWith("/"))
                        {
                            fieldValueStr = fieldValueStr.Substring(1);
                            fieldValueStr = StubType.UnescapeName(fieldValueStr);
                        }

                        writer.WriteString(fieldValueStr);
                    }
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Every page flattens its own fields. Then ResetAcroForm leaves the form with an empty
        /// /Fields array and an empty collection.
        /// </summary>
        public void FlattenFields()
        {
            for (int i = 0; i < this.document.Pages.Count; i++)
            {
                this.document.Pages[i].FlattenFields();
            }

            this.ResetAcroForm();
        }

        /// <summary>
        /// Widgets are flattened from last to first, so if Flatten removes a widget from the list,
        /// the indices still to visit stay valid. The field's dictionary is not removed from the
        /// /Fields tree here.
        /// </summary>
        public void FlattenField(PdfField field)
        {
            for (int i = field.Widgets.Count - 1; i >= 0; i--)
            {
                field.Widgets[i].Flatten();
            }
        }
    }
}

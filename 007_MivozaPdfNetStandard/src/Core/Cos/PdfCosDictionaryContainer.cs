using Mivoza.Pdf.NetStandard;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// PdfCosDictionaryContainer object is container object used to represent indirect object.
    /// </summary>
    public class PdfCosDictionaryContainer : PdfCosDictionary, StoreQueue
    {
        /// <summary>
        /// Contains indirect object number.
        /// </summary>
        private long propObjNumber;

        /// <summary>
        /// Contains original object offset.
        /// </summary>
        private long originalObjectOffset;

        /// <summary>
        /// Contains object number of the object in the loaded document.
        /// </summary>
        private long loadedObjectNumber;

        /// <summary>
        /// Contains original object number for original objects. Used for update conflict handling.
        /// </summary>
        private long originalObjectNumber;

        /// <summary>
        /// Set and read only through GenerationNumber; the writers here always emit generation 0.
        /// </summary>
        private long generationNumber;

        /// <summary>
        /// Contains identifier of the save context the object number was last assigned in.
        /// </summary>
        protected int setObjectNumberContextID;

        /// <summary>
        /// Contains identifier of the save context the object was last saved in.
        /// </summary>
        protected int saveContextID;

        /// <summary>
        /// Initializes a new instance of the PdfCosDictionaryContainer class.
        /// </summary>
        public PdfCosDictionaryContainer()
        {
            this.loadedObjectNumber = 0;
            this.versionSet = PdfCosObjectType.Cos;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosDictionaryContainer class.
        /// </summary>
        /// <param name="items">Dictionary.</param>
        internal PdfCosDictionaryContainer(Dictionary<PdfCosName, PdfCosObject> items)
            : base(items)
        {
            this.loadedObjectNumber = 0;
            this.versionSet = PdfCosObjectType.Cos;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosDictionaryContainer class.
        /// </summary>
        /// <param name="dictionary">Dictionary.</param>
        public PdfCosDictionaryContainer(PdfCosDictionary dictionary)
            : this()
        {
            // Values are copied by reference, not cloned, so both dictionaries share the nested
            // objects.
            foreach (string key in dictionary.Keys)
            {
                this[key] = dictionary[key];
            }

            // The indexer above set the flag for every entry; clearing it makes the copy start
            // unmodified, though nested modified items still make IsModified true.
            this.IsModified = false;
        }

        /// <summary>
        /// Gets indirect object number. Setting the value has no effect.
        /// </summary>
        /// <summary>
        /// Gets or sets the generation number the object was loaded with.
        /// </summary>
        internal long GenerationNumber
        {
            get
            {
                return this.generationNumber;
            }

            set
            {
                this.generationNumber = value;
            }
        }

        /// <summary>
        /// The setter does nothing; the number is exposed so WriteItems can write references
        /// through StoreQueue.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            get
            {
                return this.propObjNumber;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets indirect object number.
        /// </summary>
        internal long ObjectNumber
        {
            get
            {
                return this.propObjNumber;
            }

            set
            {
                this.propObjNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets original object offset.
        /// </summary>
        internal long OriginalObjectOffset
        {
            get
            {
                return this.originalObjectOffset;
            }

            set
            {
                this.originalObjectOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets object number of the object in the loaded document.
        /// </summary>
        internal long ViewTextFile
        {
            get
            {
                return this.loadedObjectNumber;
            }

            set
            {
                this.loadedObjectNumber = value;
            }
        }

        /// <summary>
        /// Gets original object number for an original object. Used for update conflict handling.
        /// </summary>
        public long OriginalObjectNumber
        {
            get
            {
                return this.originalObjectNumber;
            }

            internal set
            {
                this.originalObjectNumber = value;
            }
        }

        /// <summary>
        /// Clears the dictionary items.
        /// </summary>
        internal override void Release()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Reindexes the object.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Next free object number.</param>
        /// <returns>Next free object number after the assignment.</returns>
        internal virtual long SetObjectNumber(ControlResolver saveContext, long objectNumber)
        {
            // Numbers are assigned at most once per save context, and a repeated call returns
            // objectNumber unchanged. Both context ID fields start at 0, so a context whose
            // ContextId is 0 counts as already handled.
            if (saveContext.ContextId != this.setObjectNumberContextID)
            {
                this.setObjectNumberContextID = saveContext.ContextId;
                // A full save renumbers every object in order, e.g. passing 5 assigns 5 and
                // returns 6.
                if (!saveContext.IsIncrementalUpdate)
                {
                    this.propObjNumber = objectNumber;
                    objectNumber++;
                }
                else
                {
                    if (this.loadedObjectNumber == 0)
                    {
                        this.propObjNumber = objectNumber;
                        objectNumber++;
                    }
                    else
                    {
                        // An incremental update keeps the loaded number and uses no new one, e.g.
                        // loaded as 12 gives number 12 and returns objectNumber as is. Only
                        // objects with no loaded number take the next free one.
                        this.propObjNumber = this.loadedObjectNumber;
                    }
                }
            }

            return objectNumber;
        }

        /// <summary>
        /// Reindexes the object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            // saveContext must be a ControlResolver; anything else becomes null and fails on its
            // ContextId.
            return this.SetObjectNumber(saveContext as ControlResolver, objectNumber);
        }

        /// <summary>
        /// Writes PDF items to file. Method implementation for PdfCosDictionaryContainer.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            // An incremental update writes only modified objects; a full save writes all of them.
            // Either way an object is written at most once per context.
            if (this.IsModified || !saveContext.IsIncrementalUpdate)
            {
                if (saveContext.ContextId != this.saveContextID)
                {
                    this.saveContextID = saveContext.ContextId;
                    // The offset is recorded before the "N 0 obj" header, so the xref entry points
                    // at the start of the object.
                    saveContext.XrefOffsets[this.propObjNumber] = saveContext.OutputStream.Position;
                    PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { this.propObjNumber });
                    PluginSite.WriteString(saveContext.OutputStream, "0 obj\n");
                    // The object's own number is passed down so nested strings are encrypted with
                    // it.
                    base.Save(saveContext, this.propObjNumber);
                    PluginSite.WriteString(saveContext.OutputStream, "\nendobj\r\n");
                }
            }
        }

        /// <summary>
        /// Writes the instance contents to the save context.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            // saveContext must be a ControlResolver, as in AssignObjectNumber.
            this.Save(saveContext as ControlResolver, objectNumber);
        }
    }
}

/*
 * Reads an FDF stream into a flat list of field records. Parse creates the document and hands the
 * stream to ParseInternal, which drives the reader through its header, cross-reference and trailer
 * steps, then takes the FDF dictionary from the root and its file path. BuildFormFields walks the
 * Fields array recursively, joining nested names with dots, and adds an EmulatorSet for each leaf.
 * Each record holds either a single value or a value array, plus six flag numbers in which
 * Int64.MaxValue means the key was absent.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    #region Classes

    /// <summary>
    /// One leaf field's data. BuildFormFields fills either Value or Values for a given field, never
    /// both.
    /// </summary>
    internal class EmulatorSet
    {
        private string name;
        /// <summary>
        /// Int64.MaxValue marks a flag key that was not present, so a real 0 can be told apart from
        /// a missing entry; the five flag fields below use the same rule.
        /// </summary>
        private long flags = Int64.MaxValue;
        private long setFlags = Int64.MaxValue;
        private long clearFlags = Int64.MaxValue;
        private long uFlags = Int64.MaxValue;
        private long setUFlags = Int64.MaxValue;
        private long clearUFlags = Int64.MaxValue;
        private string value;
        private string[] values;
        private PdfCosArray indices;

        internal EmulatorSet()
        { 
        }

        #region Internal Properties

        internal string Name
        {
			get
			{
				return name;
			}
            set
            {
                name = value;
            }
		}
        
        internal string Value
        {
			get
			{
				return this.value;
			}
            set
            {
                this.value = value;
            }
		}
        
        internal string[] Values
        {
			get
			{
				return values;
			}
            set
            {
                values = value;
            }
		}
        
        internal long FieldFlags
        {
			get
			{
				return flags;
			}
            set
            {
                flags = value;
            }
		}
        
        internal long SetFieldFlags
        {
			get
			{
				return setFlags;
			}
            set
            {
                setFlags = value;
            }
		}
        
        internal long ClearFieldFlags
        {
			get
			{
				return clearFlags;
			}
            set
            {
                clearFlags = value;
            }
		}
        
        internal long AnnotationFlags
        {
			get
			{
				return uFlags;
			}
            set
            {
                uFlags = value;
            }
		}
        
        internal long SetAnnotationFlags
        {
			get
			{
				return setUFlags;
			}
            set
            {
                setUFlags = value;
            }
		}
        
        internal long ClearAnnotationFlags
        {
			get
			{
				return clearUFlags;
			}
            set
            {
                clearUFlags = value;
            }
		}
        
        internal PdfCosArray Indices 
        {
			get
			{
				return indices;
			}
            set
            {
                indices = value;
            }
		}
        #endregion
    }

    internal class FdfFieldDataList : List<EmulatorSet> 
    {
        internal FdfFieldDataList()
        { 
        }

    }

    internal class FdfDocument
    {
        private string fileName;
        private FdfFieldDataList fields;
        private string path;

        /// <summary>
        /// Starts with an empty file name and an empty field list, so Fields is never null even if
        /// parsing finds no fields.
        /// </summary>
        protected FdfDocument()
        {
            this.fileName = "";
            this.fields = new FdfFieldDataList();
        }

        #region Internal Methods

        internal string FileName
        {
			get
			{
				return fileName;
			}
            set
            {
                fileName = value;
            }
		}

        public FdfFieldDataList Fields
        {
			get
			{
				return fields;
			}
		}
        
        /// <summary>
        /// Read-only here; it is assigned only by ParseInternal and is null before parsing.
        /// </summary>
        internal string Path
        {
			get
			{
				return path;
			}
		}

        /// <summary>
        /// Passes an empty file name, which makes ParseInternal leave the stream open so the caller
        /// keeps ownership of it.
        /// </summary>
        internal static FdfDocument Parse(Stream stream)
        {
            return Parse("", stream);
        }

        internal static FdfDocument Parse(string fileName, Stream stream)
        {
            FdfDocument document = new FdfDocument();
            document.FileName = fileName;

            try
            {
                document.ParseInternal(stream);
            }
            catch
            {
                // Rethrows the original exception unchanged; the only effect of this block is that
                // the finally clause still runs.
                throw;
            }
            finally
            {
                // Close runs whether parsing succeeded or failed, but only when fileName is not
                // null.
                if (fileName != null)
                    document.Close();
            }

            return document;
        }
        
        internal void Close()
        {
        }

        private void ParseInternal(Stream stream)
        {
            // The position is captured before the reader is created, so the format check starts
            // where the caller's stream currently stands rather than at byte zero.
            long startPosition = stream.Position;
            FdfReader reader = new FdfReader(stream);

            // The reader steps run in this order, and Root is consulted only after all of them
            // have finished.
            reader.IsFdf(startPosition);
            reader.ReadHeader();
            reader.ParseXref();
            reader.ReadTrailer();

            // The FDF dictionary is optional; when it is missing, both the field list and Path
            // stay empty.
            PdfCosDictionary root = reader.Root[PdfNames.FDF] as PdfCosDictionary;
            if (root != null)
            {
                PdfCosArray fieldsArray = root[PdfNames.Fields] as PdfCosArray;
                if (fieldsArray != null)
                    BuildFormFields(fieldsArray, "", fields);
            }

            // Path falls back to "" both when there is no FDF dictionary and when it has no F
            // entry.
            path = root != null ? root.GetKeyValueAsString(PdfNames.F, "") : "";

            // Any fileName other than the empty string, including null, causes the stream to be
            // disposed here.
            if (this.fileName != "")            
                stream.Dispose();
        }

        /// <summary>
        /// Recurses through Kids and appends only leaves to fields, so the result is flat and in
        /// document order.
        /// </summary>
        internal void BuildFormFields(PdfCosArray fieldList, string pathPrefix, FdfFieldDataList fields)
        {
            for (int i = 0; i < fieldList.Length; i++)
            {
                PdfCosDictionary field = fieldList[i] as PdfCosDictionary;

                string fieldName = field.GetKeyValueAsString(PdfNames.T, "");
                // Builds the full dotted name: a parent with T "address" and a kid with T "city"
                // produce "address.city". A top-level field keeps its bare name.
                if (pathPrefix != "")
                    fieldName = pathPrefix + "." + fieldName;

                PdfCosArray kidsArray = field[PdfNames.Kids] as PdfCosArray;
                // A Kids array that exists but is empty is treated as a leaf, so that field still
                // gets a record.
                if (kidsArray != null && kidsArray.Length > 0)
                {
                    BuildFormFields(kidsArray, fieldName, fields);
                }
                else
                {
                    EmulatorSet formData = new EmulatorSet();
                    formData.Name = fieldName;

                    // An array value, as used by multi-select fields, has each element converted
                    // with ToString. Any other value is read as a string, defaulting to "".
                    PdfCosArray valuesArray = field[PdfNames.V] as PdfCosArray;
                    if (valuesArray != null)
                    {
                        formData.Values = new string[valuesArray.Length];

                        for (int j = 0; j < valuesArray.Length; j++)
                        {
                            formData.Values[j] = valuesArray[j].ToString();
                        }
                    }
                    else
                    {
                        formData.Value = field.GetKeyValueAsString(PdfNames.V, "");
                    }

                    // Each flag key falls back to Int64.MaxValue when absent. The decimal result
                    // is then cast to long to match the EmulatorSet sentinel.
                    formData.FieldFlags = (long)field.ParseDecimal("/Ff", Int64.MaxValue);
                    formData.SetFieldFlags = (long)field.ParseDecimal("/SetFf", Int64.MaxValue);
                    formData.ClearFieldFlags = (long)field.ParseDecimal("/ClrFf", Int64.MaxValue);
                    formData.AnnotationFlags = (long)field.ParseDecimal("/F", Int64.MaxValue);
                    formData.SetAnnotationFlags = (long)field.ParseDecimal("/SetF", Int64.MaxValue);
                    formData.ClearAnnotationFlags = (long)field.ParseDecimal("/ClrF", Int64.MaxValue);

                    fields.Add(formData);
                }
            }
        }
        
        #endregion
    }
    #endregion
}

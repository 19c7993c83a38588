using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// PdfCosDictionary represents COS dictionary object.
    /// </summary>
    public class PdfCosDictionary : PdfCosObject
    {
        /// <summary>
        /// Defines value indicating if content was modified.
        /// </summary>
        private bool isModified;

        /// <summary>
        /// Defines contained objects.
        /// </summary>
        protected Dictionary<PdfCosName, PdfCosObject> items;

        /// <summary>
        /// Initializes a new instance of the PdfCosDictionary class.
        /// </summary>
        public PdfCosDictionary()
        {
            // A newly built dictionary starts modified so it gets written on an incremental save.
            this.items = new Dictionary<PdfCosName, PdfCosObject>();
            this.isModified = true;
            this.versionSet = PdfCosObjectType.Dictionary;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosDictionary class.
        /// </summary>
        /// <param name="items">Dictionary.</param>
        internal PdfCosDictionary(Dictionary<PdfCosName, PdfCosObject> items)
        {
            // Items given here start unmodified and are kept by reference, so
            // ToDictionaryContainer and ToStream produce objects sharing this same map.
            this.items = items == null ? new Dictionary<PdfCosName, PdfCosObject>() : items;
            this.isModified = false;
            this.versionSet = PdfCosObjectType.Dictionary;
        }

        /// <summary>
        /// Gets or sets COS object with a specified key value.
        /// </summary>
        /// <param name="key">Key value.</param>
        /// <returns>COS object.</returns>
        public PdfCosObject this[string key]
        {
            get
            {
                // The string key is mapped to a PdfCosName; a missing key returns null rather than
                // throwing.
                PdfCosName name = PdfNames.GetMatchingName(key);
                return this[name];
            }

            set
            {
                // A key is validated only when it is not already present; assigning null removes
                // the entry.
                if (this[key] == null)
                {
                    this.ValidateKey(key);
                }

                PdfCosName name = PdfNames.GetMatchingName(key);
                this[name] = value;
            }
        }

        /// <summary>
        /// Validates a dictionary key.
        /// </summary>
        /// <param name="key">Key value.</param>
        private void ValidateKey(string key)
        {
            // A key must be "/" followed by at least one character, e.g. "/Type" passes while
            // "Type" and "/" throw.
            if (key == null || key.Length == 0)
            {
                throw new ArgumentNullException("Dictionary key cannot be null or empty.");
            }

            if (!key.StartsWith("/") || key.Length == 1)
            {
                throw new ArgumentException("Dictionary key must start with /.");
            }
        }

        /// <summary>
        /// Gets the element with the specified String key as byte array.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Byte array.</returns>
        internal byte[] GetKeyValueAsByteArray(string key, byte[] defaultValue)
        {
            // Only a PdfCosString value is converted; any other type, or a missing key, gives
            // defaultValue.
            PdfCosString keyStr = this[key] as PdfCosString;
            if (keyStr != null)
            {
                return keyStr.BinaryValue;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as an array.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PdfCosArray.</returns>
        internal PdfCosArray GetKeyValueAsArray(string key, PdfCosArray defaultValue)
        {
            PdfCosArray keyArr = this[key] as PdfCosArray;
            if (keyArr != null)
            {
                return keyArr;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as a dictionary container.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PdfCosDictionaryContainer.</returns>
        internal PdfCosDictionaryContainer GetKeyValueAsDictionaryContainer(string key, PdfCosDictionaryContainer defaultValue)
        {
            PdfCosDictionaryContainer keyDict = this[key] as PdfCosDictionaryContainer;
            if (keyDict != null)
            {
                return keyDict;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as a number.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF number.</returns>
        internal double GetKeyValueAsNumber(string key, double defaultValue)
        {
            PdfCosNumber keyInt = this[key] as PdfCosNumber;
            if (keyInt != null)
            {
                return keyInt.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as a decimal number (FDF flags hold up to Int64.MaxValue).
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF number.</returns>
        internal decimal ParseDecimal(string key, decimal defaultValue)
        {
            PdfCosNumber keyNumber = this[key] as PdfCosNumber;
            if (keyNumber != null)
            {
                // The double to decimal conversion throws OverflowException for NaN, infinity or
                // values beyond the decimal range.
                return (decimal)keyNumber.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as an integer number.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF number.</returns>
        internal int GetKeyValueAsInt(string key, int defaultValue)
        {
            PdfCosNumber keyInt = this[key] as PdfCosNumber;
            if (keyInt != null)
            {
                // The cast truncates toward zero, e.g. 3.7 gives 3.
                return (int)keyInt.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified PdfCosName name value as an integer number.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF number.</returns>
        internal int GetKeyValueAsInt(PdfCosName key, int defaultValue)
        {
            PdfCosNumber keyInt = this[key] as PdfCosNumber;
            if (keyInt != null)
            {
                return (int)keyInt.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as a string.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>string.</returns>
        internal string GetKeyValueAsString(string key, string defaultValue)
        {
            PdfCosObject keyObj = this[key];
            if (keyObj != null)
            {
                // Any value type is accepted and rendered through its own ToString.
                return keyObj.ToString();
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified string key as a boolean value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF boolean.</returns>
        internal bool GetKeyValueAsBool(string key, bool defaultValue)
        {
            PdfCosBoolean keyBool = this[key] as PdfCosBoolean;
            if (keyBool != null)
            {
                return keyBool.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified PdfCosName name value as a number.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF number.</returns>
        public double GetKeyValueAsNumber(PdfCosName key, double defaultValue)
        {
            PdfCosNumber keyInt = this[key] as PdfCosNumber;
            if (keyInt != null)
            {
                return keyInt.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified PdfCosName name value as a string.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>string.</returns>
        public string GetKeyValueAsString(PdfCosName key, string defaultValue)
        {
            PdfCosObject keyObj = this[key];
            if (keyObj != null)
            {
                return keyObj.ToString();
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the element with the specified PdfCosName name value as a boolean value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>PDF boolean.</returns>
        public bool GetKeyValueAsBool(PdfCosName key, bool defaultValue)
        {
            PdfCosBoolean keyBool = this[key] as PdfCosBoolean;
            if (keyBool != null)
            {
                return keyBool.Value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Removes the element with the specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        internal void Remove(string key)
        {
            // Both checks and the removal go through the indexers, so a missing key is silently
            // ignored, yet the flag is still set.
            this.ValidateKey(key);
            PdfCosName name = PdfNames.GetMatchingName(key);
            this[name] = null;
            this.isModified = true;
        }

        /// <summary>
        /// Creates a new instance of PdfCosDictionaryContainer.
        /// </summary>
        /// <returns>PdfCosDictionaryContainer.</returns>
        internal PdfCosDictionaryContainer ToDictionaryContainer()
        {
            // The container shares this dictionary's items map; changes through either object are
            // visible in both.
            return new PdfCosDictionaryContainer(this.items);
        }

        /// <summary>
        /// Creates a new instance of PdfCosStream.
        /// </summary>
        /// <returns>PdfCosStream.</returns>
        internal PdfCosStream ToStream()
        {
            // The stream shares this dictionary's items map as well.
            return new PdfCosStream(this.items);
        }

        /// <summary>
        /// Gets or sets value indicating if Cos object was modified.
        /// </summary>
        internal bool IsModified
        {
            get
            {
                if (this.isModified)
                {
                    // Same rule as PdfCosArray.IsModified: own flag, or any nested dictionary of
                    // Type Dictionary or nested array reporting modified.
                    return this.isModified;
                }

                foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.items)
                {
                    var dict = pair.Value as PdfCosDictionary;
                    if (dict != null)
                    {
                        if (dict.Type == PdfCosObjectType.Dictionary)
                        {
                            if (dict.IsModified)
                            {
                                return dict.IsModified;
                            }
                        }
                    }

                    var arr = pair.Value as PdfCosArray;
                    if (arr != null)
                    {
                        if (arr.IsModified)
                        {
                            return arr.IsModified;
                        }
                    }
                }

                return false;
            }

            set
            {
                // Only the own flag is set; nested modified items can still make the getter return
                // true.
                this.isModified = value;
            }
        }

        /// <summary>
        /// Gets internal items.
        /// </summary>
        internal Dictionary<PdfCosName, PdfCosObject> Items
        {
            get
            {
                // The live map is returned, so edits through it bypass the modified flag.
                return this.items;
            }
        }

        /// <summary>
        /// Gets the number of key/value pairs contained in the PdfCosDictionary.
        /// </summary>
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Gets a collection containing the keys in the PdfCosDictionary.
        /// </summary>
        public string[] Keys
        {
            get
            {
                // A snapshot of key names in the map's enumeration order; later edits do not
                // change the returned array.
                string[] keys = new string[this.Count];
                int i = 0;
                foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.items)
                {
                    keys[i] = pair.Key.Value;
                    i++;
                } 

                return keys;
            }
        }

        /// <summary>
        /// Gets or sets PDF object for dictionary key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>PDF object.</returns>
        public PdfCosObject this[PdfCosName key]
        {
            get
            {
                if (this.items.ContainsKey(key))
                {
                    return this.items[key];
                }

                return null;
            }

            set
            {
                // A null value means remove; removing a missing key leaves the flag unchanged.
                if (value != null)
                {
                    this.items[key] = value;
                    this.isModified = true;
                }
                else if (this.items.ContainsKey(key))
                {
                    this.items.Remove(key);
                    this.isModified = true;
                }
            }
        }

        /// <summary>
        /// Returns string representation of dictionary.
        /// </summary>
        /// <returns>Returns the string that represents a dictionary.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<<\n");
            foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.items)
            {
                var dictContainer = pair.Value as PdfCosDictionaryContainer;
                if (dictContainer != null)
                {
                    // As in PdfCosArray.ToString, a container without an assigned ObjectNumber
                    // prints its loaded number.
                    builder.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "{0} {1} 0 R\n",
                        pair.Key,
                        dictContainer.ObjectNumber == 0 ? dictContainer.ViewTextFile : dictContainer.ObjectNumber);
                }
                else
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}\n", pair.Key, pair.Value.ToString());
                }
            }

            builder.Append(">>");
            return builder.ToString();
        }

        /// <summary>
        /// Used to force dictionary modified flag update.
        /// </summary>
        /// <param name="flag">Value to set.</param>
        internal void UpdateModifiedFlag(bool flag)
        {
            // Recurses into every nested dictionary and array, containers included.
            this.isModified = flag;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.items)
            {
                var dict = pair.Value as PdfCosDictionary;
                if (dict != null)
                {
                    dict.UpdateModifiedFlag(flag);
                }
                else
                {
                    var arr = pair.Value as PdfCosArray;
                    if (arr != null)
                    {
                        arr.UpdateModifiedFlag(flag);
                    }
                }
            }
        }

        /// <summary>
        ///  Writes PDF items to file. Method implementation for PdfCosDictionary.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>       
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            this.WriteDictionary(saveContext, objectNumber);
        }

        /// <summary>
        /// Writes PDF items to file. Method implementation for PdfCosDictionary.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>       
        internal void WriteDictionary(ControlResolver saveContext, long objectNumber)
        {
            PluginSite.WriteString(saveContext.OutputStream, "<<");
            this.WriteItems(saveContext, objectNumber);
            PluginSite.WriteString(saveContext.OutputStream, ">>");
        }

        /// <summary>
        /// Writes dictionary items.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object Number.</param>
        internal void WriteItems(ControlResolver saveContext, long objectNumber)
        {
            foreach (KeyValuePair<PdfCosName, PdfCosObject> pair in this.items)
            { 
                // The key is escaped before writing, and a single space separates it from the
                // value.
                PluginSite.WriteString(saveContext.OutputStream, StubType.EscapeName(pair.Key.Value, true));
                saveContext.OutputStream.WriteByte((byte)' ');

                // Any StoreQueue value, PdfCosDictionaryContainer included, is written as a
                // reference with generation 0, so its Number must already be assigned.
                StoreQueue reference = pair.Value as StoreQueue;
                if (reference != null)
                {
                    PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { reference.Number });
                    PluginSite.WriteString(saveContext.OutputStream, "0 R");
                }
                else
                {
                    // Inline values get the enclosing object's number, which string values use for
                    // encryption.
                    pair.Value.Save(saveContext, objectNumber);
                }
            }
        }
    }
}

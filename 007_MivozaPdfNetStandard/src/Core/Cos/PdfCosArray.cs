using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// PdfCosArray represents PDF COS array object.
    /// </summary>
    public class PdfCosArray : PdfCosObject
    {
        /// <summary>
        /// Defines value indicating if content was modified.
        /// </summary>
        private bool isModified;

        /// <summary>
        /// Contains PDF objects (array).
        /// </summary>
        private List<PdfCosObject> items;

        /// <summary>
        /// Initializes a new instance of the PdfCosArray class.
        /// </summary>
        public PdfCosArray()
            : this(new List<PdfCosObject>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosArray class.
        /// </summary>
        /// <param name="items">List object containing PDF objects.</param>
        internal PdfCosArray(List<PdfCosObject> items)
        {
            // The list is kept by reference, so the caller's later changes to it show up here
            // without setting the modified flag.
            if (items == null)
            {
                throw new ArgumentNullException("Items cannot be null");
            }

            this.items = items;
            // A new array starts modified, so a dictionary or array holding it reports IsModified
            // until UpdateModifiedFlag(false) runs.
            this.isModified = true;
            this.versionSet = PdfCosObjectType.Array;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosArray class.
        /// </summary>
        /// <param name="array">Array of double values to initialize PdfCosArray with.</param>
        internal PdfCosArray(double[] array)
            : this()
        {
            if (array == null)
            {
                throw new ArgumentNullException("Items cannot be null");
            }

            // Each value becomes its own PdfCosNumber; an empty source array gives an empty
            // PdfCosArray.
            for (int i = 0; i < array.Length; i++)
            {
                this.items.Add(new PdfCosNumber(array[i]));
            }
        }

        /// <summary>
        /// Initializes a new instance of the PdfCosArray class.
        /// </summary>
        /// <param name="array">Array of int values to initialize PdfCosArray with.</param>
        internal PdfCosArray(int[] array)
            : this()
        {
            if (array == null)
            {
                throw new ArgumentNullException("Items cannot be null");
            }

            for (int i = 0; i < array.Length; i++)
            {
                // Widening int to double is exact for every int value, so ToIntArray gives back
                // the same numbers.
                this.items.Add(new PdfCosNumber((double)array[i]));
            }
        }

        /// <summary>
        /// Gets or sets value indicating if Cos object was modified.
        /// </summary>
        internal bool IsModified
        {
            get
            {
                // The array counts as modified if its own flag is set or any nested dictionary or
                // array reports modified, searched depth first.
                if (this.isModified)
                {
                    return this.isModified;
                }

                for (int i = 0; i < this.items.Count; i++)
                {
                    var dict = this.items[i] as PdfCosDictionary;
                    if (dict != null)
                    {
                        // Only a nested dictionary whose Type is Dictionary is asked; a
                        // PdfCosDictionary item reporting another Type does not mark this array
                        // modified here.
                        if (dict.Type == PdfCosObjectType.Dictionary)
                        {
                            if (dict.IsModified)
                            {
                                return dict.IsModified;
                            }
                        }
                    }

                    var arr = this.items[i] as PdfCosArray;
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
                // This sets only the array's own flag; the getter can still return true while a
                // nested item is modified. Use UpdateModifiedFlag to reset the whole tree.
                this.isModified = value;
            }
        }

        /// <summary>
        /// Used to force array modified flag update.
        /// </summary>
        /// <param name="flag">Value to set.</param>
        internal void UpdateModifiedFlag(bool flag)
        {
            // Unlike the getter, this recurses into every nested PdfCosDictionary regardless of
            // its Type, containers included.
            this.isModified = flag;
            for (int i = 0; i < this.items.Count; i++)
            {
                var dict = this.items[i] as PdfCosDictionary;
                if (dict != null)
                {
                    dict.UpdateModifiedFlag(flag);
                }
                else
                {
                    var arr = this.items[i] as PdfCosArray;
                    if (arr != null)
                    {
                        arr.UpdateModifiedFlag(flag);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of elements actually contained within PdfCosArray.
        /// </summary>
        public int Length
        {
            get
            {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>PDF object.</returns>
        public PdfCosObject this[int index]
        {
            get
            {
                if (index < 0 || index >= this.items.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return this.items[index];
            }

            set
            {
                // The setter only replaces an existing slot; use Add or Insert to grow the array.
                if (index < 0 || index >= this.items.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                this.items[index] = value;
                this.isModified = true;
            }
        }

        /// <summary>
        /// Adds an element with the provided object to the end of the array.
        /// </summary>
        /// <param name="item">Object to be added to the end of the array.</param>
        public void Add(PdfCosObject item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item", "item cannot be null.");
            }

            this.items.Add(item);
            this.isModified = true;
        }

        /// <summary>
        /// Inserts an element with the provided object into the array at the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="item">Object.</param>
        public void Insert(int index, PdfCosObject item)
        {
            // Null is rejected. The index is checked by List.Insert, which accepts 0 to Length
            // inclusive, so Length appends.
            if (item == null)
            {
                throw new ArgumentNullException("item", "item cannot be null.");
            }

            this.items.Insert(index, item);
            this.isModified = true;
        }

        /// <summary>
        /// Removes all elements from the PdfCosArray.
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
            this.isModified = true;
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.items.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            this.items.RemoveAt(index);
            this.isModified = true;
        }

        /// <summary>
        /// Removes specified PdfCosObject from the array.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void Remove(PdfCosObject obj)
        {
            // The flag is set even when obj is not found; only the first match under the default
            // equality comparer is removed.
            this.items.Remove(obj);
            this.isModified = true;
        }

        /// <summary>
        /// Gets the index of the first occurrence of a value in the array, using the default equality comparer.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <returns>The index of item if found in the array.</returns>
        public int IndexOf(PdfCosObject obj)
        {
            // Returns -1 when obj is not present.
            return this.items.IndexOf(obj);
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>Element at specified index.</returns>
        internal PdfCosObject GetElement(int index)
        {
            if (index < 0 || index >= this.items.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return this.items[index];
        }

        /// <summary>
        /// Gets element as a number at the specified index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>PDF number.</returns>
        public double GetElementAsNumber(int index)
        {
            // An index out of range throws; an element that is not a PdfCosNumber reads as 0.
            var number = this.GetElement(index) as PdfCosNumber;
            if (number == null)
            {
                return 0;
            }

            return number.Value;
        }

        /// <summary>
        /// Gets element as an integer number at the specified index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>PDF number.</returns>
        internal int GetElementAsInt(int index)
        {
            var number = this.GetElement(index) as PdfCosNumber;
            if (number == null)
            {
                return 0;
            }

            // The cast truncates toward zero, e.g. 2.9 gives 2 and -2.9 gives -2.
            return (int)number.Value;
        }

        /// <summary>
        /// Gets element as a string at the specified index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>string.</returns>
        public string GetElementAsString(int index)
        {
            PdfCosObject obj = this.GetElement(index);
            if (obj != null)
            {
                // The element's own ToString is used, so a name, array or dictionary gives its
                // text form rather than a decoded string.
                return obj.ToString();
            }

            return null;
        }

        /// <summary>
        /// Gets element as a boolean at the specified index.
        /// </summary>
        /// <param name="index">Element index.</param>
        /// <returns>PDF boolean.</returns>
        public bool GetElementAsBool(int index)
        {
            // An element that is not a PdfCosBoolean reads as false.
            var boolean = this.GetElement(index) as PdfCosBoolean;
            if (boolean == null)
            {
                return false;
            }

            return boolean.Value;
        }

        /// <summary>
        /// Used to get this instance as array of int values.
        /// </summary>
        /// <returns>Array of int values.</returns>
        internal int[] ToIntArray()
        {
            int[] arr = new int[this.items.Count];
            for (int i = 0; i < arr.Length; i++)
            {
                // Precondition: every item is a PdfCosNumber; values are truncated toward zero as
                // in GetElementAsInt.
                var num = this.items[i] as PdfCosNumber;
                arr[i] = (int)num.Value;
            }

            return arr;
        }

        /// <summary>
        /// Used to get this instance as array of double values.
        /// </summary>
        /// <returns>Array of double values.</returns>
        internal double[] ToDoubleArray()
        {
            double[] arr = new double[this.items.Count];
            for (int i = 0; i < arr.Length; i++)
            {
                var num = this.items[i] as PdfCosNumber;
                // Items that are not numbers are left as 0 in the result.
                if (num != null)
                {
                    arr[i] = num.Value;
                }
            }

            return arr;
        }

        /// <summary>
        /// Writes PDF items to file. Method implementation for PdfCosArray.
        /// </summary>
        /// <param name="saveContext">Save context.</param>
        /// <param name="objectNumber">Object number of Cos object.</param>
        internal override void Save(ControlResolver saveContext, long objectNumber)
        {
            // Indirect objects are written as references, not inline; the referenced container
            // must be saved on its own and needs its object number assigned first.
            PluginSite.WriteString(saveContext.OutputStream, "[");
            for (int i = 0; i < this.items.Count; i++)
            {
                var dictContainer = this.items[i] as PdfCosDictionaryContainer;
                if (dictContainer != null)
                {
                    PluginSite.WriteIntegers(saveContext.OutputStream, new long[] { dictContainer.ObjectNumber });
                    PluginSite.WriteString(saveContext.OutputStream, "0 R ");
                }
                else
                {
                    // objectNumber is the enclosing indirect object's number; PdfCosBinaryString
                    // passes it to EncryptObjectData, so it must not be replaced with a per-item
                    // number.
                    this.items[i].Save(saveContext, objectNumber);
                    // Every inline item is followed by a space so adjacent tokens stay separated.
                    PluginSite.WriteString(saveContext.OutputStream, " ");
                }
            }

            PluginSite.WriteString(saveContext.OutputStream, "]");
        }

        /// <summary>
        /// Recursively releases the contained objects and clears the array.
        /// </summary>
        internal override void Release()
        {
            // Releasing also releases referenced containers held in the array, which clears their
            // items for every other holder as well.
            for (int i = 0; i < this.items.Count; i++)
            {
                this.items[i].Release();
            }

            this.items.Clear();
        }

        /// <summary>
        /// Recursively traverses the cos object tree and converts raw cos object instances to editable ones.
        /// </summary>
        internal override PdfCosObject Clone()
        {
            // The copy starts modified because the default constructor sets the flag, so it is
            // written on an incremental save.
            PdfCosArray arr = new PdfCosArray();
            for (int i = 0; i < this.items.Count; i++)
            {
                arr.Add(this.items[i].Clone());
            }

            return arr;
        }

        /// <summary>
        /// Compares this PdfCosObject with the specified PdfCosObject for logical equality.
        /// </summary>
        /// <param name="objectToMatch">The PdfCosObject to match against this instance for logical equality.</param>
        /// <returns>True if both objects are logically equal.</returns>
        protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
        {
            var obj = objectToMatch as PdfCosArray;
            if (obj == null)
            {
                return false;
            }

            // Arrays match only with the same length and pairwise matching items in the same
            // order. Any binary string item never matches, so such arrays never match.
            if (obj.Length != this.Length)
            {
                return false;
            }

            for (int i = 0; i < this.Length; i++)
            {
                PdfCosObject obj1 = obj.GetElement(i);
                if (!this.GetElement(i).IsLogicalMatch(obj1))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns string representation of an array.
        /// </summary>
        /// <returns>Returns the string that represents an array.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            for (int i = 0; i < this.items.Count; i++)
            {
                var dictContainer = this.items[i] as PdfCosDictionaryContainer;
                if (dictContainer != null)
                {
                    // A container with no assigned ObjectNumber yet prints its loaded number, e.g.
                    // an object loaded as 7 prints "7 0 R" before renumbering.
                    builder.AppendFormat(
                        CultureInfo.InvariantCulture, "{0} 0 R ", dictContainer.ObjectNumber == 0 ? dictContainer.ViewTextFile : dictContainer.ObjectNumber);
                }
                else
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, "{0} ", this.items[i].ToString());
                }
            }

            builder.Append("]");
            return builder.ToString();
        }
    }
}

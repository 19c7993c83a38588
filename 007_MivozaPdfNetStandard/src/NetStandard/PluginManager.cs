/*
 * Collects the objects reachable from a dictionary by an iterative depth-first walk over an
 * explicit stack. Nested dictionaries and arrays are walked each time they are met. Indirect
 * containers of type Cos are recorded in the result and walked only once, which stops cycles
 * between them from looping. Objects of type CosContainer are recorded but not walked, and other
 * types are ignored. The result dictionary serves as a set: every value stored is true.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class PluginManager : PdfCosDictionaryContainer
    {
        internal PluginManager() { }

        internal PluginManager(PdfCosDictionary dict) : base(dict) { }

        /// <summary>
        /// Starts from this container itself, so it appears in the result. Example: this holds /A
        /// pointing to container X, and X holds /Back pointing to this. X is pushed and recorded,
        /// and this is not pushed again because it is already in objectsDone.
        /// </summary>
        internal Dictionary<StoreQueue, bool> GetReferencedObjects()
        {
            Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
            stack.Push(this);

            Dictionary<StoreQueue, bool> objectsDone = new Dictionary<StoreQueue, bool>();

            while (stack.Count > 0)
            {
                PdfCosObject currentObject = stack.Pop();

                switch (currentObject.Type)
                {
                    case PdfCosObjectType.CosContainer:

                        DockingPaneSerializer cosContainer = currentObject as DockingPaneSerializer;

                        // Recorded once; its content is not walked.
                        if (!objectsDone.ContainsKey(cosContainer))
                        {
                            objectsDone[cosContainer] = true;
                        }

                        break;

                    case PdfCosObjectType.Cos:

                        PdfCosDictionaryContainer cosObject = currentObject as PdfCosDictionaryContainer;

                        // Checked again at pop time because the same container can be pushed twice
                        // before its first pop. This check makes the second pop do nothing.
                        if (!objectsDone.ContainsKey(cosObject))
                        {
                            objectsDone[cosObject] = true;

                            string[] keys = cosObject.Keys;
                            for (int i = 0; i < keys.Length; i++)
                            {
                                currentObject = cosObject[keys[i]];

                                switch (currentObject.Type)
                                {
                                    // Direct dictionaries and arrays are not tracked in
                                    // objectsDone, so they are pushed every time they are found.
                                    case PdfCosObjectType.Array:
                                    case PdfCosObjectType.CosContainer:
                                    case PdfCosObjectType.Dictionary:

                                        stack.Push(currentObject);
                                        break;

                                    case PdfCosObjectType.Cos:

                                        // Containers already recorded are not pushed again.
                                        if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                        {
                                            stack.Push(currentObject);
                                        }
                                        break;

                                }
                            }
                        }
                        break;

                    case PdfCosObjectType.Dictionary:

                        // A direct dictionary is walked, but it is not added to the result itself.
                        PdfCosDictionary dictionary = currentObject as PdfCosDictionary;

                        string[] keys1 = dictionary.Keys;
                        for (int i = 0; i < keys1.Length; i++)
                        {
                            currentObject = dictionary[keys1[i]];

                            switch (currentObject.Type)
                            {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Dictionary:

                                    stack.Push(currentObject);
                                    break;

                                case PdfCosObjectType.Cos:

                                    if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                    {
                                        stack.Push(currentObject);
                                    }
                                    break;

                            }
                        }
                        break;

                    case PdfCosObjectType.Array:

                        // Arrays are treated like direct dictionaries: their elements are walked,
                        // but the array itself is not recorded.
                        PdfCosArray array = currentObject as PdfCosArray;

                        for (int i = 0; i < array.Length; i++)
                        {
                            currentObject = array[i];

                            switch (currentObject.Type)
                            {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Dictionary:

                                    stack.Push(currentObject);
                                    break;

                                case PdfCosObjectType.Cos:

                                    if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                    {
                                        stack.Push(currentObject);
                                    }
                                    break;

                            }
                        }
                        break;

                    // Types not listed have nothing to follow and are dropped.
                    default:

                        break;
                }
            }

            return objectsDone;
        }

        /// <summary>
        /// Does the same walk starting from a page dictionary, with one difference. Any container
        /// whose /Type is /Page or /Pages is neither recorded nor walked, so links into the page
        /// tree do not pull in other pages. The starting dictionary's /Type is cleared during the
        /// walk so the start page itself passes that test. It is set to /Page at the end, whatever
        /// it held before.
        /// </summary>
        internal Dictionary<StoreQueue, bool> GetPageReferencedObjects(PdfCosDictionary dict)
        {
            Stack<PdfCosObject> stack = new Stack<PdfCosObject>();
            stack.Push(dict);

            // This must happen before the first pop. Otherwise a starting container typed /Page
            // would be dropped at once and nothing would be collected.
            dict[PdfNames.Type] = null;

            System.Collections.Generic.Dictionary<StoreQueue, bool> objectsDone = new System.Collections.Generic.Dictionary<StoreQueue, bool>();

            while (stack.Count > 0)
            {
                PdfCosObject currentObject = stack.Pop();

                switch (currentObject.Type)
                {
                    case PdfCosObjectType.CosContainer:

                        DockingPaneSerializer cosContainer = currentObject as DockingPaneSerializer;

                        if (!objectsDone.ContainsKey(cosContainer))
                        {
                            objectsDone[cosContainer] = true;
                        }

                        break;

                    case PdfCosObjectType.Cos:

                        PdfCosDictionaryContainer cosObject = currentObject as PdfCosDictionaryContainer;

                        // A missing /Type reads as the empty string and falls to the default
                        // branch, so untyped containers are walked.
                        switch (cosObject.GetKeyValueAsString("/Type", ""))
                        {
                            // Page and page-tree containers are dropped before the visited check.
                            // They never enter objectsDone, so they are pushed whenever met and
                            // dropped on each pop.
                            case "/Page":
                                break;

                            case "/Pages":
                                break;

                            default:
                                if (!objectsDone.ContainsKey(cosObject))
                                {
                                    objectsDone[cosObject] = true;

                                    string[] keys = cosObject.Keys;

                                    for (int i = 0; i < keys.Length; i++)
                                    {
                                        currentObject = cosObject[keys[i]];

                                        switch (currentObject.Type)
                                        {
                                            case PdfCosObjectType.Array:
                                            case PdfCosObjectType.CosContainer:
                                            case PdfCosObjectType.Dictionary:

                                                stack.Push(currentObject);
                                                break;

                                            case PdfCosObjectType.Cos:

                                                if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                                {
                                                    stack.Push(currentObject);
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                        break;

                    case PdfCosObjectType.Dictionary:

                        PdfCosDictionary dictionary = currentObject as PdfCosDictionary;

                        string[] keys1 = dictionary.Keys;

                        for (int i = 0; i < keys1.Length; i++)
                        {
                            currentObject = dictionary[keys1[i]];

                            switch (currentObject.Type)
                            {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Dictionary:

                                    stack.Push(currentObject);
                                    break;

                                case PdfCosObjectType.Cos:

                                    if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                    {
                                        stack.Push(currentObject);
                                    }
                                    break;
                            }
                        }
                        break;

                    case PdfCosObjectType.Array:

                        PdfCosArray array = currentObject as PdfCosArray;

                        // This is the same element walk as the for loops above, written with an
                        // explicit counter.
                        int j = 0;
                        while (j < array.Length)
                        {
                            currentObject = array[j];

                            switch (currentObject.Type)
                            {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Dictionary:

                                    stack.Push(currentObject);
                                    break;

                                case PdfCosObjectType.Cos:

                                    if (!objectsDone.ContainsKey(currentObject as PdfCosDictionaryContainer))
                                    {
                                        stack.Push(currentObject);
                                    }
                                    break;
                            }

                            j++;
                        }

                        break;

                    default:

                        break;
                }
            }

            // Restores /Type to /Page, not to whatever value the dictionary held before the call.
            dict[PdfNames.Type] = PdfNames.Page;

            return objectsDone;
        }
    }
}

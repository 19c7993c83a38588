/*
 * Builds and inspects the AcroForm field dictionaries of a PDF: it splits a widget out of a field,
 * resolves values inherited through /Parent chains, walks the /Kids tree into a
 * PdfFieldCollection, turns dotted names into nested parents, and picks a font for a piece of
 * text. The parent walks in GetDefaultAppearance, FindFontDictionary and MergeInheritedEntries
 * each keep a visited list, so a /Parent cycle ends the walk instead of looping. LoadFields uses
 * CreateField for each terminal node, and CreateField uses GetFieldType. GetFontForText shares its
 * loaded fonts through a dictionary that the caller owns and passes in on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Stateless helper class whose static methods work on the dictionaries passed in, often
    /// changing them in place.
    /// </summary>
    internal class MethodAttribute
    {
        public MethodAttribute() { }
        /// <summary>
        /// Gives back a widget annotation for the field dictionary. A dictionary with no /Kids,
        /// /Subtype /Widget and no /FT is already a bare widget and is returned as is. In every
        /// other case a new widget is created, appended to /Kids (an empty /Kids array is created
        /// first if there is none), and the widget-level entries are moved from the field into it.
        /// </summary>
        internal static PdfCosDictionary SeparateWidget(PdfCosDictionary propStoreID)
        {
           string subtype = propStoreID.GetKeyValueAsString("/Subtype", "");

            string field_type = propStoreID.GetKeyValueAsString("/FT", "");

            PdfCosDictionaryContainer result = null;

            PdfCosArray kids = propStoreID[PdfNames.Kids] as PdfCosArray;

            // Only the bare-widget case returns early; a widget that also carries /FT still gets
            // split.
            if (kids == null)
            {
                if (subtype == "/Widget")
                {
                    if (field_type == "")
                    {
                        return propStoreID as PdfCosDictionaryContainer;
                    }
                }
            }

            if (kids == null)
            {
                kids = new PdfCosArray();
                propStoreID[PdfNames.Kids] = kids;
            }

            result = new PdfCosDictionaryContainer();

            // /Type and /Subtype are preset here, but MoveEntry below overwrites them with the
            // field's own values when the field has them.
            result[PdfNames.Type] = PdfNames.Annot;
            result[PdfNames.Subtype] = PdfNames.Widget;
            result[PdfNames.Parent] = propStoreID;

            // The widget is linked both ways: its /Parent points at the field and the field's
            // /Kids holds the widget.
            kids.Add(result);

            // Each listed key moves only if present, so after this the field keeps just its
            // field-level entries, such as /FT, /T and /V.
            MoveEntry("/Type", propStoreID, result);
            MoveEntry("/Subtype", propStoreID, result);
            MoveEntry("/Rect", propStoreID, result);
            MoveEntry("/AP", propStoreID, result);
            MoveEntry("/AA", propStoreID, result);
            MoveEntry("/AS", propStoreID, result);
            MoveEntry("/F", propStoreID, result);
            MoveEntry("/MK", propStoreID, result);
            MoveEntry("/BS", propStoreID, result);
            MoveEntry("/P", propStoreID, result);

            return result;
        }

        /// <summary>
        /// Moves one entry from the first dictionary to the second. The entry is cleared in the
        /// source by assigning null, and a key that is absent leaves both dictionaries untouched.
        /// </summary>
        private static void MoveEntry(string propStoreID, PdfCosDictionary keywordsList, PdfCosDictionary colorLength)
        {
            PdfCosObject value = keywordsList[propStoreID];
            if (value != null)
            {
                keywordsList[propStoreID] = null;
                colorLength[propStoreID] = value;
            }
        }

        /// <summary>
        /// Returns the first non-empty /DA found on the dictionary or up its /Parent chain, or ""
        /// if there is none. The visited list, seeded with the start node, stops the loop when a
        /// parent is met a second time.
        /// </summary>
        internal static string GetDefaultAppearance(PdfCosDictionary propStoreID)
        {
            PdfCosDictionary parentDictionary = propStoreID[PdfNames.Parent] as PdfCosDictionary;

            string default_appearance = propStoreID.GetKeyValueAsString("/DA", "");

            List<PdfCosDictionary> visited = new List<PdfCosDictionary> { propStoreID };

            // The loop ends on the first non-empty /DA, at the root, or when a parent repeats.
            while (default_appearance == "" && parentDictionary != null && !visited.Exists(d => ReferenceEquals(d, parentDictionary)))
            {
                visited.Add(parentDictionary);

                default_appearance = parentDictionary.GetKeyValueAsString("/DA", "");

                parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            return default_appearance;
        }

        /// <summary>
        /// Finds the font resource for a font name, such as "/Helv", taken from a default
        /// appearance string. The appearance stream /AP /N /Resources /Font is tried first. After
        /// that, each candidate name is looked up in /DR /Font on the dictionary and each of its
        /// ancestors. If nothing is found, a standard Type1 font dictionary is made for
        /// Helvetica-like or Courier names. Any other name returns null.
        /// </summary>
        internal static PdfCosDictionary FindFontDictionary(PdfCosDictionary propStoreID, string keywordsList)
        {
            PdfCosDictionary font_dictionary = null;

            PdfCosDictionary ap_dictionary = propStoreID[PdfNames.AP] as PdfCosDictionary;
            if (ap_dictionary != null)
            {
                PdfCosDictionary nDictionary = ap_dictionary[PdfNames.N] as PdfCosDictionary;
                if (nDictionary != null)
                {
                    PdfCosDictionary resourcesDictionary = nDictionary[PdfNames.Resources] as PdfCosDictionary;
                    if (resourcesDictionary != null)
                    {
                        PdfCosDictionary resource_font_dictionary = resourcesDictionary[PdfNames.Font] as PdfCosDictionary;
                        if (resource_font_dictionary != null)
                        {
                            font_dictionary = resource_font_dictionary[keywordsList] as PdfCosDictionary;
                        }
                    }
                }
            }

            // Candidate order matters: the requested name is searched through the whole parent
            // chain before /Helv and then /Helvetica are tried. For example, "/Arial" with a /DR
            // that holds only /Helv gives back that /Helv dictionary instead of a made-up
            // Helvetica.
            string[] font_keys = new string[] { keywordsList, "/Helv", "/Helvetica" };

            for (int i = 0; i != font_keys.Length; i++)
            {
                PdfCosDictionary parentDictionary = propStoreID;

                if (font_dictionary == null)
                {
                    // A new visited list is made for each candidate name, because each name
                    // restarts the walk at the original dictionary.
                    List<PdfCosDictionary> visited = new List<PdfCosDictionary>();

                    while (parentDictionary != null && !visited.Exists(d => ReferenceEquals(d, parentDictionary)))
                    {
                        visited.Add(parentDictionary);

                        PdfCosDictionary resourcesDictionary = parentDictionary[PdfNames.DR] as PdfCosDictionary;
                        if (resourcesDictionary != null)
                        {
                            PdfCosDictionary resource_font_dictionary = resourcesDictionary[PdfNames.Font] as PdfCosDictionary;
                            if (resource_font_dictionary != null)
                            {
                                font_dictionary = resource_font_dictionary.GetKeyValueAsDictionaryContainer(font_keys[i], null);
                            }
                        }

                        if (font_dictionary != null)
                        {
                            break;
                        }

                        parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (font_dictionary != null)
                {
                    break;
                }
            }

            // The synthesized dictionaries are new objects and are not added to any resource
            // dictionary, so repeated calls build fresh copies.
            if (font_dictionary == null)
            {
                if (keywordsList == "/Arial" ||
                    keywordsList == "/ArialMT" ||
                    keywordsList == "/Helv" ||
                    keywordsList == "/Helvetica")
                {
                    // need to add Arial or Helvetica emulator.
                    font_dictionary = new PdfCosDictionaryContainer();
                    font_dictionary[PdfNames.Type] = PdfNames.Font;
                    font_dictionary[PdfNames.Subtype] = PdfNames.Type1;
                    font_dictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    font_dictionary[PdfNames.BaseFont] = PdfNames.Helvetica;
                }
                else if (keywordsList == "/Cour" || keywordsList == "/Courier")
                {
                    // need to add Courier or Courier New emulator.
                    font_dictionary = new PdfCosDictionaryContainer();
                    font_dictionary[PdfNames.Type] = PdfNames.Font;
                    font_dictionary[PdfNames.Subtype] = PdfNames.Type1;
                    font_dictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                    font_dictionary[PdfNames.BaseFont] = PdfNames.Courier;
                }
            }

            return font_dictionary;
        }

        /// <summary>
        /// Returns a flattened copy of a field that includes the entries it inherits, or null when
        /// no /FT is found on it or on the ancestors walked. The copy has /Parent cleared and its
        /// /T replaced by the full dotted name; the input dictionary is not changed.
        /// </summary>
        internal static PdfCosDictionary MergeInheritedEntries(PdfCosDictionary propStoreID)
        {
            if (propStoreID == null)
            {
                return null;
            }

            PdfCosDictionaryContainer dictionary_builder = new PdfCosDictionaryContainer(propStoreID);

            dictionary_builder[PdfNames.Parent] = null;

            // For example, a field with /T "c" under parents "b" and then "a" ends up with /T
            // "a.b.c".
            string field_name = propStoreID.GetKeyValueAsString("/T", "");

            string field_type = propStoreID.GetKeyValueAsString("/FT", "");

            PdfCosDictionary parentDictionary = propStoreID[PdfNames.Parent] as PdfCosDictionary;

            List<PdfCosDictionary> visited = new List<PdfCosDictionary> { propStoreID };

            while (parentDictionary != null && !visited.Exists(d => ReferenceEquals(d, parentDictionary)))
            {
                visited.Add(parentDictionary);

                // /FT is read before the /T test, so it can still come from an ancestor that has
                // no /T and therefore ends the walk.
                if (field_type == "")
                {
                    field_type = parentDictionary.GetKeyValueAsString("/FT", "");
                }

                string parent_field_name = parentDictionary.GetKeyValueAsString("/T", "");

                // The walk stops at the first ancestor without /T; nothing above it adds to the
                // name or to the inherited entries.
                if (parent_field_name == "")
                {
                    break;
                }

                if (field_type == "")
                {
                    field_type = parentDictionary.GetKeyValueAsString("/FT", "");
                }

                if (field_name != "")
                {
                    field_name = parent_field_name + "." + field_name;
                }
                else
                {
                    field_name = parent_field_name;
                }

                // An entry is inherited only where the copy does not have it yet. The child's
                // value and values from nearer ancestors win over values from further up.
                // Inherited values are cloned, so changing the copy does not touch the ancestors.
                foreach (string key in parentDictionary.Keys)
                {
                    if (key != "/Kids" && key != "/Parent")
                    {
                        if (dictionary_builder[key] == null)
                        {
                            dictionary_builder[key] = parentDictionary[key].Clone();
                        }
                        else if (key == "/AA" || parentDictionary[PdfNames.AA] != null)
                        {
                            PdfCosDictionary builders_AA = dictionary_builder[PdfNames.AA] as PdfCosDictionary;
                            if (builders_AA == null)
                            {
                                builders_AA = new PdfCosDictionary();
                            }

                            PdfCosDictionary parents_AA_dictionary = parentDictionary[PdfNames.AA] as PdfCosDictionary;

                            foreach (string aa_key in parents_AA_dictionary.Keys)
                            {
                                builders_AA[aa_key] = parents_AA_dictionary[aa_key].Clone();
                            }

                            if (builders_AA.Count > 0)
                            {
                                dictionary_builder[PdfNames.AA] = builders_AA;
                            }
                        }
                    }
                }

                parentDictionary = parentDictionary[PdfNames.Parent] as PdfCosDictionary;
            }

            // A typeless result is thrown away, so the caller gets null rather than a partial
            // dictionary.
            if (field_type != "")
            {
                dictionary_builder[PdfNames.T] = new PdfCosString(field_name);
            }
            else
            {
                dictionary_builder = null;
            }

            return dictionary_builder;
        }

        /// <summary>
        /// Public entry point that starts the recursive load with an empty ancestor path.
        /// </summary>
        internal static void LoadFields(PdfCosArray propStoreID, PdfFieldCollection keywordsList)
        {
            LoadFields(propStoreID, keywordsList, new List<PdfCosDictionary>());
        }

        /// <summary>
        /// Walks one /Kids level. A node whose kids are only widgets counts as a terminal field.
        /// Intermediate nodes are recursed into, and each terminal node becomes a field added to
        /// the collection. Array items that are not dictionaries are skipped.
        /// </summary>
        private static void LoadFields(PdfCosArray propStoreID, PdfFieldCollection keywordsList, List<PdfCosDictionary> ancestors)
        {
            for (int i = 0; i != propStoreID.Length; i++)
            {
                PdfCosDictionary propertiesDictionary = propStoreID[i] as PdfCosDictionary;
                if (propertiesDictionary != null)
                {
                    PdfCosArray kids = propertiesDictionary[PdfNames.Kids] as PdfCosArray;

                    bool has_kids = kids != null && kids.Length != 0;

                    if (has_kids)
                    {
                        // Only the first kid is checked: a widget with no /T means the kids are
                        // this field's widget annotations rather than child fields.
                        PdfCosDictionary first_kid = kids[0] as PdfCosDictionary;
                        string subtype = first_kid.GetKeyValueAsString("/Subtype", "");
                        string field_name = first_kid.GetKeyValueAsString("/T", "");

                        if (subtype == "/Widget" && field_name.Length == 0)
                        {
                            has_kids = false;
                        }
                    }

                    if (has_kids)
                    {
                        // The ancestor list holds the current path only, so a node that is already
                        // on that path is skipped, which breaks /Kids cycles. The same node
                        // reached through two separate branches is still visited twice.
                        if (!ancestors.Exists(d => ReferenceEquals(d, propertiesDictionary)))
                        {
                            ancestors.Add(propertiesDictionary);
                            LoadFields(kids, keywordsList, ancestors);
                            // The node is popped after the recursion so that sibling branches do
                            // not see it as an ancestor.
                            ancestors.RemoveAt(ancestors.Count - 1);
                        }
                    }
                    else
                    {
                        // The raw node is passed straight in, so inherited /FT or /Ff values are
                        // not merged here. A node without its own /FT becomes an Unknown field.
                        PdfField field = CreateField(propertiesDictionary , false);
                        keywordsList.AddItemOnly(field);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a dotted /T into a chain of new parent dictionaries and returns the top one. For
        /// "a.b.c" the dictionary keeps /T "c", then gets a new parent "b", which gets a new parent
        /// "a". Each parent has a one-element /Kids holding the child below it. A name without dots
        /// leaves the dictionary as its own root.
        /// </summary>
        internal static PdfCosDictionary BuildFieldHierarchy(PdfCosDictionary propStoreID)
        {
            string[] arrNames = propStoreID.GetKeyValueAsString("/T", "").Split(new char[] { '.' });

            PdfCosDictionary parentDictionary = propStoreID; 

            // Split always yields at least one element: an empty /T gives [""], so the loop below
            // does not run.
            propStoreID[PdfNames.T] = new PdfCosString(arrNames[arrNames.Length - 1]);
            
            for (int i = arrNames.Length - 2; i >= 0; i--)
            {
                PdfCosDictionaryContainer dictionary_builder = new PdfCosDictionaryContainer();

                dictionary_builder[PdfNames.T] = new PdfCosString(arrNames[i]);

                // Setting /Parent on the previous node each time means every level except the
                // returned root has its /Parent set.
                parentDictionary[PdfNames.Parent] = dictionary_builder; 

                PdfCosArray kids = new PdfCosArray();

                kids.Add(parentDictionary);

                dictionary_builder[PdfNames.Kids] = kids;

                parentDictionary = dictionary_builder; 
            }

            return parentDictionary; 
        }

        /// <summary>
        /// Builds the PdfField subclass that matches the dictionary's /FT and /Ff, passing the
        /// dictionary and the flag argument through to its constructor. An Unknown type gets a
        /// plain PdfField that carries only the name.
        /// </summary>
        internal static PdfField CreateField(PdfCosDictionary propStoreID, bool keywordsList)
        {
            string field_type = propStoreID.GetKeyValueAsString("/FT", "");

            int field_flags = propStoreID.GetKeyValueAsInt("/Ff", 0);

            PdfFieldType type = GetFieldType(field_type, field_flags);

            string field_name = propStoreID.GetKeyValueAsString("/T", "");

            PdfField field = null;

            switch (type)
            {
                case PdfFieldType.TextBox: field = new PdfTextBoxField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.PushButton: field = new PdfPushButtonField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.CheckBox: field = new PdfCheckBoxField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.RadioButton: field = new PdfRadioButtonField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.ComboBox: field = new PdfComboBoxField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.ListBox: field = new PdfListBoxField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.Signature: field = new PdfSignatureField(field_name, propStoreID, keywordsList); break;
                case PdfFieldType.Unknown: field = new PdfField(field_name); break;
            }
            
            return field; 
        }

        /// <summary>
        /// Maps a field type name and flag bits to a PdfFieldType; an unlisted type name gives
        /// Unknown. The /Btn and /Ch tests exclude one another, so at most one of them matches.
        /// </summary>
        private static PdfFieldType GetFieldType(string propStoreID, int keywordsList)
        {
            PdfFieldType result = PdfFieldType.Unknown;

            if (propStoreID == "/Tx")
            {
                result = PdfFieldType.TextBox;
            }

            // The 65536 bit takes priority for /Btn: Ff 98304 (65536 + 32768) is a push button,
            // because the checkbox and radio tests both need that bit clear.
            if (propStoreID == "/Btn" && (keywordsList & 65536) == 65536)
            {
                result = PdfFieldType.PushButton; 
            }

            if (propStoreID == "/Btn" && (keywordsList & 65536) != 65536 && (keywordsList & 32768) != 32768)
            {
                result = PdfFieldType.CheckBox;
            }

            // For example, Ff 49152 (32768 + 16384) has bit 65536 clear and bit 32768 set, so it
            // gives RadioButton.
            if (propStoreID == "/Btn" && (keywordsList & 65536) != 65536 && (keywordsList & 32768) == 32768)
            {
                result = PdfFieldType.RadioButton;
            }

            // For /Ch, the 131072 bit alone decides between combo box and list box.
            if (propStoreID == "/Ch" && (keywordsList & 131072) == 131072)
            {
                result = PdfFieldType.ComboBox;
            }

            if (propStoreID == "/Ch" && (keywordsList & 131072) != 131072)
            {
                result = PdfFieldType.ListBox;
            }

            if (propStoreID == "/Sig")
            {
                result = PdfFieldType.Signature;
            }

            return result;
        }

        /// <summary>
        /// Returns a font able to show the text, chosen by the script code that
        /// PackageSite.DetectScript gives for it. Replacement fonts are stored in the caller's
        /// dictionary under "Font:" keys, so later calls reuse one instance. Null or empty text,
        /// code 0 or any unlisted code leave the given font in place.
        /// </summary>
        internal static PdfFont GetFontForText(PdfFont propStoreID, string keywordsList, Dictionary<string, object> colorLength)
        {
            PdfFont result = propStoreID;

            if (!string.IsNullOrEmpty(keywordsList))
            {
                int font_type = PackageSite.DetectScript(keywordsList);
                switch (font_type)
                {
                    case 0: // no emulation
                        {
                            break;
                        }

                    case 1: // arial or similar - true type emulation
                        {
                            PdfStandardFont stdFont = propStoreID as PdfStandardFont;

                            if (stdFont != null)
                            {
                                // Standard faces are mapped to system font names, and any face not
                                // listed falls back to "Arial".
                                string font_name = "Arial";

                                var font_face = stdFont.FontFace;
                                switch (font_face)
                                {
                                    case PdfStandardFontFace.Helvetica: font_name = "Arial"; break;
                                    case PdfStandardFontFace.Courier: font_name = "Courier New"; break;
                                    case PdfStandardFontFace.TimesRoman: font_name = "Times New Roman"; break;
                                }

                                if (colorLength.ContainsKey("Font:" + font_name))
                                {
                                    result = colorLength["Font:" + font_name] as PdfTrueTypeFont;
                                }
                                else
                                {
                                    // On a cache miss the system font is opened and loaded at size
                                    // 10. The size is then set to the source font's size and the
                                    // font is cached. If no stream comes back, result stays the
                                    // original standard font and nothing is cached.
                                    Stream font_stream = DiskService.OpenSystemFont(font_name, 0);

                                    if (font_stream != null)
                                    {
                                        result = new PdfTrueTypeFont(font_stream, 10d, true, true);
                                        result.Size = propStoreID.Size;
                                        font_stream = null;
                                        colorLength["Font:" + font_name] = result;
                                    }
                                }
                            }
                            else
                            {
                                PdfTrueTypeFont true_type_font = propStoreID as PdfTrueTypeFont;

                                // A simple TrueType font is replaced by the output of
                                // CreateEmbeddedFont, cached under its FontName. TrueType fonts
                                // that are not simple keep the original.
                                if (true_type_font != null && true_type_font.IsSimpleFont)
                                {
                                    if (colorLength.ContainsKey("Font:" + true_type_font.FontName))
                                    {
                                        result = colorLength["Font:" + true_type_font.FontName] as PdfTrueTypeFont;
                                    }
                                    else
                                    {
                                        result = true_type_font.CreateEmbeddedFont();

                                        colorLength["Font:" + true_type_font.FontName] = result;
                                    }
                                }
                            }

                            break;
                        }

                    case 3: // SinoTypeSongLight - Chinese
                        {
                            // A font whose Encoding is already an EmulatorDesigner is kept as it
                            // is. Otherwise one shared BookmarkToken, built from the StubScope
                            // value for this case, is created once and cached under its key.
                            if (propStoreID.Encoding != null && propStoreID.Encoding is EmulatorDesigner)
                                result = propStoreID;
                            else if (colorLength.ContainsKey("Font:SinoTypeSongLight"))
                            {
                                result = colorLength["Font:SinoTypeSongLight"] as BookmarkToken;
                            }
                            else
                            {
                                result = new BookmarkToken(StubScope.uriHandle, propStoreID.Size);
                                colorLength["Font:SinoTypeSongLight"] = result;
                            }

                            break;
                        }

                    case 4: // KozMinProVIRegular - Japanese
                        {
                            // Same rule as the case above, with a separate cache key and StubScope
                            // value.
                            if (propStoreID.Encoding != null && propStoreID.Encoding is EmulatorDesigner)
                                result = propStoreID;
                            else if (colorLength.ContainsKey("Font:KozMinProVIRegular"))
                            {
                                result = colorLength["Font:KozMinProVIRegular"] as BookmarkToken;
                            }
                            else
                            {
                                result = new BookmarkToken(StubScope.childAddress, propStoreID.Size); colorLength["Font:KozMinProVIRegular"] = result;
                            }

                            break;
                        }

                    case 2: // Korean - HYGoThic-Medium - named as HanyangSystemsGothicMedium in pdf file
                        {
                            // Same rule again, with its own cache key and StubScope value.
                            if (propStoreID.Encoding != null && propStoreID.Encoding is EmulatorDesigner)
                                result = propStoreID;
                            else if (colorLength.ContainsKey("Font:HanyangSystemsGothicMedium"))
                            {
                                result = colorLength["Font:HanyangSystemsGothicMedium"] as BookmarkToken;
                            }
                            else
                            {
                                result = new BookmarkToken(StubScope.containerCollection, propStoreID.Size);
                                colorLength["Font:HanyangSystemsGothicMedium"] = result;
                            }

                            break;
                        }
                }

                // a cached font is shared by texts of other sizes
                result.Size = propStoreID.Size;
            }

            // When the text is empty, the input font comes back unchanged, and its Size is not
            // reset.
            return result; 
        }
    }
}

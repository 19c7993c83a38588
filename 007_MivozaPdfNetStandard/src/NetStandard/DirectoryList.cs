using System;
using System.Text;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Internal implementation of the SASLprep string preparation used for passwords.
    /// </summary>
    internal class DirectoryList
    {
        /// <summary>
        /// Performs string normalization according to the SASLprep (RFC 4013)
        /// See also: RFC 3454, http://en.wikipedia.org/wiki/Stringprep
        /// 
        /// Stringprep steps:
        ///   SASLprep 1.  Mapping: Non-ASCII space characters (RFC 3454, C.1.2) mapped to SPACE (U+0020);
        ///                        the "commonly mapped to nothing" characters (RFC 3454, B.1) mapped to nothing.
        ///                        Unassigned codepoints are rejected.
        ///   SASLprep 2.  Normalization: Applied unicode normalization form KC (RFC 3454, section 4; UAX#15)
        ///   SASLprep 3.  Prohibited output : Errors on any prohibited characters
        /// (RFC 3454, section 5; RFC 4013, section 2.4: C.1) if any are found
        ///   SASLprep 4a.  Bidirectional check 1: if a RandALCat character occurs, RandALCat characters must
        ///                                         be at the start and at the end of the string
        ///   SASLprep 4b.  Bidirectional check 2: the string cannot have any RTL characters if it is also LTR   
        /// </summary>
        /// <returns> normalized s (altered or as-is) if successful</returns>
        /// <exception cref="NullReferenceException">If s is null</exception>
        /// <exception cref="ArgumentException">If normalized s has some unsafe characters</exception>
        internal static string SaslPrep(string propStoreID)
        {
            if (propStoreID == null)
            {
                throw new NullReferenceException();
            }

            // SASLprep 1 Mapping
            StringBuilder mappedSrc = new StringBuilder(propStoreID);
            // reject unassigned code points
            if (Contains(mappedSrc, NetworkOptions.propStoreID))
            {
                throw new ArgumentException("Password contains unassigned codepoints.");
            }
            // remove the characters commonly mapped to nothing
            RemoveAll(mappedSrc, NetworkOptions.keywordsList);

            // map non-ASCII space characters to SPACE
            int i = 0;
            while (i < mappedSrc.Length)
            {
                if (Array.IndexOf(NetworkOptions.dataAvailable, mappedSrc[i]) != -1)
                {
                    mappedSrc[i] = ' ';
                }
                i++;
            }

            // SASLprep 2 Normalization (unicode normalization form KC)
            StringBuilder normalizedSrc = new StringBuilder(TextFileSerializer.NormalizeKC(mappedSrc.ToString()));

            // SASLprep 3 Prohibit
            if (Contains(normalizedSrc, NetworkOptions.dataAvailable)
                || Contains(normalizedSrc, NetworkOptions.childAddress)
                || Contains(normalizedSrc, NetworkOptions.managerLength)
                || Contains(normalizedSrc, NetworkOptions.nextValues)
                || Contains(normalizedSrc, NetworkOptions.nextVersion)
                || Contains(normalizedSrc, NetworkOptions.containerCollection)
                || Contains(normalizedSrc, NetworkOptions.currentReason)
                || Contains(normalizedSrc, NetworkOptions.keywords)
                || Contains(normalizedSrc, NetworkOptions.urlHandle))
            {
                throw new ArgumentException("Password contains prohibited characters.");
            }

            // SASLprep 4 Bidirectional 
            bool a = Contains(normalizedSrc, NetworkOptions.captionPosition);
            bool b = Contains(normalizedSrc, NetworkOptions.sessionSet);

            // 2.  If a string contains any RandALCat character, the string
            //     MUST NOT contain any LCat character.
            if (a && b)
            {
                throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
            }

            // 3.  If a string contains any RandALCat character, a
            //     RandALCat character MUST be the first character of the
            //     string, and a RandALCat character MUST be the last
            //     character of the string.
            if (a)
            {
                if (!(Contains(normalizedSrc[0], NetworkOptions.captionPosition)
                    && Contains(normalizedSrc[normalizedSrc.Length - 1], NetworkOptions.captionPosition)))
                {
                    throw new ArgumentException("Password contains an invalid combination or LTR and RTL characters.");
                }
            }
            return normalizedSrc.ToString();
        }

        private static bool Contains(StringBuilder propStoreID, char[] keywordsList)
        {
            for (int a = 0; a < keywordsList.Length; a++)
            {
                char b = keywordsList[a];

                for (int c = 0; c < propStoreID.Length; c++)
                {
                    if (b == propStoreID[c])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool Contains(StringBuilder propStoreID, char[][] keywordsList)
        {
            for (int a = 0; a < keywordsList.Length; a++)
            {
                char[] linkedLanguage = keywordsList[a];
                if (1 == linkedLanguage.Length)
                {
                    char b = linkedLanguage[0];
                    for (int c = 0; c < propStoreID.Length; c++)
                    {
                        if (b == propStoreID[c])
                        {
                            return true;
                        }
                    }
                }
                else if (2 == linkedLanguage.Length)
                {
                    char b = linkedLanguage[0];
                    char c = linkedLanguage[1];
                    int d = 0;

                    while (d < propStoreID.Length)
                    {
                        if (b <= propStoreID[d])
                        {
                            if (c >= propStoreID[d])
                            {
                                return true;
                            }
                        }
                        d++;
                    }
                }
            }
            return false;
        }

        private static bool Contains(char propStoreID, char[][] keywordsList)
        {
            for (int a = 0; a < keywordsList.Length; a++)
            {
                char[] b = keywordsList[a];

                if (1 == b.Length)
                {
                    if (propStoreID == b[0])
                    {
                        return true;
                    }
                }
                else if (2 == b.Length)
                {

                    char c = b[0];
                    char d = b[1];
                    if (c <= propStoreID && d >= propStoreID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void RemoveAll(StringBuilder propStoreID, char[] keywordsList)
        {
            for (int i = 0; i < keywordsList.Length; i++)
            {
                char chi = keywordsList[i];
                int c = 0;
                while (c < propStoreID.Length)
                {
                    if (chi == propStoreID[c])
                    {
                        propStoreID.Remove(c, 1);
                    }
                    else
                    {
                        c++;
                    }
                }
            }
        }

        private static void RemoveAll(StringBuilder propStoreID, char[][] keywordsList)
        {
            for (int a = 0; a < keywordsList.Length; a++)
            {
                char[] linkedLanguage = keywordsList[a];
                if (1 == linkedLanguage.Length)
                {
                    char b = linkedLanguage[0];
                    int c = 0;
                    while (c < propStoreID.Length)
                    {
                        if (b == propStoreID[c])
                        {
                            propStoreID.Remove(c, 1);
                        }
                        else
                        {
                            c++;
                        }
                    }
                }
                else if (2 == linkedLanguage.Length)
                {
                    char b = linkedLanguage[0];
                    char c = linkedLanguage[1];
                    int d = 0;
                    while (d < propStoreID.Length)
                    {
                        if (b <= propStoreID[d] && c >= propStoreID[d])
                        {
                            StringBuilder f = propStoreID.Remove(d, 1);
                        }
                        else
                        {
                            d++;
                        }
                    }
                }
            }
        }

        private static void ReplaceAll(StringBuilder propStoreID, char[] keywordsList, string[] colorLength)
        {
            for (int a = 0; a < keywordsList.Length; a++)
            {
                char b = keywordsList[a]; // char to remove

                // RFC3454: When a character is mapped to another string, 
                // the index in the converted string may not be the same as the index in the source string.
                int c = 0;
                while (c < propStoreID.Length)
                {
                    if (b == propStoreID[c])
                    {
                        // remove
                        propStoreID.Remove(c, 1);

                        // replace
                        if (colorLength[a] != null)
                        {
                            StringBuilder e = propStoreID.Insert(c, colorLength[a]);
                            c += colorLength[a].Length - 1;
                        }
                    }
                    else
                    {
                        c++;
                    }
                }
            }
        }
    }
}

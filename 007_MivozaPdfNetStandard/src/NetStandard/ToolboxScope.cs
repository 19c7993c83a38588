/*
 * Holds the font metrics that DeploymentStack parses from AFM text, seeded with defaults for any
 * key the text lacks. It also holds a code-to-width dictionary filled during parsing and derives
 * the PDF font-descriptor Flags value. PdfType1Font reads it once to build its width table and
 * font descriptor.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class ToolboxScope
    {
        #region Internal Fields

        /// <summary>
        /// Each property below reads and writes exactly one of these fields. The constructor gives
        /// the values used when the metrics text has no matching key.
        /// </summary>
        string messageDescriptor;

        string colorWidget;

        string loggerContext;

        string filterDeployment;

        double sessionValue;

        bool windowEnabled;

        string propStoreInitialized;

        double[] dataAvailable;

        double cellCondition;
        double managerLength;

        /// <summary>
        /// The default scheme is not one of the two standard names Flags looks for, so a font whose
        /// AFM lacks EncodingScheme gets the symbolic bit (4).
        /// </summary>
        string nextValues = "FontSpecific";

        double nextVersion;

        double containerCollection;

        double currentReason;

        double keywords;
        double urlHandle;
        double captionPosition;
        Dictionary<int, double> sessionSet;

        double addressCache;
        double childVersion;
        int messageHandle;
        int windowCount;

        #endregion

        #region Constructors

        internal ToolboxScope()
        {
            messageDescriptor = "";
            colorWidget = "";
            loggerContext = "";
            filterDeployment = "";
            sessionValue = 0.0;
            windowEnabled = false;
            propStoreInitialized = "";
            // Default bounding box and the values that follow stand in for metrics the parser did
            // not find; for example, CapHeight stays 700 without a CapHeight line.
            dataAvailable = new double[] { -50.0, -200.0, 1000.0, 900.0 };
            cellCondition = -100.0;
            managerLength = 50.0;
            nextValues = "FontSpecific";
            nextVersion = 700.0;
            containerCollection = 480.0;
            currentReason = 800.0;
            keywords = -200.0;
            urlHandle = 0.0;
            captionPosition = 80.0;
            sessionSet = new Dictionary<int, double>();
        }

        #endregion

        #region Internal Properties

        internal string FontName
        {
            get
            {
                return messageDescriptor;
            }
            set
            {
                messageDescriptor = value;
            }
        }

        internal string FullName
        {
            get
            {
                return colorWidget;
            }
            set
            {
                colorWidget = value;
            }
        }

        internal string FamilyName
        {
            get
            {
                return loggerContext;
            }
            set
            {
                loggerContext = value;
            }
        }

        internal string Weight
        {
            get
            {
                return filterDeployment;
            }
            set
            {
                filterDeployment = value;
            }
        }

        internal double ItalicAngle
        {
            get
            {
                return sessionValue;
            }
            set
            {
                sessionValue = value;
            }
        }

        internal bool IsFixedPitch
        {
            get
            {
                return windowEnabled;
            }
            set
            {
                windowEnabled = value;
            }
        }

        internal string CharacterSet
        {
            get
            {
                return propStoreInitialized;
            }
            set
            {
                propStoreInitialized = value;
            }
        }

        internal double[] FontBBox
        {
            get
            {
                return dataAvailable;
            }
            set
            {
                dataAvailable = value;
            }
        }

        internal double UnderlinePosition
        {
            get
            {
                return cellCondition;
            }
            set
            {
                cellCondition = value;
            }
        }

        internal double UnderlineThickness
        {
            get
            {
                return managerLength;
            }
            set
            {
                managerLength = value;
            }
        }

        internal string EncodingScheme
        {
            get
            {
                return nextValues;
            }
            set
            {
                nextValues = value;
            }
        }

        internal double CapHeight
        {
            get
            {
                return nextVersion;
            }
            set
            {
                nextVersion = value;
            }
        }

        internal double XHeight
        {
            get
            {
                return containerCollection;
            }
            set
            {
                containerCollection = value;
            }
        }

        internal double Ascender
        {
            get
            {
                return currentReason;
            }
            set
            {
                currentReason = value;
            }
        }

        internal double Descender
        {
            get
            {
                return keywords;
            }
            set
            {
                keywords = value;
            }
        }

        internal double StdHW
        {
            get
            {
                return urlHandle;
            }
            set
            {
                urlHandle = value;
            }
        }

        internal double StdVW
        {
            get
            {
                return captionPosition;
            }
            set
            {
                captionPosition = value;
            }
        }

        /// <summary>
        /// There is no setter, so the dictionary itself is never replaced. The parser adds entries
        /// through the indexer, and a key of -1 can appear for unencoded glyphs.
        /// </summary>
        internal Dictionary<int, double> CharWidths
        {
            get
            {
                return sessionSet;
            }
        }

        /// <summary>
        /// Bits follow the PDF font-descriptor flags: 1 fixed pitch, 4 symbolic, 32 nonsymbolic, 64
        /// italic, 131072 small caps, 262144 force bold. Example: fixed pitch,
        /// AdobeStandardEncoding, ItalicAngle -12 and Weight "Bold" give 1 + 32 + 64 + 262144 =
        /// 262241.
        /// </summary>
        internal int Flags
        {
            get
            {
                int flags = 0;
                if (IsFixedPitch)
                {
                    flags |= 1;
                }
                // Exactly one of symbolic (4) or nonsymbolic (32) is always set, depending only on
                // the scheme name.
                if (EncodingScheme == "AdobeStandardEncoding" || EncodingScheme == "StandardEncoding")
                {
                    flags |= 32;
                }
                else
                {
                    flags |= 4;
                }
                // Only a negative angle sets the italic bit; a positive slant does not.
                if (ItalicAngle < 0.0)
                {
                    flags |= 64;
                }
                // Small caps is guessed from the name alone: any "Caps" substring or a trailing
                // "SC". FontName defaults to an empty string, so neither test sets the bit for it.
                if (FontName.IndexOf("Caps") >= 0 || FontName.EndsWith("SC"))
                {
                    flags |= 131072;
                }
                // An exact, case-sensitive match; weights such as "Semibold" or "bold" do not set
                // the force-bold bit.
                if (Weight == "Bold")
                {
                    flags |= 262144;
                }
                return flags;
            }
        }

        /// <summary>
        /// Set by the parser to the width of code 32 (0 if absent). PdfType1Font uses it as the
        /// width for every code the AFM did not list.
        /// </summary>
        internal double SpaceWidth
        {
            get
            {
                return addressCache;
            }
            set
            {
                addressCache = value;
            }
        }

        internal double MaxWidth
        {
            get
            {
                return childVersion;
            }
            set
            {
                childVersion = value;
            }
        }

        /// <summary>
        /// Smallest and largest non-negative codes seen in the character metrics; 999 and 0 when
        /// none were found.
        /// </summary>
        internal int FirstChar
        {
            get
            {
                return messageHandle;
            }
            set
            {
                messageHandle = value;
            }
        }

        internal int LastChar
        {
            get
            {
                return windowCount;
            }
            set
            {
                windowCount = value;
            }
        }

        #endregion
    }
}

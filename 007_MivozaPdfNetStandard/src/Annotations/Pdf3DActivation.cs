/*
 * Wraps a 3D activation dictionary and turns its PDF name entries /A, /AIS, /D and /DIS into enum
 * values, and its /TB and /NP entries into booleans. All state lives in the dictionary inherited
 * from Pdf3DEntity, and every getter reads it again on each call, so nothing is cached. The public
 * constructor writes its defaults through the setters, which depends on the base constructor
 * having already created an empty dictionary. Getters fall back to a fixed value when a key is
 * missing or holds a name they do not recognise.
 */
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    public class Pdf3DActivation : Pdf3DEntity
    {
        /// <summary>
        /// Writes all six entries explicitly, so a new dictionary is complete. The base
        /// parameterless constructor has already created the dictionary before this body runs.
        /// </summary>
        public Pdf3DActivation()
        {
            ActivationMode = Pdf3DActivationMode.ExplicitActivation;
            ActivationState = Pdf3DActivationState.Live;
            DeactivationMode = Pdf3DDeactivationMode.PageInvisible;
            DeactivationState = Pdf3DDeactivationState.Uninstantiated;
            ShowToolbar = true;
            ShowUserInterface = false;
        }

        /// <summary>
        /// Adopts an existing dictionary without writing defaults. Missing entries are handled by
        /// each getter's fallback.
        /// </summary>
        internal Pdf3DActivation(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        public Pdf3DActivationMode ActivationMode
        {
            get
            {
                // A missing /A gives "", which matches no case, so the result stays
                // ExplicitActivation. An unrecognised name does the same.
                Pdf3DActivationMode mode = Pdf3DActivationMode.ExplicitActivation;
                string modeName = CosDictionary.GetKeyValueAsString("/A", "");
                switch (modeName)
                {
                    case "/PO":
                        mode = Pdf3DActivationMode.PageOpen;
                        break;
                    case "/PV":
                        mode = Pdf3DActivationMode.PageVisible;
                        break;
                    case "/XA":
                        mode = Pdf3DActivationMode.ExplicitActivation;
                        break;
                }
                return mode;
            }
            set
            {
                // Any value other than PageOpen or PageVisible, including ExplicitActivation and
                // undefined enum values, is written as /XA.
                string name = "/XA";
                switch (value)
                {
                    case Pdf3DActivationMode.PageOpen:
                        name = "/PO";
                        break;
                    case Pdf3DActivationMode.PageVisible:
                        name = "/PV";
                        break;
                }
                // Stores a name object that GetMatchingName selects from the string, not the raw
                // string.
                CosDictionary[PdfNames.A] = PdfNames.GetMatchingName(name);
            }
        }

        public Pdf3DActivationState ActivationState
        {
            get
            {
                string stateName = CosDictionary.GetKeyValueAsString("/AIS", "/L");
                // Only an exact "/L" reads as Live. A missing key defaults to "/L" and so is also
                // Live. Any other name, such as "/I" or an unknown one, reads as Instantiated.
                return (stateName == "/L") ? Pdf3DActivationState.Live : Pdf3DActivationState.Instantiated;
            }
            set
            {
                // Every value except Live is written as /I.
                string name = (value == Pdf3DActivationState.Live) ? "/L" : "/I";
                CosDictionary[PdfNames.AIS] = PdfNames.GetMatchingName(name);
            }
        }

        public Pdf3DDeactivationMode DeactivationMode
        {
            get
            {
                // A missing /D, an explicit /XD or any unknown name reads as ExplicitDeactivation.
                // This is not the PageInvisible value the public constructor writes, so an adopted
                // dictionary without /D reads differently from a new one.
                Pdf3DDeactivationMode mode = Pdf3DDeactivationMode.ExplicitDeactivation;
                string modeName = CosDictionary.GetKeyValueAsString("/D", "");
                switch (modeName)
                {
                    case "/PC":
                        mode = Pdf3DDeactivationMode.PageClose;
                        break;
                    case "/PI":
                        mode = Pdf3DDeactivationMode.PageInvisible;
                        break;
                }
                return mode;
            }
            set
            {
                // ExplicitDeactivation and any unmatched value are written as /XD.
                string name = "/XD";
                switch (value)
                {
                    case Pdf3DDeactivationMode.PageClose:
                        name = "/PC";
                        break;

                    case Pdf3DDeactivationMode.PageInvisible:
                        name = "/PI";
                        break;
                }
                CosDictionary[PdfNames.D] = PdfNames.GetMatchingName(name);
            }
        }

        public Pdf3DDeactivationState DeactivationState
        {
            get
            {
                // A missing /DIS, an explicit /U or an unknown name all read as Uninstantiated.
                Pdf3DDeactivationState state = Pdf3DDeactivationState.Uninstantiated;
                string stateName = CosDictionary.GetKeyValueAsString("/DIS", "");
                switch (stateName)
                {
                    case "/L":
                        state = Pdf3DDeactivationState.Live;
                        break;
                    case "/I":
                        state = Pdf3DDeactivationState.Instantiated;
                        break;
                }
                return state;
            }
            set
            {
                // Every value except Instantiated and Live is written as /U.
                string name = "/U";
                switch (value)
                {
                    case Pdf3DDeactivationState.Instantiated:
                        name = "/I";
                        break;
                    case Pdf3DDeactivationState.Live:
                        name = "/L";
                        break;
                }
                CosDictionary[PdfNames.DIS] = PdfNames.GetMatchingName(name);
            }
        }

        public bool ShowToolbar
        {
            get
            {
                // When /TB is absent this reads true, the same value the public constructor
                // writes.
                return CosDictionary.GetKeyValueAsBool("/TB", true);
            }
            set
            {
                CosDictionary[PdfNames.TB] = new PdfCosBoolean(value);
            }
        }

        public bool ShowUserInterface
        {
            get
            {
                // When /NP is absent this reads false.
                return CosDictionary.GetKeyValueAsBool("/NP", false);
            }
            set
            {
                CosDictionary[PdfNames.NP] = new PdfCosBoolean(value);
            }
        }
    }
}

/*
 * Reads localized strings from an embedded resource set, using the culture name reported by the
 * platform ILocalize service.
 */
using System.Resources;
using System.Reflection;
using System.Globalization;
using Xamarin.Forms;
using System.Text;

namespace com.alvitra.SmartADMS
{
    public class L10n
    {
        const string ResourceId = "com.alvitra.SmartADMS.LocalizeResources";

        public static void SetLocale()
        {
            DependencyService.Get<ILocalize>().SetLocale();
        }

        public static string Locale()
        {
            return DependencyService.Get<ILocalize>().GetCurrent();
        }

        public static string Localize(string key, string comment)
        {
            // A culture name that CultureInfo does not recognize makes the constructor below throw
            // CultureNotFoundException.
            string ci = Locale();

            var resourceManager = new ResourceManager(ResourceId, typeof(L10n).GetTypeInfo().Assembly);

            // A new ResourceManager is built on every call. A missing entry returns the key
            // itself, so Localize("Save", ...) with no entry yields "Save".
            string result = resourceManager.GetString(key, new CultureInfo(ci));
            if (result == null)
            {
                result = key;
            }
            return result;
        }
    }
}

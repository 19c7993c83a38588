using System.Globalization;
using System.Threading;
using com.alvitra.SmartADMS.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>The phone's language (here the machine's, as the program found it at start) for the app's strings and formats.</summary>
    public class Localize : ILocalize
    {
        static readonly CultureInfo phone = CultureInfo.CurrentUICulture;

        public void SetLocale()
        {
            CultureInfo culture = PhoneCulture();
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        /// <summary>The .NET name of the phone's language, e.g. "en-US".</summary>
        public string GetCurrent() => PhoneCulture().Name;

        /// <summary>An unset language (the invariant culture, e.g. LANG=C) counts as English, Android's default.</summary>
        static CultureInfo PhoneCulture() => string.IsNullOrEmpty(phone.Name) ? new CultureInfo("en-US") : phone;
    }
}

/*
 * Contract for setting the locale and reading the current one as a string.
 */
namespace com.alvitra.SmartADMS
{
    public interface ILocalize
    {
        void SetLocale();

        string GetCurrent();
    }
}

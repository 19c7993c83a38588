/*
 * Exposes one compile-time string constant through a static class.
 */
namespace com.alvitra.SmartADMS
{
    public static class License
    {
        /// <summary>
        /// Const values are inlined into callers when they compile.
        /// </summary>
        public const string Key = "YOUR_COMPONENTONE_LICENSE_KEY";
    }
}

// Stands in for Android.App (Application, Activity): the running application is one Application context.
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        static readonly Application current = new Application();

        /// <summary>The application's global context.</summary>
        public static Context Context => current;

        public override Context ApplicationContext => current;
    }

    public class Activity : Context
    {
        public override Context ApplicationContext => Application.Context;
    }
}

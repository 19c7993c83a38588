// Stands in for Xamarin.Forms.Internals.Registrar: what Forms.Init calls to make [assembly: Dependency] types known.
using System;
using System.Reflection;

namespace Xamarin.Forms.Internals
{
    public static class Registrar
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Registers the [assembly: Dependency] implementors of the given assemblies.</summary>
        public static void RegisterAll(Assembly[] assemblies)
        {
            DependencyService.Scan(assemblies);
            IsInitialized = true;
        }
    }
}

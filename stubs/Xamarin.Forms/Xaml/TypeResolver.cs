// Stands in for Xamarin.Forms.Xaml's type resolution: XAML element names in the Xamarin.Forms namespace, in
// clr-namespace:NS;assembly=A namespaces, and "x:Type"-style names; markup extensions with or without "Extension".
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    public static class XamlTypeResolver
    {
        public const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        public const string XNamespace2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        public const string XNamespace2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly ConcurrentDictionary<string, Type> cache = new ConcurrentDictionary<string, Type>();

        /// <summary>Resolves an element name given its XML namespace URI; null when unknown.</summary>
        public static Type Resolve(string xmlns, string name)
        {
            string key = xmlns + "|" + name;
            if (cache.TryGetValue(key, out var known)) return known;
            var t = ResolveCore(xmlns, name);
            if (t != null) cache[key] = t;      // not found may mean "not loaded yet": look again next time
            return t;
        }

        static Type ResolveCore(string xmlns, string name)
        {
            if (string.IsNullOrEmpty(xmlns) || xmlns == FormsNamespace)
                return FindIn(typeof(View).Assembly, "Xamarin.Forms", name);
            if (xmlns == XNamespace2009 || xmlns == XNamespace2006)
            {
                switch (name)
                {
                    case "String": return typeof(string);
                    case "Double": return typeof(double);
                    case "Single": return typeof(float);
                    case "Int32": return typeof(int);
                    case "Int64": return typeof(long);
                    case "Boolean": return typeof(bool);
                    case "Decimal": return typeof(decimal);
                    case "Char": return typeof(char);
                    case "TimeSpan": return typeof(TimeSpan);
                    case "DateTime": return typeof(DateTime);
                    case "Object": return typeof(object);
                    default: return null;
                }
            }
            if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) || xmlns.StartsWith("using:", StringComparison.Ordinal))
            {
                string rest = xmlns.Substring(xmlns.IndexOf(':') + 1);
                string ns = rest, asm = null;
                int semi = rest.IndexOf(';');
                if (semi >= 0)
                {
                    ns = rest.Substring(0, semi);
                    foreach (var part in rest.Substring(semi + 1).Split(';'))
                        if (part.StartsWith("assembly=", StringComparison.Ordinal)) asm = part.Substring(9);
                }
                foreach (var a in Candidates(asm))
                {
                    var t = FindIn(a, ns, name);
                    if (t != null) return t;
                }
            }
            return null;
        }

        static System.Collections.Generic.IEnumerable<Assembly> Candidates(string assemblyName)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblyName != null)
            {
                var match = loaded.Where(a => a.GetName().Name == assemblyName).ToList();
                if (match.Count == 0)
                {
                    try { match.Add(Assembly.Load(new AssemblyName(assemblyName))); } catch (Exception) { }
                }
                foreach (var a in match) yield return a;
                yield break;
            }
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) yield return entry;
            foreach (var a in loaded) if (a != entry) yield return a;
        }

        static Type FindIn(Assembly a, string ns, string name)
        {
            Type t = null;
            try { t = a.GetType(ns + "." + name) ?? a.GetType(ns + "." + name + "Extension"); }
            catch (Exception) { }
            if (t == null && a == typeof(View).Assembly)
            {
                // Xamarin.Forms.Maps and the platform types live in sub-namespaces of this assembly
                try { t = a.GetType("Xamarin.Forms.Xaml." + name) ?? a.GetType("Xamarin.Forms.Xaml." + name + "Extension"); } catch (Exception) { }
            }
            return t;
        }

        /// <summary>A type named in attribute text, e.g. TargetType="NavigationPage" or "local:Foo" (prefixes resolved by the caller's lookup).</summary>
        public static Type ResolveTypeName(string name, Func<string, string> prefixToNamespace)
        {
            string prefix = "", local = name.Trim();
            int colon = local.IndexOf(':');
            if (colon >= 0) { prefix = local.Substring(0, colon); local = local.Substring(colon + 1); }
            string xmlns = prefix.Length == 0 ? FormsNamespace : prefixToNamespace?.Invoke(prefix);
            if (xmlns == null) return null;
            return Resolve(xmlns, local);
        }
    }
}

// Stand-in for Java.Interop.TypeManager (Mono.Android): which managed type stands for a Java class.
// Packages come from each assembly's Java.Interop.__TypeRegistrations, the rest from [Register] on types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public static class TypeManager
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, List<Converter<string, Type>>> packages = new Dictionary<string, List<Converter<string, Type>>>();
        static readonly Dictionary<string, Type> registered = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (gate)
            {
                for (int i = 0; i < packages.Length; i++)
                {
                    if (!TypeManager.packages.TryGetValue(packages[i], out var list))
                        TypeManager.packages[packages[i]] = list = new List<Converter<string, Type>>();
                    list.Add(lookups[i]);
                }
            }
        }

        /// <summary>Finds "javaType:Managed.Type" among the mappings and gives the managed name.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            string prefix = javaType + ":";
            foreach (var m in mappings)
            {
                if (m.StartsWith(prefix, StringComparison.Ordinal))
                    return m.Substring(prefix.Length);
            }
            return null;
        }

        /// <summary>The managed class bound to a Java class (not an Invoker), or null.</summary>
        public static Type GetJavaToManagedType(string javaName)
        {
            Scan();
            List<Converter<string, Type>> lookups;
            int slash = javaName.LastIndexOf('/');
            lock (gate)
                packages.TryGetValue(slash < 0 ? "" : javaName.Substring(0, slash), out lookups);
            if (lookups != null)
            {
                foreach (var lookup in lookups.ToArray())
                {
                    var t = lookup(javaName);
                    if (t != null)
                        return t;
                }
            }
            lock (gate)
                return registered.TryGetValue(javaName, out var r) ? r : null;
        }

        // Runs each newly loaded assembly's __TypeRegistrations and notes its [Register] classes, as Mono.Android does at start.
        static void Scan()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                lock (gate)
                {
                    if (!scanned.Add(asm))
                        continue;
                }
                if (asm.IsDynamic || !References(asm))
                    continue;
                asm.GetType("Java.Interop.__TypeRegistrations", false)?
                    .GetMethod("RegisterPackages", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?
                    .Invoke(null, null);
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                lock (gate)
                {
                    foreach (var t in types)
                    {
                        if (t.IsInterface || t.Name.EndsWith("Invoker", StringComparison.Ordinal))
                            continue;
                        var r = t.GetCustomAttribute<RegisterAttribute>(false);
                        if (r != null && !registered.ContainsKey(r.Name))
                            registered[r.Name] = t;
                    }
                }
            }
        }

        static bool References(Assembly asm) =>
            asm == typeof(TypeManager).Assembly || asm.GetReferencedAssemblies().Any(a => a.Name == typeof(TypeManager).Assembly.GetName().Name);
    }
}

// Stand-in for the Java VM behind JNI (Mono.Android's runtime): Java-side classes written in C#,
// their members looked up by "name.signature", references as handles, and calls in both directions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.Runtime;

namespace Java.Interop.JavaSide
{
    /// <summary>Marks a C# class or interface as the Java-side class of that JNI name.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Marks a Java-side member by its JNI key: "name.signature" ("&lt;init&gt;.(...)V" for constructors, "name.Z" for fields).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class JavaMemberAttribute : Attribute
    {
        public JavaMemberAttribute(string key) { Key = key; }
        public string Key { get; }
    }

    /// <summary>A Java class: its name, superclass, interfaces and the C# type that implements it.</summary>
    public sealed class JavaClass
    {
        internal JavaClass(string name, Type impl)
        {
            Name = name;
            Impl = impl;
        }

        public string Name { get; }
        public JavaClass Super { get; internal set; }
        public List<JavaClass> Interfaces { get; } = new List<JavaClass>();
        internal Type Impl { get; }
        internal Type ManagedPeerType { get; set; }

        public bool IsAssignableTo(JavaClass other)
        {
            for (var c = this; c != null; c = c.Super)
            {
                if (c == other || c.Interfaces.Any(i => i.IsAssignableTo(other)))
                    return true;
            }
            return other.Name == "java/lang/Object";
        }

        public override string ToString() => "class " + Name.Replace('/', '.');
    }

    /// <summary>java.lang.Throwable on the Java side.</summary>
    [JavaClass("java/lang/Throwable")]
    public class JavaThrowable : System.Exception
    {
        public JavaThrowable() { }

        [JavaMember("<init>.(Ljava/lang/String;)V")]
        public JavaThrowable(string message) : base(message) { }

        [JavaMember("getMessage.()Ljava/lang/String;")]
        public string GetMessage() => Message;

        [JavaMember("toString.()Ljava/lang/String;")]
        public override string ToString() => JavaVM.ClassOf(this).Name.Replace('/', '.') + ": " + Message;
    }

    /// <summary>java.lang.Exception on the Java side.</summary>
    [JavaClass("java/lang/Exception")]
    public class JavaException : JavaThrowable
    {
        [JavaMember("<init>.(Ljava/lang/String;)V")]
        public JavaException(string message) : base(message) { }
    }

    /// <summary>java.lang.Enum on the Java side: each constant is one instance.</summary>
    [JavaClass("java/lang/Enum")]
    public abstract class JavaEnum
    {
        protected JavaEnum(string name, int ordinal)
        {
            EnumName = name;
            EnumOrdinal = ordinal;
        }

        public string EnumName { get; }
        public int EnumOrdinal { get; }

        [JavaMember("toString.()Ljava/lang/String;")]
        public override string ToString() => EnumName;
    }

    /// <summary>java.lang.String's constructors (Java strings are C# strings on the Java side).</summary>
    [JavaClass("java/lang/String")]
    internal static class JavaString
    {
        [JavaMember("<init>.([B)V")]
        public static string FromBytes(byte[] bytes) => System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>java.util.ArrayList on the Java side.</summary>
    [JavaClass("java/util/ArrayList")]
    public class JavaArrayList : List<object>
    {
        [JavaMember("<init>.()V")]
        public JavaArrayList() { }
    }

    /// <summary>The Java object of a managed subclass of Java.Lang.Object (its Java callable wrapper):
    /// Java calls on it go to the managed peer through the [Register] connectors.</summary>
    public sealed class CallableWrapper
    {
        internal CallableWrapper(IJavaObject peer)
        {
            Peer = peer;
            Class = JavaVM.ClassForManagedType(peer.GetType());
        }

        public IJavaObject Peer { get; }
        public JavaClass Class { get; }

        public override string ToString() => Class.Name.Replace('/', '.') + "@" + GetHashCode().ToString("x");
    }

    /// <summary>The Java side: classes, references and member calls.</summary>
    public static class JavaVM
    {
        static readonly object gate = new object();
        static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();
        static readonly Dictionary<Type, JavaClass> classByType = new Dictionary<Type, JavaClass>();
        static readonly Dictionary<(Type, string), MemberInfo> members = new Dictionary<(Type, string), MemberInfo>();
        static Dictionary<string, Type> javaSideTypes;

        static readonly Dictionary<long, object> refs = new Dictionary<long, object>();
        static readonly HashSet<long> globals = new HashSet<long>();
        static long nextRef = 0x10000;

        // ---- classes ----

        static Dictionary<string, Type> JavaSideTypes()
        {
            if (javaSideTypes == null)
            {
                var map = new Dictionary<string, Type>();
                foreach (var t in typeof(JavaVM).Assembly.GetTypes())
                {
                    var a = t.GetCustomAttribute<JavaClassAttribute>(false);
                    if (a != null)
                        map[a.Name] = t;
                }
                javaSideTypes = map;
            }
            return javaSideTypes;
        }

        /// <summary>The class of that JNI name, or null when the Java side has no such class.</summary>
        public static JavaClass FindClass(string name)
        {
            lock (gate)
            {
                if (classes.TryGetValue(name, out var c))
                    return c;
                if (name == "java/lang/Object")
                    return Register(new JavaClass(name, typeof(object)), null);
                if (name.StartsWith("["))
                    return Register(new JavaClass(name, typeof(Array)), FindClass("java/lang/Object"));
                if (name == "java/lang/Class")
                    return Register(new JavaClass(name, typeof(JavaClass)), FindClass("java/lang/Object"));
                if (!JavaSideTypes().TryGetValue(name, out var impl))
                    return null;
                return ClassForType(impl);
            }
        }

        static JavaClass Register(JavaClass c, JavaClass super)
        {
            c.Super = super;
            classes[c.Name] = c;
            return c;
        }

        static JavaClass ClassForType(Type impl)
        {
            if (classByType.TryGetValue(impl, out var known))
                return known;
            var a = impl.GetCustomAttribute<JavaClassAttribute>(false);
            var c = new JavaClass(a.Name, impl);
            classes[a.Name] = c;
            classByType[impl] = c;
            if (!impl.IsInterface)
            {
                var b = impl.BaseType;
                while (b != null && b.GetCustomAttribute<JavaClassAttribute>(false) == null)
                    b = b.BaseType;
                c.Super = b != null ? ClassForType(b) : FindClass("java/lang/Object");
            }
            foreach (var i in impl.GetInterfaces())
            {
                if (i.GetCustomAttribute<JavaClassAttribute>(false) != null)
                    c.Interfaces.Add(ClassForType(i));
            }
            return c;
        }

        /// <summary>The class of a Java callable wrapper for a managed type: named by its [Register],
        /// extending the Java class of its nearest bound base, implementing its bound interfaces.</summary>
        internal static JavaClass ClassForManagedType(Type managed)
        {
            lock (gate)
            {
                if (classByType.TryGetValue(managed, out var known))
                    return known;
                var reg = managed.GetCustomAttribute<RegisterAttribute>(false);
                string name = reg != null && !reg.DoNotGenerateAcw ? reg.Name : "crc64stand/" + managed.Name;
                var c = new JavaClass(name, typeof(CallableWrapper)) { ManagedPeerType = managed };
                var b = managed.BaseType;
                JavaClass super = null;
                for (; b != null && super == null; b = b.BaseType)
                {
                    var br = b.GetCustomAttribute<RegisterAttribute>(false);
                    if (br != null)
                        super = FindClass(br.Name);
                }
                c.Super = super ?? FindClass("java/lang/Object");
                foreach (var i in managed.GetInterfaces())
                {
                    var ir = i.GetCustomAttribute<RegisterAttribute>(false);
                    if (ir != null)
                        c.Interfaces.Add(FindClass(ir.Name) ?? Register(new JavaClass(ir.Name, typeof(object)), null));
                }
                classByType[managed] = c;
                return c;
            }
        }

        public static JavaClass ClassOf(object o)
        {
            switch (o)
            {
                case null: return null;
                case string _: return FindClass("java/lang/String");
                case CallableWrapper w: return w.Class;
                case JavaClass _: return FindClass("java/lang/Class");
                case byte[] _: return FindClass("[B");
                case Array _: return FindClass("[Ljava/lang/Object;");
            }
            lock (gate)
            {
                for (var t = o.GetType(); t != null; t = t.BaseType)
                {
                    if (t.GetCustomAttribute<JavaClassAttribute>(false) != null)
                        return ClassForType(t);
                }
            }
            return FindClass("java/lang/Object");
        }

        // ---- references ----

        public static IntPtr NewRef(object target, bool global = false)
        {
            if (target == null)
                return IntPtr.Zero;
            lock (gate)
            {
                long h = nextRef;
                nextRef += 8;
                refs[h] = target;
                if (global)
                    globals.Add(h);
                return new IntPtr(h);
            }
        }

        public static object Resolve(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (refs.TryGetValue((long)handle, out var o))
                    return o;
            }
            throw new ArgumentException("JNI DETECTED ERROR: use of invalid jobject 0x" + ((long)handle).ToString("x"));
        }

        public static void DeleteRef(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return;
            lock (gate)
            {
                refs.Remove((long)handle);
                globals.Remove((long)handle);
            }
        }

        // ---- members ----

        static MemberInfo FindMember(JavaClass cls, string key)
        {
            for (var c = cls; c != null; c = c.Super)
            {
                var t = c.Impl;
                if (t == typeof(object) || t == typeof(CallableWrapper) || t == typeof(Array))
                    continue;
                lock (gate)
                {
                    if (!members.TryGetValue((t, key), out var m))
                    {
                        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
                        m = t.GetMembers(all).FirstOrDefault(x => x.GetCustomAttributes<JavaMemberAttribute>().Any(a => a.Key == key));
                        members[(t, key)] = m;
                    }
                    if (m != null)
                        return m;
                }
            }
            return null;
        }

        public static bool HasMethod(JavaClass cls, string key)
        {
            if (cls.ManagedPeerType != null && FindConnector(cls.ManagedPeerType, key) != null)
                return true;
            return FindMember(cls, key) != null || ObjectMethod(key) || cls.Interfaces.Any(i => HasMethod(i, key));
        }

        static bool ObjectMethod(string key) => key == "toString.()Ljava/lang/String;";

        /// <summary>Creates an object of a Java-side class with the constructor of that signature.</summary>
        public static object New(JavaClass cls, string signature, object[] args)
        {
            string key = "<init>." + signature;
            var m = cls.Impl == null ? null : FindMemberDeclared(cls.Impl, key);
            if (m == null)
                throw new JavaException("java.lang.NoSuchMethodError: no constructor " + signature + " in " + cls.Name);
            return InvokeMember(m, null, args);
        }

        static MemberInfo FindMemberDeclared(Type t, string key)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            return t.GetMembers(all).FirstOrDefault(x => x.GetCustomAttributes<JavaMemberAttribute>().Any(a => a.Key == key));
        }

        /// <summary>Calls an instance method by key on a Java object (virtual dispatch), with Java values.</summary>
        public static object Call(object target, string key, params object[] args)
        {
            if (target == null)
                throw new JavaException("java.lang.NullPointerException: " + key);
            var cls = ClassOf(target);
            if (target is CallableWrapper w)
            {
                var con = FindConnector(w.Class.ManagedPeerType, key);
                if (con != null)
                    return CallManaged(w, con, key, args);
            }
            var m = FindMember(cls, key);
            if (m != null)
                return InvokeMember(m, target, args);
            if (ObjectMethod(key))
                return target.ToString();
            throw new JavaException("java.lang.NoSuchMethodError: " + key + " in " + cls.Name);
        }

        /// <summary>Calls a static method by key on a Java-side class.</summary>
        public static object CallStatic(JavaClass cls, string key, params object[] args)
        {
            var m = FindMember(cls, key);
            if (m == null)
                throw new JavaException("java.lang.NoSuchMethodError: static " + key + " in " + cls.Name);
            return InvokeMember(m, null, args);
        }

        public static object GetField(object target, JavaClass cls, string key)
        {
            var m = FindMember(target != null ? ClassOf(target) : cls, key)
                ?? throw new JavaException("java.lang.NoSuchFieldError: " + key);
            switch (m)
            {
                case FieldInfo f: return f.GetValue(target);
                case PropertyInfo p: return p.GetValue(target);
            }
            throw new JavaException("java.lang.NoSuchFieldError: " + key);
        }

        public static void SetField(object target, JavaClass cls, string key, object value)
        {
            var m = FindMember(target != null ? ClassOf(target) : cls, key)
                ?? throw new JavaException("java.lang.NoSuchFieldError: " + key);
            switch (m)
            {
                case FieldInfo f: f.SetValue(target, Coerce(value, f.FieldType)); break;
                case PropertyInfo p: p.SetValue(target, Coerce(value, p.PropertyType)); break;
            }
        }

        static object InvokeMember(MemberInfo m, object target, object[] args)
        {
            try
            {
                switch (m)
                {
                    case ConstructorInfo c:
                        return c.Invoke(Bind(c.GetParameters(), args));
                    case MethodInfo mi:
                        return mi.Invoke(mi.IsStatic ? null : target, Bind(mi.GetParameters(), args));
                    case FieldInfo f:
                        return f.GetValue(target);
                    case PropertyInfo p:
                        return p.GetValue(target);
                }
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            throw new InvalidOperationException(m.ToString());
        }

        static object[] Bind(ParameterInfo[] ps, object[] args)
        {
            args = args ?? Array.Empty<object>();
            var r = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                r[i] = Coerce(i < args.Length ? args[i] : null, ps[i].ParameterType);
            return r;
        }

        static object Coerce(object v, Type t)
        {
            if (v == null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v))
                return v;
            if (t.IsPrimitive)
                return Convert.ChangeType(v, t);
            if (t.IsEnum)
                return Enum.ToObject(t, v);
            return v;
        }

        // ---- calls into managed peers (Java -> C#) ----

        sealed class Connector
        {
            public MethodInfo Handler;
            public string Signature;
        }

        static readonly Dictionary<(Type, string), Connector> connectors = new Dictionary<(Type, string), Connector>();

        static Connector FindConnector(Type managed, string key)
        {
            lock (gate)
            {
                if (connectors.TryGetValue((managed, key), out var known))
                    return known;
                Connector found = null;
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                var types = new List<Type>();
                for (var t = managed; t != null; t = t.BaseType)
                    types.Add(t);
                types.AddRange(managed.GetInterfaces());
                foreach (var t in types)
                {
                    foreach (var mi in t.GetMethods(all | BindingFlags.DeclaredOnly))
                    {
                        var r = mi.GetCustomAttribute<RegisterAttribute>(false);
                        if (r == null || r.Signature == null || r.Name + "." + r.Signature != key || string.IsNullOrEmpty(r.Connector))
                            continue;
                        found = new Connector { Handler = ResolveConnector(t, r.Connector), Signature = r.Signature };
                        break;
                    }
                    if (found != null)
                        break;
                }
                connectors[(managed, key)] = found;
                return found;
            }
        }

        // "GetFooHandler" (on the declaring type) or "GetFooHandler:Namespace.Type, Assembly".
        static MethodInfo ResolveConnector(Type declaring, string connector)
        {
            string method = connector;
            Type owner = declaring;
            int colon = connector.IndexOf(':');
            if (colon >= 0)
            {
                method = connector.Substring(0, colon);
                string typeName = connector.Substring(colon + 1).Trim();
                owner = Type.GetType(typeName, false);
                if (owner == null)
                {
                    // The connector may name the assembly the binding was first built as; look in the declaring assembly.
                    string bare = typeName.Split(',')[0].Trim();
                    owner = declaring.Assembly.GetType(bare, false);
                }
            }
            return owner?.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        static object CallManaged(CallableWrapper w, Connector con, string key, object[] args)
        {
            var handler = (Delegate)con.Handler.Invoke(null, null);
            var ps = handler.Method.GetParameters();
            var (paramTypes, ret) = Signature.Parse(con.Signature);
            var call = new object[ps.Length];
            var made = new List<IntPtr>();
            call[0] = IntPtr.Zero;
            var self = NewRef(w);
            made.Add(self);
            call[1] = self;
            for (int i = 0; i < paramTypes.Count; i++)
            {
                object v = i < args.Length ? args[i] : null;
                if (Signature.IsReference(paramTypes[i]))
                {
                    var h = NewRef(v);
                    made.Add(h);
                    call[i + 2] = h;
                }
                else
                {
                    call[i + 2] = Coerce(v, ps[i + 2].ParameterType);
                }
            }
            try
            {
                object r = handler.DynamicInvoke(call);
                if (Signature.IsReference(ret) && r is IntPtr rh)
                {
                    object o = Resolve(rh);
                    DeleteRef(rh);
                    return o;
                }
                return r;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                foreach (var h in made)
                    DeleteRef(h);
            }
        }
    }

    /// <summary>JNI signatures: "(Ljava/lang/String;I)V" into its parameter and return types.</summary>
    public static class Signature
    {
        public static (List<string> parameters, string ret) Parse(string sig)
        {
            var ps = new List<string>();
            int i = sig.IndexOf('(') + 1;
            while (sig[i] != ')')
                ps.Add(Next(sig, ref i));
            i++;
            return (ps, Next(sig, ref i));
        }

        static string Next(string sig, ref int i)
        {
            int start = i;
            while (sig[i] == '[')
                i++;
            if (sig[i] == 'L')
                i = sig.IndexOf(';', i);
            i++;
            return sig.Substring(start, i - start);
        }

        public static bool IsReference(string type) => type.StartsWith("L") || type.StartsWith("[");

        /// <summary>A raw jvalue into the Java value of that type (references through the handle table).</summary>
        public static object FromRaw(string type, long raw)
        {
            switch (type[0])
            {
                case 'Z': return raw != 0;
                case 'B': return (sbyte)raw;
                case 'C': return (char)raw;
                case 'S': return (short)raw;
                case 'I': return (int)raw;
                case 'J': return raw;
                case 'F': return BitConverter.Int32BitsToSingle((int)raw);
                case 'D': return BitConverter.Int64BitsToDouble(raw);
                default: return JavaVM.Resolve(new IntPtr(raw));
            }
        }

        public static unsafe object[] Arguments(string sig, long* raw)
        {
            var (ps, _) = Parse(sig);
            var r = new object[ps.Count];
            for (int i = 0; i < ps.Count; i++)
                r[i] = FromRaw(ps[i], raw[i]);
            return r;
        }
    }
}

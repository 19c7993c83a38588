// Stands in for Xamarin.Forms.Xaml's run-time loader (what InitializeComponent calls): reads the page's .xaml
// (embedded in its assembly), creates the elements, sets attributes with the needed conversions, fills content and
// collection properties, property elements, attached properties (Grid.Row…), event handlers by method name,
// resources and implicit styles, markup extensions ({Binding}, {StaticResource}, {DynamicResource}, {x:Static},
// {x:Null}, {x:Type}, and the app's own, e.g. {i18n:Translate KEY}), and registers x:Name in the page's name scope.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo lineInfo, Exception inner = null)
            : base(lineInfo != null && lineInfo.HasLineInfo() ? $"Position {lineInfo.LineNumber}:{lineInfo.LinePosition}. {message}" : message, inner)
        { XmlInfo = lineInfo; }
        public IXmlLineInfo XmlInfo { get; }
    }

    public interface IRootObjectProvider { object RootObject { get; } }
    public interface IXmlLineInfoProvider { IXmlLineInfo XmlLineInfo { get; } }

    public static class Extensions
    {
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> xamlByClass = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        /// <summary>Loads the XAML whose x:Class is <paramref name="callingType"/> (an embedded .xaml of its assembly) into <paramref name="view"/>.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var map = xamlByClass.GetOrAdd(callingType.Assembly, ReadXamlResources);
            if (!map.TryGetValue(callingType.FullName, out var xaml))
                throw new XamlParseException($"No embedded XAML with x:Class=\"{callingType.FullName}\" in assembly {callingType.Assembly.GetName().Name}: embed the .xaml files as EmbeddedResource.", null);
            XamlLoader.Load(view, xaml);
            return view;
        }

        /// <summary>Loads the given XAML text into <paramref name="view"/>.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            XamlLoader.Load(view, xaml);
            return view;
        }

        static Dictionary<string, string> ReadXamlResources(Assembly assembly)
        {
            var map = new Dictionary<string, string>();
            foreach (var name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                using (var s = assembly.GetManifestResourceStream(name))
                using (var r = new StreamReader(s))
                {
                    string text = r.ReadToEnd();
                    string cls = ReadClass(text);
                    if (cls != null && !map.ContainsKey(cls)) map[cls] = text;
                }
            }
            return map;
        }

        static string ReadClass(string xaml)
        {
            try
            {
                using (var reader = XmlReader.Create(new StringReader(xaml)))
                {
                    while (reader.Read())
                        if (reader.NodeType == XmlNodeType.Element)
                            return reader.GetAttribute("Class", XamlTypeResolver.XNamespace2009) ?? reader.GetAttribute("Class", XamlTypeResolver.XNamespace2006);
                }
            }
            catch (XmlException) { }
            return null;
        }
    }

    internal sealed class XamlLoader
    {
        readonly object root;
        readonly Dictionary<string, object> names;
        readonly List<object> building = new List<object>();   // objects being filled, outermost first (for {StaticResource})

        XamlLoader(object root, Dictionary<string, object> names) { this.root = root; this.names = names; }

        internal static void Load(object view, string xaml)
        {
            XDocument doc;
            try { doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo); }
            catch (XmlException xe) { throw new XamlParseException(xe.Message, null, xe); }
            var el = doc.Root;
            var declared = XamlTypeResolver.Resolve(el.Name.NamespaceName, el.Name.LocalName);
            if (declared == null) throw new XamlParseException($"Type {el.Name.LocalName} not found in xmlns {el.Name.NamespaceName}", el);
            if (!declared.IsInstanceOfType(view)) throw new XamlParseException($"{view.GetType().FullName} is not a {declared.FullName}", el);
            var names = new Dictionary<string, object>();
            if (view is Element e) e.NameScope = names;
            var loader = new XamlLoader(view, names);
            loader.Populate(view, el);
        }

        static bool IsX(XNamespace ns) => ns == XamlTypeResolver.XNamespace2009 || ns == XamlTypeResolver.XNamespace2006;

        Func<string, string> PrefixLookup(XElement el) => p => string.IsNullOrEmpty(p) ? el.GetDefaultNamespace().NamespaceName : el.GetNamespaceOfPrefix(p)?.NamespaceName;

        // ---------------- elements ----------------

        object Create(XElement el)
        {
            var type = XamlTypeResolver.Resolve(el.Name.NamespaceName, el.Name.LocalName);
            if (type == null) throw new XamlParseException($"Type {el.Name.LocalName} not found in xmlns {el.Name.NamespaceName}", el);

            if (typeof(DataTemplate).IsAssignableFrom(type) && !typeof(DataTemplateSelector).IsAssignableFrom(type))
            {
                var template = (DataTemplate)Activator.CreateInstance(type);
                var content = el.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains("."));
                if (content != null)
                {
                    var outer = root;
                    template.LoadTemplate = () =>
                    {
                        var scope = new Dictionary<string, object>();
                        var loader = new XamlLoader(outer, scope);
                        var made = loader.Create(content);
                        if (made is Element me) me.NameScope = scope;
                        return made;
                    };
                }
                return template;
            }

            object instance;
            if (!el.HasElements && !el.Attributes().Any(a => !a.IsNamespaceDeclaration && !IsX(a.Name.Namespace)) && ContentPropertyOf(type) == null
                && (type.IsValueType || type == typeof(string)))
            {
                // <Color x:Key="accent">#FF0000</Color>, <x:Double>12</x:Double>, <x:String>text</x:String>
                return ConvertValue(el.Value.Trim(), type, el);
            }
            if (type == typeof(Style))
            {
                var tt = el.Attribute("TargetType")?.Value ?? throw new XamlParseException("Style needs a TargetType", el);
                var target = XamlTypeResolver.ResolveTypeName(tt, PrefixLookup(el)) ?? throw new XamlParseException("Type " + tt + " not found", el);
                instance = new Style(target);
            }
            else
            {
                try { instance = Activator.CreateInstance(type, nonPublic: true); }
                catch (Exception ex) { throw new XamlParseException($"Cannot create {type.FullName}: {ex.InnerException?.Message ?? ex.Message}", el, ex); }
            }
            Populate(instance, el);
            return instance;
        }

        void Populate(object target, XElement el)
        {
            building.Add(target);
            try
            {
                foreach (var attr in el.Attributes())
                {
                    if (attr.IsNamespaceDeclaration) continue;
                    if (IsX(attr.Name.Namespace)) { HandleX(target, attr); continue; }
                    if (target is Style && attr.Name.LocalName == "TargetType") continue;
                    if (target is Setter) continue;   // set by the Style that holds it
                    SetFromText(target, attr.Name.LocalName, attr.Value, attr.Name.NamespaceName, el, attr);
                }

                var content = new List<XElement>();
                foreach (var child in el.Elements())
                {
                    string local = child.Name.LocalName;
                    if (local.Contains(".")) SetPropertyElement(target, child);
                    else if (IsX(child.Name.Namespace) && (local == "Arguments" || local == "TypeArguments")) continue;
                    else content.Add(child);
                }

                if (content.Count > 0) AddContent(target, el, content);
                else if (!el.HasElements && !string.IsNullOrWhiteSpace(el.Value))
                {
                    var cp = ContentPropertyOf(target.GetType());
                    if (cp != null) SetFromText(target, cp, el.Value.Trim(), el.Name.NamespaceName, el, el);
                }
            }
            finally { building.RemoveAt(building.Count - 1); }
        }

        void HandleX(object target, XAttribute attr)
        {
            switch (attr.Name.LocalName)
            {
                case "Name":
                    if (names.ContainsKey(attr.Value)) throw new XamlParseException($"An element with the name \"{attr.Value}\" already exists in this NameScope", attr);
                    names[attr.Value] = target;
                    if (target is Element e && e.StyleId == null) e.StyleId = attr.Value;
                    break;
                default: break;   // x:Class, x:Key (read by the dictionary), x:FieldModifier, ...
            }
        }

        static string ContentPropertyOf(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                var a = t.GetCustomAttributes(false).FirstOrDefault(x => x.GetType().Name == "ContentPropertyAttribute");
                if (a != null) return (string)a.GetType().GetProperty("Name").GetValue(a);
            }
            return null;
        }

        void AddContent(object target, XElement el, List<XElement> content)
        {
            if (target is ResourceDictionary rd) { foreach (var c in content) AddResource(rd, c); return; }
            if (target is Style style) { foreach (var c in content) style.Setters.Add(CreateSetter(style, c)); return; }

            string cp = ContentPropertyOf(target.GetType());
            if (cp != null)
            {
                var pi = FindProperty(target.GetType(), cp);
                if (pi != null && IsCollection(pi.PropertyType) && pi.PropertyType != typeof(string))
                {
                    var coll = pi.GetValue(target);
                    foreach (var c in content) AddToCollection(coll, Create(c), c);
                    return;
                }
                if (content.Count > 1) throw new XamlParseException($"{cp} takes a single value", content[1]);
                SetValue(target, cp, Create(content[0]), content[0]);
                return;
            }
            if (target is IList || IsCollection(target.GetType()))
            {
                foreach (var c in content) AddToCollection(target, Create(c), c);
                return;
            }
            throw new XamlParseException($"{target.GetType().Name} has no content property", content[0]);
        }

        static bool IsCollection(Type t) => typeof(IList).IsAssignableFrom(t) || t.GetInterfaces().Concat(new[] { t }).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));

        static void AddToCollection(object collection, object item, IXmlLineInfo where)
        {
            if (collection is IList list) { list.Add(item); return; }
            var add = collection.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(item));
            if (add == null) throw new XamlParseException($"Cannot add {item?.GetType().Name} to {collection.GetType().Name}", where);
            add.Invoke(collection, new[] { item });
        }

        void AddResource(ResourceDictionary rd, XElement c)
        {
            var key = c.Attributes().FirstOrDefault(a => IsX(a.Name.Namespace) && a.Name.LocalName == "Key")?.Value;
            var value = Create(c);
            if (key != null) rd.Add(key, value);
            else if (value is Style s) rd.Add(s);
            else if (value is ResourceDictionary merged) rd.Add(merged);
            else throw new XamlParseException("Resources need an x:Key", c);
        }

        Setter CreateSetter(Style style, XElement c)
        {
            if (c.Name.LocalName != "Setter") throw new XamlParseException("A Style holds Setters", c);
            var setter = new Setter();
            string prop = c.Attribute("Property")?.Value ?? throw new XamlParseException("Setter needs a Property", c);
            setter.Property = FindBindableProperty(style.TargetType, prop, c) ?? throw new XamlParseException($"No property {prop} on {style.TargetType.Name}", c);
            setter.TargetName = c.Attribute("TargetName")?.Value;
            var valueAttr = c.Attribute("Value");
            if (valueAttr != null)
            {
                string v = valueAttr.Value;
                if (IsMarkup(v))
                {
                    var m = MarkupParser.Parse(v, c);
                    if (m.Name == "DynamicResource") setter.Value = new DynamicResource(m.Positional ?? m.Named["Key"]);
                    else setter.Value = ConvertValue(ProvideMarkup(m, setter, null, c, PrefixLookup(c)), setter.Property.ReturnType, c);
                }
                else setter.Value = ConvertValue(v, setter.Property.ReturnType, c);
            }
            else
            {
                var inner = c.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value")?.Elements().FirstOrDefault() ?? c.Elements().FirstOrDefault();
                if (inner != null) setter.Value = Create(inner);
            }
            return setter;
        }

        void SetPropertyElement(object target, XElement child)
        {
            string local = child.Name.LocalName;
            int dot = local.IndexOf('.');
            string owner = local.Substring(0, dot), prop = local.Substring(dot + 1);
            var ownerType = XamlTypeResolver.Resolve(child.Name.NamespaceName, owner);
            var values = child.Elements().ToList();
            if (ownerType != null && !ownerType.IsInstanceOfType(target))
            {
                // attached property in element form, e.g. <Grid.Row>1</Grid.Row>
                var bp = FindBindableProperty(ownerType, prop, child);
                if (bp == null || !(target is BindableObject bo)) throw new XamlParseException($"No attached property {local}", child);
                object v = values.Count > 0 ? Create(values[0]) : child.Value;
                bo.SetValue(bp, ConvertValue(v, bp.ReturnType, child));
                return;
            }
            var pi = FindProperty(target.GetType(), prop);
            if (pi == null) throw new XamlParseException($"No property {prop} on {target.GetType().Name}", child);
            if (target is VisualElement ve && prop == "Resources" || target is Application && prop == "Resources")
            {
                var rd = (ResourceDictionary)pi.GetValue(target);
                if (values.Count == 1 && values[0].Name.LocalName == "ResourceDictionary" && !values[0].Attributes().Any(a => IsX(a.Name.Namespace) && a.Name.LocalName == "Key"))
                {
                    building.Add(rd);
                    try { Populate(rd, values[0]); } finally { building.RemoveAt(building.Count - 1); }
                }
                else { building.Add(rd); try { foreach (var v in values) AddResource(rd, v); } finally { building.RemoveAt(building.Count - 1); } }
                ApplyResourcesChange(target);
                return;
            }
            if (IsCollection(pi.PropertyType) && pi.PropertyType != typeof(string) && !(values.Count == 1 && pi.CanWrite && IsCollection(XamlTypeResolver.Resolve(values[0].Name.NamespaceName, values[0].Name.LocalName) ?? typeof(object)) ))
            {
                var coll = pi.GetValue(target);
                if (coll == null && pi.CanWrite) { coll = Activator.CreateInstance(pi.PropertyType); pi.SetValue(target, coll); }
                foreach (var v in values) AddToCollection(coll, Create(v), v);
                return;
            }
            if (values.Count == 0) { SetFromText(target, prop, child.Value, child.Name.NamespaceName, child, child); return; }
            if (values.Count > 1) throw new XamlParseException($"{prop} takes a single value", values[1]);
            SetValue(target, prop, Create(values[0]), values[0]);
        }

        static void ApplyResourcesChange(object target)
        {
            if (target is Element e) e.ApplyImplicitStyleAndResources();
        }

        // ---------------- attributes ----------------

        static bool IsMarkup(string v) => v.StartsWith("{") && !v.StartsWith("{}");

        void SetFromText(object target, string name, string text, string attrNs, XElement el, IXmlLineInfo where)
        {
            if (name.Contains("."))
            {
                int dot = name.IndexOf('.');
                var ownerType = XamlTypeResolver.Resolve(string.IsNullOrEmpty(attrNs) ? el.GetDefaultNamespace().NamespaceName : attrNs, name.Substring(0, dot));
                string prop = name.Substring(dot + 1);
                if (ownerType == null) throw new XamlParseException("Type " + name.Substring(0, dot) + " not found", where);
                if (ownerType.IsInstanceOfType(target)) { SetFromText(target, prop, text, null, el, where); return; }
                var bp = FindBindableProperty(ownerType, prop, where) ?? throw new XamlParseException($"No attached property {name}", where);
                if (!(target is BindableObject bo)) throw new XamlParseException($"{target.GetType().Name} can't take {name}", where);
                if (IsMarkup(text)) { ApplyMarkup(target, prop, bp, MarkupParser.Parse(text, where), el, where); return; }
                bo.SetValue(bp, ConvertValue(text, bp.ReturnType, where));
                return;
            }

            if (IsMarkup(text)) { ApplyMarkup(target, name, FindBindableProperty(target.GetType(), name, where), MarkupParser.Parse(text, where), el, where); return; }
            if (text.StartsWith("{}")) text = text.Substring(2);

            var ev = target.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (ev != null) { AttachHandler(target, ev, text, where); return; }
            SetValue(target, name, text, where);
        }

        void AttachHandler(object target, EventInfo ev, string methodName, IXmlLineInfo where)
        {
            var invoke = ev.EventHandlerType.GetMethod("Invoke");
            var paramTypes = invoke.GetParameters().Select(p => p.ParameterType).ToArray();
            MethodInfo m = null;
            for (var t = root.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == paramTypes.Length
                        && x.GetParameters().Select(p => p.ParameterType).Zip(paramTypes, (a, b) => a.IsAssignableFrom(b)).All(ok => ok));
            if (m == null) throw new XamlParseException($"No method {methodName} with the signature of {ev.Name} on {root.GetType().Name}", where);
            var d = m.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType, m) : Delegate.CreateDelegate(ev.EventHandlerType, root, m);
            ev.AddEventHandler(target, d);
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            return null;
        }

        static BindableProperty FindBindableProperty(Type t, string name, IXmlLineInfo where)
        {
            var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return f?.GetValue(null) as BindableProperty;
        }

        void SetValue(object target, string name, object value, IXmlLineInfo where)
        {
            var bp = target is BindableObject ? FindBindableProperty(target.GetType(), name, where) : null;
            if (bp != null && !bp.IsReadOnly)
            {
                ((BindableObject)target).SetValue(bp, ConvertValue(value, bp.ReturnType, where));
                return;
            }
            var pi = FindProperty(target.GetType(), name);
            if (pi == null) throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {target.GetType().Name}", where);
            if (!pi.CanWrite)
            {
                // a read-only collection: add the value's items
                if (value is IEnumerable items && !(value is string) && pi.GetValue(target) is IList list) { foreach (var i in items) list.Add(i); return; }
                throw new XamlParseException($"Property {name} on {target.GetType().Name} is read-only", where);
            }
            pi.SetValue(target, ConvertValue(value, pi.PropertyType, where));
        }

        static object ConvertValue(object value, Type type, IXmlLineInfo where)
        {
            try { return XamlValueConverter.ConvertTo(value, type); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            { throw new XamlParseException($"Cannot convert \"{value}\" into {type.FullName}", where, e); }
        }

        // ---------------- markup extensions ----------------

        void ApplyMarkup(object target, string name, BindableProperty bp, MarkupParser.Markup m, XElement el, IXmlLineInfo where)
        {
            var lookup = PrefixLookup(el);
            switch (m.Name)
            {
                case "Binding":
                    if (bp == null || !(target is BindableObject bob)) throw new XamlParseException($"{name} is not a bindable property", where);
                    bob.SetBinding(bp, MakeBinding(m, where, lookup));
                    return;
                case "DynamicResource":
                    if (bp == null || !(target is Element de)) throw new XamlParseException($"{name} can't take a DynamicResource", where);
                    de.SetDynamicResource(bp, m.Positional ?? m.Named["Key"]);
                    return;
            }
            var value = ProvideMarkup(m, target, (object)bp ?? FindProperty(target.GetType(), name), where, lookup);
            if (value is BindingBase b && bp != null && target is BindableObject bo2) { bo2.SetBinding(bp, b); return; }
            var ev = target.GetType().GetEvent(name);
            if (ev != null && value is Delegate del) { ev.AddEventHandler(target, del); return; }
            SetValue(target, name, value, where);
        }

        Binding MakeBinding(MarkupParser.Markup m, IXmlLineInfo where, Func<string, string> lookup)
        {
            var b = new Binding(m.Positional ?? (m.Named.TryGetValue("Path", out var p) ? p : "."));
            foreach (var kv in m.Named)
            {
                switch (kv.Key)
                {
                    case "Path": break;
                    case "Mode": b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), kv.Value, true); break;
                    case "StringFormat": b.StringFormat = kv.Value; break;
                    case "Converter": b.Converter = (IValueConverter)Resolve(kv.Value, where, lookup, b); break;
                    case "ConverterParameter": b.ConverterParameter = IsMarkup(kv.Value) ? Resolve(kv.Value, where, lookup, b) : kv.Value; break;
                    case "Source": b.Source = IsMarkup(kv.Value) ? Resolve(kv.Value, where, lookup, b) : kv.Value; break;
                    case "TargetNullValue": b.TargetNullValue = kv.Value; break;
                    case "FallbackValue": b.FallbackValue = kv.Value; break;
                    default: throw new XamlParseException("Unknown Binding property " + kv.Key, where);
                }
            }
            return b;
        }

        object Resolve(string text, IXmlLineInfo where, Func<string, string> lookup, object target)
            => IsMarkup(text) ? ProvideMarkup(MarkupParser.Parse(text, where), target, null, where, lookup) : text;

        object ProvideMarkup(MarkupParser.Markup m, object target, object property, IXmlLineInfo where, Func<string, string> lookup)
        {
            string prefix = m.Prefix;
            string ns = prefix == null ? lookup("") : lookup(prefix);
            if (string.IsNullOrEmpty(ns) && prefix == null) ns = XamlTypeResolver.FormsNamespace;
            bool isX = ns == XamlTypeResolver.XNamespace2009 || ns == XamlTypeResolver.XNamespace2006;
            if (isX)
            {
                switch (m.Name)
                {
                    case "Static": return ResolveStatic(m.Positional ?? m.Named["Member"], where, lookup);
                    case "Null": return null;
                    case "Type": return XamlTypeResolver.ResolveTypeName(m.Positional ?? m.Named["TypeName"], lookup) ?? throw new XamlParseException("Type not found", where);
                    case "Reference": return names.TryGetValue(m.Positional ?? m.Named["Name"], out var r) ? r : null;
                }
                throw new XamlParseException("Unknown x: extension " + m.Name, where);
            }
            if (prefix == null || ns == XamlTypeResolver.FormsNamespace)
            {
                switch (m.Name)
                {
                    case "StaticResource": return FindStaticResource(m.Positional ?? m.Named["Key"], where);
                    case "DynamicResource": return new DynamicResource(m.Positional ?? m.Named["Key"]);
                    case "Binding": return MakeBinding(m, where, lookup);
                    case "TemplateBinding": return MakeBinding(m, where, lookup);
                }
            }
            var type = XamlTypeResolver.Resolve(ns, m.Name) ?? throw new XamlParseException($"Markup extension {m.Prefix}:{m.Name} not found", where);
            object ext;
            if (m.Positional != null && ContentPropertyOf(type) == null)
            {
                var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1);
                if (ctor == null) throw new XamlParseException($"{type.Name} takes no positional argument", where);
                ext = ctor.Invoke(new[] { ConvertValue(Resolve(m.Positional, where, lookup, null), ctor.GetParameters()[0].ParameterType, where) });
            }
            else
            {
                ext = Activator.CreateInstance(type);
                if (m.Positional != null) SetValue(ext, ContentPropertyOf(type), Resolve(m.Positional, where, lookup, ext), where);
            }
            foreach (var kv in m.Named) SetValue(ext, kv.Key, Resolve(kv.Value, where, lookup, ext), where);
            if (ext is IMarkupExtension me) return me.ProvideValue(new ServiceProvider(target, property, root, where));
            return ext;
        }

        object ResolveStatic(string member, IXmlLineInfo where, Func<string, string> lookup)
        {
            int dot = member.LastIndexOf('.');
            if (dot < 0) throw new XamlParseException("x:Static needs Type.Member", where);
            var type = XamlTypeResolver.ResolveTypeName(member.Substring(0, dot), lookup) ?? throw new XamlParseException("Type " + member.Substring(0, dot) + " not found", where);
            string name = member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var f = type.GetField(name, flags);
            if (f != null) return f.GetValue(null);
            var p = type.GetProperty(name, flags);
            if (p != null) return p.GetValue(null);
            throw new XamlParseException($"No static member {name} on {type.FullName}", where);
        }

        object FindStaticResource(string key, IXmlLineInfo where)
        {
            for (int i = building.Count - 1; i >= 0; i--)
            {
                ResourceDictionary rd = building[i] as ResourceDictionary ?? (building[i] as Element)?.OwnResources ?? (building[i] as Application)?.Resources;
                if (rd != null && rd.TryGetValue(key, out var v)) return v;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var av)) return av;
            throw new XamlParseException($"StaticResource not found for key {key}", where);
        }

        sealed class ServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider, IXmlLineInfoProvider
        {
            public ServiceProvider(object target, object property, object root, IXmlLineInfo line) { TargetObject = target; TargetProperty = property; RootObject = root; XmlLineInfo = line; }
            public object TargetObject { get; }
            public object TargetProperty { get; }
            public object RootObject { get; }
            public IXmlLineInfo XmlLineInfo { get; }
            public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
        }
    }

    /// <summary>Parses "{prefix:Name positional, Key=Value, Key={Nested ...}, Key='quoted, text'}".</summary>
    internal static class MarkupParser
    {
        internal sealed class Markup
        {
            public string Prefix;
            public string Name;
            public string Positional;
            public Dictionary<string, string> Named = new Dictionary<string, string>();
        }

        public static Markup Parse(string text, IXmlLineInfo where)
        {
            string s = text.Trim();
            if (!s.StartsWith("{") || !s.EndsWith("}")) throw new XamlParseException("Bad markup extension: " + text, where);
            s = s.Substring(1, s.Length - 2).Trim();
            int i = 0;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != ',') i++;
            string head = s.Substring(0, i);
            var m = new Markup();
            int colon = head.IndexOf(':');
            if (colon >= 0) { m.Prefix = head.Substring(0, colon); m.Name = head.Substring(colon + 1); } else m.Name = head;
            foreach (var part in SplitArgs(s.Substring(i), where))
            {
                int eq = IndexOfTopLevel(part, '=');
                if (eq < 0) { if (m.Positional != null) throw new XamlParseException("Only one positional argument is supported: " + text, where); m.Positional = Unquote(part); }
                else m.Named[part.Substring(0, eq).Trim()] = Unquote(part.Substring(eq + 1).Trim());
            }
            return m;
        }

        static string Unquote(string v)
        {
            v = v.Trim();
            if (v.Length >= 2 && (v[0] == '\'' && v[v.Length - 1] == '\'' || v[0] == '"' && v[v.Length - 1] == '"')) return v.Substring(1, v.Length - 2);
            return v;
        }

        static int IndexOfTopLevel(string s, char c)
        {
            int depth = 0; char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (quote != '\0') { if (ch == quote) quote = '\0'; continue; }
                if (ch == '\'' || ch == '"') quote = ch;
                else if (ch == '{') depth++;
                else if (ch == '}') depth--;
                else if (ch == c && depth == 0) return i;
            }
            return -1;
        }

        static IEnumerable<string> SplitArgs(string s, IXmlLineInfo where)
        {
            var parts = new List<string>();
            int depth = 0, start = 0; char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (quote != '\0') { if (ch == quote) quote = '\0'; continue; }
                if (ch == '\\' && i + 1 < s.Length) { i++; continue; }
                if (ch == '\'' || ch == '"') quote = ch;
                else if (ch == '{') depth++;
                else if (ch == '}') depth--;
                else if (ch == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts.Select(p => p.Trim()).Where(p => p.Length > 0);
        }
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }
}

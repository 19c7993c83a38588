// Stands in for Xamarin.Forms' Binding, BindingBase, IValueConverter and TemplateBinding-free path bindings:
// dotted paths with indexers, change tracking through INotifyPropertyChanged, converters, StringFormat, TwoWay write-back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        internal bool IsApplied { get; private protected set; }
        internal BindingMode GetRealizedMode(BindableProperty property) => Mode != BindingMode.Default ? Mode : property.DefaultBindingMode;
        internal abstract void Apply(BindableObject target, BindableProperty property);
        internal abstract void Unapply();
        internal abstract void WriteBack(BindableObject target, object value);
        internal abstract BindingBase Clone();
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        BindableObject target;
        BindableProperty property;
        readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)> subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }

        internal override BindingBase Clone() => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
            { TargetNullValue = TargetNullValue, FallbackValue = FallbackValue };

        object SourceObject => Source ?? target?.BindingContext;

        internal override void Apply(BindableObject target, BindableProperty property)
        {
            Unsubscribe();
            this.target = target; this.property = property; IsApplied = true;
            var mode = GetRealizedMode(property);
            object source = SourceObject;
            if (source == null) return;
            if (mode == BindingMode.OneWayToSource) { WriteBack(target, target.GetValue(property)); return; }
            object value = Evaluate(source, mode != BindingMode.OneTime, out bool ok);
            PushToTarget(ok ? value : FallbackValue ?? property.DefaultValue, ok);
        }

        void PushToTarget(object value, bool resolved)
        {
            if (resolved)
            {
                if (Converter != null) value = Converter.Convert(value, property.ReturnType, ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == null && TargetNullValue != null) value = TargetNullValue;
                if (StringFormat != null && value != null) value = string.Format(StringFormat, value);
            }
            target.SetValueFromBinding(property, value);
        }

        internal override void Unapply() { Unsubscribe(); IsApplied = false; }

        void Unsubscribe()
        {
            foreach (var (obj, h) in subscriptions) obj.PropertyChanged -= h;
            subscriptions.Clear();
        }

        static List<string> Parts(string path)
        {
            var parts = new List<string>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == SelfPath) return parts;
            foreach (var raw in path.Trim().Split('.'))
            {
                string p = raw.Trim();
                int b = p.IndexOf('[');
                if (b > 0) { parts.Add(p.Substring(0, b)); p = p.Substring(b); }
                if (p.Length > 0) parts.Add(p);
            }
            return parts;
        }

        object Evaluate(object source, bool track, out bool ok)
        {
            ok = true;
            object current = source;
            foreach (var part in Parts(Path))
            {
                if (current == null) { ok = false; return null; }
                if (track && current is INotifyPropertyChanged npc)
                {
                    string name = part.StartsWith("[") ? "Item" : part;
                    PropertyChangedEventHandler h = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName == "Item" + part)
                            MainThread.RunOrPost(() => { if (IsApplied && target != null) Apply(target, property); });
                    };
                    npc.PropertyChanged += h;
                    subscriptions.Add((npc, h));
                }
                if (!TryGet(current, part, out current)) { ok = false; return null; }
            }
            return current;
        }

        static bool TryGet(object obj, string part, out object value)
        {
            value = null;
            var type = obj.GetType();
            if (part.StartsWith("["))
            {
                string index = part.Trim('[', ']').Trim();
                if (obj is IList list && int.TryParse(index, out int i)) { if (i < 0 || i >= list.Count) return false; value = list[i]; return true; }
                if (obj is IDictionary dict) { value = dict.Contains(index) ? dict[index] : null; return true; }
                foreach (var pi in type.GetProperties())
                {
                    var ps = pi.GetIndexParameters();
                    if (ps.Length != 1) continue;
                    try { value = pi.GetValue(obj, new[] { Xaml.XamlValueConverter.ConvertTo(index, ps[0].ParameterType) }); return true; }
                    catch (FormatException) { }
                }
                return false;
            }
            var prop = type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
            if (prop != null && prop.GetIndexParameters().Length == 0) { value = prop.GetValue(obj); return true; }
            var field = type.GetField(part, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) { value = field.GetValue(obj); return true; }
            return false;
        }

        internal override void WriteBack(BindableObject target, object value)
        {
            object source = SourceObject;
            var parts = Parts(Path);
            if (source == null || parts.Count == 0) return;
            object owner = source;
            for (int i = 0; i < parts.Count - 1; i++)
                if (owner == null || !TryGet(owner, parts[i], out owner)) return;
            if (owner == null) return;
            string last = parts[parts.Count - 1];
            var prop = owner.GetType().GetProperty(last, BindingFlags.Public | BindingFlags.Instance);
            Type t = prop?.PropertyType ?? owner.GetType().GetField(last)?.FieldType;
            if (t == null) return;
            if (Converter != null) value = Converter.ConvertBack(value, t, ConverterParameter, CultureInfo.CurrentUICulture);
            object converted;
            try { converted = value == null || t.IsInstanceOfType(value) ? value : Xaml.XamlValueConverter.ConvertTo(value, t); }
            catch (FormatException) { return; }
            if (prop != null && prop.CanWrite) prop.SetValue(owner, converted);
            else owner.GetType().GetField(last)?.SetValue(owner, converted);
        }
    }
}

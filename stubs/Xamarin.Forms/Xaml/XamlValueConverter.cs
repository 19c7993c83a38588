// Stands in for Xamarin.Forms' type converters: turns XAML attribute text (and binding values) into the property's
// type: numbers, bools, enums, Color, Thickness, LayoutOptions, GridLength, Keyboard, ImageSource, Type, font sizes.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    public static class XamlValueConverter
    {
        public static object ConvertTo(object value, Type target)
        {
            if (value == null) return null;
            if (target.IsInstanceOfType(value)) return value;
            var underlying = Nullable.GetUnderlyingType(target);
            if (underlying != null)
            {
                if (value is string e && e.Length == 0) return null;
                return ConvertTo(value, underlying);
            }
            if (target == typeof(string)) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target == typeof(object)) return value;

            // implicit conversion operators (string -> ImageSource, double -> GridLength, ...)
            foreach (var m in target.GetMethods(BindingFlags.Public | BindingFlags.Static))
                if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == target)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m.Invoke(null, new[] { value });
                }

            if (value is string s) return FromString(s, target);
            if (target.IsEnum) return Enum.ToObject(target, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            throw new FormatException($"Cannot convert {value.GetType().Name} to {target.Name}");
        }

        static object FromString(string s, Type target)
        {
            string t = s.Trim();
            if (target == typeof(double))
            {
                if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
                if (Enum.TryParse(t, true, out NamedSize ns)) return Device.GetNamedSize(ns, (Type)null);
                throw new FormatException($"Cannot convert \"{s}\" to double");
            }
            if (target == typeof(bool)) return bool.Parse(t);
            if (target.IsEnum)
            {
                if (t.StartsWith(target.Name + ".")) t = t.Substring(target.Name.Length + 1);
                return Enum.Parse(target, t.Replace("|", ","), true);
            }
            if (target == typeof(Color)) return Color.Parse(t);
            if (target == typeof(Thickness)) return Thickness.Parse(t);
            if (target == typeof(GridLength)) return GridLength.Parse(t);
            if (target == typeof(Keyboard)) return Keyboard.Parse(t);
            if (target == typeof(LayoutOptions))
            {
                string n = t.StartsWith("LayoutOptions.") ? t.Substring(14) : t;
                var f = typeof(LayoutOptions).GetField(n, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (f == null) throw new FormatException("Not a LayoutOptions: " + s);
                return f.GetValue(null);
            }
            if (target == typeof(Type)) return XamlTypeResolver.ResolveTypeName(t, null) ?? throw new FormatException("Unknown type " + s);
            if (target == typeof(Uri)) return new Uri(t, UriKind.RelativeOrAbsolute);
            if (typeof(IConvertible).IsAssignableFrom(target)) return System.Convert.ChangeType(t, target, CultureInfo.InvariantCulture);
            var tc = TypeDescriptor.GetConverter(target);
            if (tc != null && tc.CanConvertFrom(typeof(string))) return tc.ConvertFromInvariantString(t);
            throw new FormatException($"Cannot convert \"{s}\" to {target.Name}");
        }
    }
}

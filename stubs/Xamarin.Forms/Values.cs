// Stands in for Xamarin.Forms' value types: Color, Thickness, LayoutOptions, GridLength, Keyboard and the enums.
using System;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public struct Color : IEquatable<Color>
    {
        readonly bool isDefault;
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); isDefault = false;
        }
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public Color(double value) : this(value, value, value, 1) { }
        Color(bool isDefault) { R = G = B = A = -1; this.isDefault = isDefault; }

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public static Color Default => new Color(true);
        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

        /// <summary>#RGB, #ARGB, #RRGGBB, #AARRGGBB (the leading # is optional).</summary>
        public static Color FromHex(string hex)
        {
            if (hex == null) return Default;
            string h = hex.Trim().TrimStart('#');
            int V(int i, int n) => int.Parse(h.Substring(i, n), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int D(int i) { int v = V(i, 1); return v * 16 + v; }
            switch (h.Length)
            {
                case 3: return FromRgb(D(0), D(1), D(2));
                case 4: return FromRgba(D(1), D(2), D(3), D(0));
                case 6: return FromRgb(V(0, 2), V(2, 2), V(4, 2));
                case 8: return FromRgba(V(2, 2), V(4, 2), V(6, 2), V(0, 2));
                default: return Default;
            }
        }

        public string ToHex() => isDefault ? "Default" : string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}",
            (int)Math.Round(A * 255), (int)Math.Round(R * 255), (int)Math.Round(G * 255), (int)Math.Round(B * 255));

        public Color MultiplyAlpha(double alpha) => new Color(R, G, B, A * alpha);

        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Green = FromRgb(0, 128, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color DarkGray = FromRgb(169, 169, 169);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color Navy = FromRgb(0, 0, 128);
        public static readonly Color Purple = FromRgb(128, 0, 128);
        public static readonly Color Accent = FromRgb(0x33, 0xB5, 0xE5);

        /// <summary>Parses what XAML writes: a colour name or a hex value.</summary>
        public static Color Parse(string text)
        {
            string s = text.Trim();
            if (s.StartsWith("#")) return FromHex(s);
            if (s.StartsWith("Color.")) s = s.Substring(6);
            var f = typeof(Color).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && f.FieldType == typeof(Color)) return (Color)f.GetValue(null);
            var p = typeof(Color).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p != null && p.PropertyType == typeof(Color)) return (Color)p.GetValue(null);
            if (s.Length == 3 || s.Length == 4 || s.Length == 6 || s.Length == 8) return FromHex(s);
            throw new FormatException("Not a colour: " + text);
        }

        public bool Equals(Color o) => isDefault == o.isDefault && R == o.R && G == o.G && B == o.B && A == o.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(isDefault, R, G, B, A);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => ToHex();
    }

    public struct Thickness : IEquatable<Thickness>
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public static implicit operator Thickness(double uniform) => new Thickness(uniform);

        public static Thickness Parse(string text)
        {
            var parts = text.Split(',');
            double P(int i) => double.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            switch (parts.Length)
            {
                case 1: return new Thickness(P(0));
                case 2: return new Thickness(P(0), P(1));
                case 4: return new Thickness(P(0), P(1), P(2), P(3));
                default: throw new FormatException("Not a thickness: " + text);
            }
        }
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
        public static implicit operator GridLength(double absolute) => new GridLength(absolute);

        /// <summary>"Auto", "*", "2*" or a number.</summary>
        public static GridLength Parse(string text)
        {
            string s = text.Trim();
            if (s.Equals("auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (s == "*") return Star;
            if (s.EndsWith("*")) return new GridLength(double.Parse(s.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
        }
        public override string ToString() => IsAuto ? "Auto" : IsStar ? Value + "*" : Value.ToString(CultureInfo.InvariantCulture);
    }

    public class Keyboard
    {
        readonly string name;
        Keyboard(string name) { this.name = name; }
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Url { get; } = new Keyboard("Url");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Plain { get; } = new Keyboard("Plain");

        public static Keyboard Parse(string text)
        {
            string s = text.Trim();
            if (s.StartsWith("Keyboard.")) s = s.Substring(9);
            var p = typeof(Keyboard).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p == null) throw new FormatException("Not a keyboard: " + text);
            return (Keyboard)p.GetValue(null);
        }
        public override string ToString() => name;
    }

    public enum NamedSize { Default, Micro, Small, Medium, Large }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both }
    public enum SeparatorVisibility { Default, None }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ToolbarItemOrder { Default, Primary, Secondary }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, All = 7 }
}

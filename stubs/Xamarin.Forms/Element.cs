// Stands in for Xamarin.Forms' Element, VisualElement and View: the parent chain, name scopes (FindByName),
// inherited BindingContext, Style (explicit and implicit) and {DynamicResource} look-ups through the resource chain.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public interface IElementController { }

    public abstract class Element : BindableObject, IElementController
    {
        Element parent;
        readonly Dictionary<BindableProperty, (string key, bool fromStyle)> dynamicResources = new Dictionary<BindableProperty, (string key, bool fromStyle)>();
        internal Dictionary<string, object> NameScope;   // set on the root of a XAML file

        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element), null);
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }
        public string AutomationId { get; set; }
        public Guid Id { get; } = Guid.NewGuid();

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                OnPropertyChanging(nameof(Parent));
                parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>The elements this one holds (content, children, cells, toolbar items): used for BindingContext inheritance and the console.</summary>
        internal virtual IEnumerable<Element> LogicalChildrenInternal => Enumerable.Empty<Element>();

        protected virtual void OnParentSet()
        {
            ApplyImplicitStyleAndResources();
        }

        internal void ApplyImplicitStyleAndResources()
        {
            RefreshDynamicResources();
            (this as VisualElement)?.ApplyImplicitStyle();
            foreach (var child in LogicalChildrenInternal.ToList()) child.ApplyImplicitStyleAndResources();
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildrenInternal.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        protected void OnChildAdded(Element child)
        {
            if (child == null) return;
            child.Parent = this;
        }

        protected void OnChildRemoved(Element child)
        {
            if (child != null && child.Parent == this) child.Parent = null;
        }

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (e.NameScope != null && e.NameScope.TryGetValue(name, out var found)) return found;
            return null;
        }

        // ---- resources ----
        internal virtual ResourceDictionary OwnResources => null;

        internal bool TryFindResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var rd = e.OwnResources;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            var app = Application.Current;
            if (app != null && app.Resources != null && app.Resources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key, false);

        /// <summary>Follows the resource <paramref name="key"/>; a style's setter sets it at style precedence.</summary>
        internal void SetDynamicResource(BindableProperty property, string key, bool fromStyle)
        {
            if (dynamicResources.Count == 0) ResourceDictionary.AnyValueChanged += OnAnyResourceChanged;
            dynamicResources[property] = (key, fromStyle);
            ApplyDynamicResource(property, key, fromStyle);
        }

        public void RemoveDynamicResource(BindableProperty property) => dynamicResources.Remove(property);

        internal void RemoveStyleDynamicResource(BindableProperty property)
        {
            if (dynamicResources.TryGetValue(property, out var d) && d.fromStyle) dynamicResources.Remove(property);
        }

        void OnAnyResourceChanged(object sender, string key)
        {
            foreach (var kv in dynamicResources.ToList())
                if (key == null || kv.Value.key == key) ApplyDynamicResource(kv.Key, kv.Value.key, kv.Value.fromStyle);
        }

        void RefreshDynamicResources()
        {
            foreach (var kv in dynamicResources.ToList()) ApplyDynamicResource(kv.Key, kv.Value.key, kv.Value.fromStyle);
        }

        void ApplyDynamicResource(BindableProperty property, string key, bool fromStyle)
        {
            if (!TryFindResource(key, out var value)) return;      // not (yet) defined: keep the current value, as Xamarin.Forms does
            if (property == VisualElement.StyleProperty) { ((VisualElement)this).Style = value as Style; return; }
            if (fromStyle) SetValueFromStyle(property, value); else SetValue(property, value);
        }
    }

    public class VisualElement : Element
    {
        ResourceDictionary resources;
        Style appliedStyle;
        bool styleFromImplicit;

        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
            propertyChanged: (b, o, n) => ((VisualElement)b).OnStyleChanged((Style)n, false));

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public double Width => WidthRequest;
        public double Height => HeightRequest;
        public bool IsFocused { get; private set; }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set { resources = value; ApplyImplicitStyleAndResources(); }
        }
        internal override ResourceDictionary OwnResources => resources;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;

        public bool Focus() { IsFocused = true; Focused?.Invoke(this, new FocusEventArgs(this, true)); return true; }
        public void Unfocus() { if (!IsFocused) return; IsFocused = false; Unfocused?.Invoke(this, new FocusEventArgs(this, false)); }

        public INavigation Navigation
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Page p && p.NavigationProxy != null) return p.NavigationProxy;
                return Application.Current?.Navigation;
            }
        }

        void OnStyleChanged(Style style, bool implicitStyle)
        {
            appliedStyle?.UnApply(this);
            appliedStyle = style;
            styleFromImplicit = implicitStyle && style != null;
            style?.Apply(this);
        }

        internal void ApplyImplicitStyle()
        {
            if (IsSet(StyleProperty) && !styleFromImplicit) return;
            for (Type t = GetType(); t != null && typeof(VisualElement).IsAssignableFrom(t); t = t.BaseType)
            {
                if (TryFindResource(t.FullName, out var v) && v is Style s && (t == GetType() || s.ApplyToDerivedTypes))
                {
                    if (appliedStyle != s) OnStyleChanged(s, true);
                    return;
                }
            }
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

        readonly ObservableCollection<IGestureRecognizer> gestureRecognizers = new ObservableCollection<IGestureRecognizer>();
        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers;

        public View()
        {
            gestureRecognizers.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (var g in e.NewItems.OfType<Element>()) OnChildAdded(g);
            };
        }

        internal override IEnumerable<Element> LogicalChildrenInternal => gestureRecognizers.OfType<Element>();
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);

        public System.Windows.Input.ICommand Command { get => (System.Windows.Input.ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler Tapped;

        public TapGestureRecognizer() { }
        public TapGestureRecognizer(Action<View> tappedCallback) { Tapped += (s, e) => tappedCallback((View)s); }

        /// <summary>What a finger does: run the command (when it can) and raise Tapped with the tapped view as sender.</summary>
        internal void SendTapped(View sender)
        {
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) { Parameter = parameter; }
        public object Parameter { get; }
    }
}

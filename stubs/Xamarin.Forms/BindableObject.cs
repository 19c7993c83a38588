// Stands in for Xamarin.Forms' bindable-property system: BindableObject, BindableProperty (with attached properties),
// value precedence (local value over style over default), property-changed callbacks and inherited BindingContext.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; }
        public bool IsAttached { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingMode mode,
            ValidateValueDelegate validate, BindingPropertyChangedDelegate changed, BindingPropertyChangingDelegate changing,
            CoerceValueDelegate coerce, CreateDefaultValueDelegate creator, bool readOnly, bool attached)
        {
            PropertyName = name; ReturnType = returnType; DeclaringType = declaringType;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            DefaultValue = defaultValue;
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            ValidateValue = validate; PropertyChanged = changed; PropertyChanging = changing; CoerceValue = coerce;
            DefaultValueCreator = creator; IsReadOnly = readOnly; IsAttached = attached;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, false);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false, true);

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindablePropertyKey(new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
                validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, true, false));

        /// <summary>Converts a value to the property's type the way a binding or a setter needs (numbers, strings, enums, nullables).</summary>
        internal object Convert(object value)
        {
            if (value == null) return ReturnType.IsValueType && Nullable.GetUnderlyingType(ReturnType) == null ? DefaultValue : null;
            if (ReturnType.IsInstanceOfType(value)) return value;
            return Xaml.XamlValueConverter.ConvertTo(value, ReturnType);
        }

        public override string ToString() => DeclaringType.Name + "." + PropertyName;
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property) { BindableProperty = property; }
        public BindableProperty BindableProperty { get; }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        sealed class Slot
        {
            public object Value;
            public bool HasLocal;
            public object StyleValue;
            public bool HasStyle;
            public BindingBase Binding;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        object bindingContext;
        bool bindingContextSetLocally;

        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null);

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => bindingContext;
            set { bindingContextSetLocally = value != null; SetBindingContextCore(value); }
        }

        void SetBindingContextCore(object value)
        {
            if (ReferenceEquals(bindingContext, value)) return;
            OnPropertyChanging(nameof(BindingContext));
            bindingContext = value;
            foreach (var kv in new List<KeyValuePair<BindableProperty, Slot>>(slots))
                if (kv.Value.Binding != null) kv.Value.Binding.Apply(this, kv.Key);
            OnBindingContextChanged();
            OnPropertyChanged(nameof(BindingContext));
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || bindable.bindingContextSetLocally) return;
            bindable.SetBindingContextCore(value);
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        public object GetValue(BindableProperty property)
        {
            if (property == BindingContextProperty) return bindingContext;
            if (slots.TryGetValue(property, out var s))
            {
                if (s.HasLocal) return s.Value;
                if (s.HasStyle) return s.StyleValue;
            }
            if (property.DefaultValueCreator != null)
            {
                var created = property.DefaultValueCreator(this);
                GetSlot(property).Value = created; GetSlot(property).HasLocal = true;
                return created;
            }
            return property.DefaultValue;
        }

        Slot GetSlot(BindableProperty p)
        {
            if (!slots.TryGetValue(p, out var s)) slots[p] = s = new Slot();
            return s;
        }

        public bool IsSet(BindableProperty property) => slots.TryGetValue(property, out var s) && (s.HasLocal || s.HasStyle);

        public void SetValue(BindableProperty property, object value)
        {
            if (property.IsReadOnly) throw new InvalidOperationException(property + " is read-only");
            SetValueCore(property, value, fromBinding: false, fromStyle: false);
        }

        public void SetValue(BindablePropertyKey key, object value) => SetValueCore(key.BindableProperty, value, false, false);

        internal void SetValueFromBinding(BindableProperty property, object value) => SetValueCore(property, value, true, false);
        internal void SetValueFromStyle(BindableProperty property, object value) => SetValueCore(property, value, false, true);

        void SetValueCore(BindableProperty property, object value, bool fromBinding, bool fromStyle)
        {
            if (property == BindingContextProperty) { BindingContext = value; return; }
            value = property.Convert(value);
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException("Value is an invalid value for " + property.PropertyName, nameof(value));
            object old = GetValue(property);
            var slot = GetSlot(property);
            if (fromStyle)
            {
                slot.StyleValue = value; slot.HasStyle = true;
                if (slot.HasLocal) return;
            }
            else
            {
                slot.Value = value; slot.HasLocal = true;
                // A local value replaces a OneWay binding, as in Xamarin.Forms; TwoWay bindings write it back.
                if (!fromBinding && slot.Binding != null)
                {
                    var mode = slot.Binding.GetRealizedMode(property);
                    if (mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource) slot.Binding.WriteBack(this, value);
                    else if (slot.Binding is Binding) { slot.Binding.Unapply(); slot.Binding = null; }
                }
            }
            if (Equals(old, value)) return;
            property.PropertyChanging?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        internal void ClearStyleValue(BindableProperty property)
        {
            if (!slots.TryGetValue(property, out var s) || !s.HasStyle) return;
            object old = GetValue(property);
            s.HasStyle = false; s.StyleValue = null;
            object now = GetValue(property);
            if (!Equals(old, now)) { property.PropertyChanged?.Invoke(this, old, now); OnPropertyChanged(property.PropertyName); }
        }

        public void ClearValue(BindableProperty property)
        {
            if (!slots.TryGetValue(property, out var s) || !s.HasLocal) return;
            object old = GetValue(property);
            s.HasLocal = false; s.Value = null;
            object now = GetValue(property);
            if (!Equals(old, now)) { property.PropertyChanged?.Invoke(this, old, now); OnPropertyChanged(property.PropertyName); }
        }

        public void ClearValue(BindablePropertyKey key) => ClearValue(key.BindableProperty);

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var slot = GetSlot(targetProperty);
            slot.Binding?.Unapply();
            if (binding.IsApplied) binding = binding.Clone();
            slot.Binding = binding;
            binding.Apply(this, targetProperty);
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (slots.TryGetValue(property, out var s) && s.Binding != null) { s.Binding.Unapply(); s.Binding = null; }
        }

        internal BindingBase GetBinding(BindableProperty property) => slots.TryGetValue(property, out var s) ? s.Binding : null;

        protected void ApplyBindings()
        {
            foreach (var kv in new List<KeyValuePair<BindableProperty, Slot>>(slots))
                kv.Value.Binding?.Apply(this, kv.Key);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
    }
}

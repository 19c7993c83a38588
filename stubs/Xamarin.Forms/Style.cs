// Stands in for Xamarin.Forms' Style, Setter and ResourceDictionary (keyed and implicit styles, merged dictionaries,
// change notification for {DynamicResource}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType)); }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }

        IEnumerable<Setter> AllSetters()
        {
            var chain = new List<Style>();
            for (var s = this; s != null; s = s.BasedOn) chain.Insert(0, s);
            return chain.SelectMany(s => s.Setters);
        }

        internal void Apply(BindableObject target)
        {
            if (!TargetType.IsInstanceOfType(target))
                throw new InvalidOperationException($"Style TargetType {TargetType.FullName} is not compatible with element target type {target.GetType().FullName}");
            foreach (var setter in AllSetters()) setter.Apply(target);
        }

        internal void UnApply(BindableObject target)
        {
            foreach (var setter in AllSetters())
            {
                if (setter.Property == null) continue;
                (target as Element)?.RemoveStyleDynamicResource(setter.Property);
                target.ClearStyleValue(setter.Property);
            }
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null) return;
            if (Value is DynamicResource dr && target is Element e)
            {
                e.SetDynamicResource(Property, dr.Key, fromStyle: true);
                return;
            }
            if (Value is BindingBase b) { target.SetBinding(Property, b); return; }
            target.SetValueFromStyle(Property, Value);
        }
    }

    /// <summary>What {DynamicResource key} stands for inside a Setter.</summary>
    public sealed class DynamicResource
    {
        public DynamicResource(string key) { Key = key; }
        public string Key { get; }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new Dictionary<string, object>();

        /// <summary>Raised when any dictionary's value changes (key) or a dictionary is merged (null): {DynamicResource} listens.</summary>
        internal static event EventHandler<string> AnyValueChanged;
        public event EventHandler ValuesChanged;

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();
        public ResourceDictionary MergedWith { get; set; }

        void Changed(string key)
        {
            ValuesChanged?.Invoke(this, EventArgs.Empty);
            AnyValueChanged?.Invoke(this, key);
        }

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set { inner[key] = value; Changed(key); }
        }

        public bool TryGetValue(string key, out object value)
        {
            if (inner.TryGetValue(key, out value)) return true;
            foreach (var m in MergedDictionaries.Reverse()) if (m.TryGetValue(key, out value)) return true;
            if (MergedWith != null && MergedWith.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public void Add(string key, object value)
        {
            if (inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            inner.Add(key, value);
            Changed(key);
        }

        /// <summary>An implicit style: keyed by its target type's full name.</summary>
        public void Add(Style style)
        {
            Add(style.TargetType.FullName, style);
        }

        public void Add(ResourceDictionary mergedResourceDictionary) { MergedDictionaries.Add(mergedResourceDictionary); Changed(null); }

        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) { bool r = inner.Remove(key); if (r) Changed(key); return r; }
        public void Clear() { inner.Clear(); Changed(null); }
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

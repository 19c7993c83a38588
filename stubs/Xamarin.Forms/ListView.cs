// Stands in for Xamarin.Forms' ListView, cells (Cell, ViewCell, TextCell, ImageCell, SwitchCell, EntryCell) and
// templates (DataTemplate, DataTemplateSelector): one cell per item, made from the template with the item as its
// BindingContext, re-made when the items source or its collection changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        readonly Func<object> loadTemplate;
        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }
        public DataTemplate(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            loadTemplate = () => Activator.CreateInstance(type);
        }

        internal Func<object> LoadTemplate { get; set; }
        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();
        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
        public void SetValue(BindableProperty property, object value) => Values[property] = value;

        public object CreateContent()
        {
            var f = loadTemplate ?? LoadTemplate;
            if (f == null) throw new InvalidOperationException("The DataTemplate has no content.");
            var content = f();
            if (content is BindableObject b)
            {
                foreach (var kv in Values) b.SetValue(kv.Key, kv.Value);
                foreach (var kv in Bindings) b.SetBinding(kv.Key, kv.Value.Clone());
            }
            return content;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            if (t is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return t;
        }
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public const int DefaultCellHeight = 40;
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        public double RenderHeight => Height;
        public bool HasContextActions => ContextActions.Count > 0;
        public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();
        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
        internal void SendTapped() => OnTapped();
        internal void SendAppearing() => OnAppearing();
        internal void SendDisappearing() => OnDisappearing();
        public void ForceUpdateSize() { }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View view;
        public View View
        {
            get => view;
            set
            {
                if (view == value) return;
                OnPropertyChanging(nameof(View));
                if (view != null) OnChildRemoved(view);
                view = value;
                if (view != null) OnChildAdded(view);
                OnPropertyChanged(nameof(View));
                ConsoleScreen.Changed();
            }
        }
        internal override IEnumerable<Element> LogicalChildrenInternal => view == null ? Enumerable.Empty<Element>() : new Element[] { view };
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        protected override void OnTapped()
        {
            base.OnTapped();
            var c = Command;
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
        }
    }

    public class ImageCell : TextCell
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageCell), null);
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    }

    public class SwitchCell : Cell
    {
        public static readonly BindableProperty OnProperty = BindableProperty.Create(nameof(On), typeof(bool), typeof(SwitchCell), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SwitchCell)b).OnChanged?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SwitchCell), null);
        public bool On { get => (bool)GetValue(OnProperty); set => SetValue(OnProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public event EventHandler<ToggledEventArgs> OnChanged;
    }

    public class EntryCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EntryCell), null, BindingMode.TwoWay);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(EntryCell), null);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EntryCell), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Keyboard Keyboard { get; set; } = Keyboard.Default;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) : this(group, item, -1) { }
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) : this(selectedItem, -1) { }
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ListView : View, IElementConfiguration<ListView>
    {
        PlatformConfigurationRegistry<ListView> platformConfigurations;
        public IPlatformElementConfiguration<T, ListView> On<T>() where T : IConfigPlatform
            => (platformConfigurations ?? (platformConfigurations = new PlatformConfigurationRegistry<ListView>(this))).On<T>();

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).Rebuild());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOf(n))));
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);

        readonly List<Cell> cells = new List<Cell>();
        readonly List<object> items = new List<object>();
        INotifyCollectionChanged observed;

        public ListView() { }
        public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public ListViewCachingStrategy CachingStrategy { get; set; }
        public object Header { get; set; }
        public object Footer { get; set; }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler Refreshing;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;

        public void BeginRefresh() { IsRefreshing = true; Refreshing?.Invoke(this, EventArgs.Empty); var c = RefreshCommand; if (c != null && c.CanExecute(null)) c.Execute(null); }
        public void EndRefresh() => IsRefreshing = false;
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }

        /// <summary>The rows as made from the template (for the console).</summary>
        internal IReadOnlyList<Cell> Cells => cells;
        internal IReadOnlyList<object> Items => items;
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(cells);

        int IndexOf(object item) => item == null ? -1 : items.IndexOf(item);

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (observed != null) observed.CollectionChanged -= OnCollectionChanged;
            observed = newValue as INotifyCollectionChanged;
            if (observed != null) observed.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => MainThread.RunOrPost(Rebuild);

        void Rebuild()
        {
            foreach (var c in cells) { c.SendDisappearing(); if (c.Parent == this) c.Parent = null; }
            cells.Clear();
            items.Clear();
            if (ItemsSource != null) foreach (var item in ItemsSource) items.Add(item);
            foreach (var item in items) cells.Add(CreateCell(item));
            for (int i = 0; i < cells.Count; i++) { cells[i].SendAppearing(); ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(items[i])); }
            ConsoleScreen.Changed();
        }

        Cell CreateCell(object item)
        {
            var template = ItemTemplate;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, this);
            Cell cell;
            if (template == null) cell = new TextCell { Text = item?.ToString() };
            else
            {
                var content = template.CreateContent();
                cell = content as Cell ?? throw new InvalidOperationException("The ListView's ItemTemplate must make a Cell, not " + content?.GetType().Name);
            }
            cell.Parent = this;
            cell.BindingContext = item;
            return cell;
        }

        /// <summary>What a finger on row <paramref name="index"/> does: select the item, tap the cell, raise ItemTapped.</summary>
        public void SendItemTapped(int index)
        {
            if (index < 0 || index >= items.Count) throw new ArgumentOutOfRangeException(nameof(index));
            var item = items[index];
            var cell = cells[index];
            if (!cell.IsEnabled) return;
            SelectedItem = item;
            cell.SendTapped();
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item) { Item = item; }
        public object Item { get; }
    }
}

// Stands in for Xamarin.Forms' layouts: Layout, Layout<T>, StackLayout, Grid (definitions, attached Row/Column/
// spans, Children.Add forms), ScrollView, ContentView, Frame, RelativeLayout and AbsoluteLayout. Nothing is measured:
// the console shows the tree in order (Grid children by row, then column).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public event EventHandler LayoutChanged;
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        public void RaiseChild(View view) { }
        public void LowerChild(View view) { }
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }

        /// <summary>The children in the order the console shows them.</summary>
        internal virtual IEnumerable<View> VisualChildren => LogicalChildrenInternal.OfType<View>();
    }

    /// <summary>A child list that parents what is added to it.</summary>
    public class ElementList<T> : ObservableCollection<T> where T : Element
    {
        readonly Element owner;
        internal ElementList(Element owner) { this.owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            item.Parent = owner;
            ConsoleScreen.Changed();
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item.Parent == owner) item.Parent = null;
            ConsoleScreen.Changed();
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            if (old.Parent == owner) old.Parent = null;
            item.Parent = owner;
        }

        protected override void ClearItems()
        {
            foreach (var item in this) if (item.Parent == owner) item.Parent = null;
            base.ClearItems();
            ConsoleScreen.Changed();
        }
    }

    [ContentProperty(nameof(Children))]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementList<T> children;
        protected Layout() { children = CreateChildren(); }
        internal virtual ElementList<T> CreateChildren() => new ElementList<T>(this);
        public IList<T> Children => children;
        internal ElementList<T> ChildList => children;
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(children);
        protected virtual void OnAdded(T view) { }
        protected virtual void OnRemoved(T view) { }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);
        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0, validateValue: (b, v) => (int)v >= 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1, validateValue: (b, v) => (int)v >= 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        RowDefinitionCollection rows = new RowDefinitionCollection();
        ColumnDefinitionCollection columns = new ColumnDefinitionCollection();
        public RowDefinitionCollection RowDefinitions { get => rows; set => rows = value ?? new RowDefinitionCollection(); }
        public ColumnDefinitionCollection ColumnDefinitions { get => columns; set => columns = value ?? new ColumnDefinitionCollection(); }

        public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
        public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);

        public new IGridList<View> Children => (IGridList<View>)ChildList;
        internal override ElementList<View> CreateChildren() => new GridElementList(this);

        /// <summary>Row by row, then column by column; children in one cell keep their order.</summary>
        internal override IEnumerable<View> VisualChildren => ChildList.Select((v, i) => (v, i))
            .OrderBy(t => GetRow(t.v)).ThenBy(t => GetColumn(t.v)).ThenBy(t => t.i).Select(t => t.v);

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(View view);
            void AddHorizontal(IEnumerable<View> views);
            void AddVertical(View view);
            void AddVertical(IEnumerable<View> views);
        }

        sealed class GridElementList : ElementList<View>, IGridList<View>
        {
            readonly Grid grid;
            public GridElementList(Grid grid) : base(grid) { this.grid = grid; }

            public void Add(View view, int left, int top)
            {
                if (left < 0) throw new ArgumentOutOfRangeException(nameof(left));
                if (top < 0) throw new ArgumentOutOfRangeException(nameof(top));
                SetRow(view, top); SetColumn(view, left); SetRowSpan(view, 1); SetColumnSpan(view, 1);
                Add(view);
            }

            public void Add(View view, int left, int right, int top, int bottom)
            {
                if (left < 0) throw new ArgumentOutOfRangeException(nameof(left));
                if (top < 0) throw new ArgumentOutOfRangeException(nameof(top));
                if (left >= right) throw new ArgumentOutOfRangeException(nameof(right));
                if (top >= bottom) throw new ArgumentOutOfRangeException(nameof(bottom));
                SetRow(view, top); SetColumn(view, left); SetRowSpan(view, bottom - top); SetColumnSpan(view, right - left);
                Add(view);
            }

            int Rows => Math.Max(grid.RowDefinitions.Count, this.Select(v => GetRow(v) + GetRowSpan(v)).DefaultIfEmpty(0).Max());
            int Columns => Math.Max(grid.ColumnDefinitions.Count, this.Select(v => GetColumn(v) + GetColumnSpan(v)).DefaultIfEmpty(0).Max());

            public void AddHorizontal(View view) { int c = this.Count == 0 ? 0 : Columns; Add(view, c, c + 1, 0, Math.Max(1, Rows)); }
            public void AddHorizontal(IEnumerable<View> views) { foreach (var v in views.ToList()) AddHorizontal(v); }
            public void AddVertical(View view) { int r = this.Count == 0 ? 0 : Rows; Add(view, 0, Math.Max(1, Columns), r, r + 1); }
            public void AddVertical(IEnumerable<View> views) { foreach (var v in views.ToList()) AddVertical(v); }
        }
    }

    public class AbsoluteLayout : Layout<View> { }

    public abstract class Constraint
    {
        internal abstract double Compute(RelativeLayout parent);
        public static Constraint Constant(double size) => new Fixed(size);
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Relative(measure);
        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure) => new Relative(p => measure(p, view));
        sealed class Fixed : Constraint { readonly double v; public Fixed(double v) { this.v = v; } internal override double Compute(RelativeLayout p) => v; }
        sealed class Relative : Constraint { readonly Func<RelativeLayout, double> f; public Relative(Func<RelativeLayout, double> f) { this.f = f; } internal override double Compute(RelativeLayout p) => f(p); }
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);

        public new IRelativeList<View> Children => (IRelativeList<View>)ChildList;
        internal override ElementList<View> CreateChildren() => new RelativeElementList(this);

        public interface IRelativeList<T> : IList<T> where T : View
        {
            void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
        }

        sealed class RelativeElementList : ElementList<View>, IRelativeList<View>
        {
            public RelativeElementList(RelativeLayout owner) : base(owner) { }
            public void Add(View view, Constraint x = null, Constraint y = null, Constraint w = null, Constraint h = null)
            {
                view.SetValue(XConstraintProperty, x); view.SetValue(YConstraintProperty, y);
                view.SetValue(WidthConstraintProperty, w); view.SetValue(HeightConstraintProperty, h);
                base.Add(view);
            }
        }
    }

    [ContentProperty(nameof(Content))]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => { var c = (ContentView)b; c.OnChildRemoved((View)o); c.OnChildAdded((View)n); ConsoleScreen.Changed(); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(Content == null ? new Element[0] : new Element[] { Content });
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public Color OutlineColor { get => (Color)GetValue(OutlineColorProperty); set => SetValue(OutlineColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Frame() { Padding = new Thickness(20); }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) => { var c = (ScrollView)b; c.OnChildRemoved((View)o); c.OnChildAdded((View)n); ConsoleScreen.Changed(); });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }
        public event EventHandler<ScrolledEventArgs> Scrolled;
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(Content == null ? new Element[0] : new Element[] { Content });

        public System.Threading.Tasks.Task ScrollToAsync(double x, double y, bool animated)
        {
            ScrollX = x; ScrollY = y; Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return System.Threading.Tasks.Task.CompletedTask;
        }
        public System.Threading.Tasks.Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => System.Threading.Tasks.Task.CompletedTask;
    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
        public double ScrollX { get; }
        public double ScrollY { get; }
    }
}

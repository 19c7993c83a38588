using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS
{
    /// <summary>
    /// A row of segments of which one is selected: the selected segment is drawn in SelectedColor with TintColor
    /// text, the others the other way round. Tapping a segment selects it and raises SelectedSegmentChanged.
    /// </summary>
    public class SegmentControl : StackLayout
    {
        private readonly List<Button> segments = new List<Button>();
        private int selectedSegment = -1;
        private Color tintColor = Color.White;
        private Color selectedColor = Color.Blue;
        private Color borderColor = Color.Gray;
        private Color segmentBorderColor = Color.Gray;

        public SegmentControl()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Spacing = 0;
            Padding = new Thickness(1);
        }

        public event EventHandler<int> SelectedSegmentChanged;

        public Color TintColor { get { return tintColor; } set { tintColor = value; UpdateColors(); } }
        public Color SelectedColor { get { return selectedColor; } set { selectedColor = value; UpdateColors(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; UpdateColors(); } }
        public Color SegmentBorderColor { get { return segmentBorderColor; } set { segmentBorderColor = value; UpdateColors(); } }

        public int SelectedSegment
        {
            get { return selectedSegment; }
            set
            {
                if (value < 0 || value >= segments.Count || value == selectedSegment)
                    return;
                selectedSegment = value;
                UpdateColors();
                SelectedSegmentChanged?.Invoke(this, value);
            }
        }

        public void AddSegment(string text)
        {
            int index = segments.Count;
            var segment = new Button
            {
                Text = text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderWidth = 1,
                BorderRadius = 0
            };
            segment.Clicked += (sender, e) => SelectedSegment = index;
            segments.Add(segment);
            Children.Add(segment);
            UpdateColors();
        }

        private void UpdateColors()
        {
            BackgroundColor = borderColor;
            for (int i = 0; i < segments.Count; i++)
            {
                bool selected = i == selectedSegment;
                segments[i].BackgroundColor = selected ? selectedColor : tintColor;
                segments[i].TextColor = selected ? tintColor : selectedColor;
                segments[i].BorderColor = segmentBorderColor;
            }
        }
    }
}

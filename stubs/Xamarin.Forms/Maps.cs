// Stands in for Xamarin.Forms.Maps: Map (type, region, pins), Pin, PinType, Position, MapSpan, Distance, MapType.
// There are no tiles: the console shows the map's type, its region and its pins.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street, Satellite, Hybrid }
    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public bool Equals(Position o) => Latitude == o.Latitude && Longitude == o.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0.00000},{1:0.00000}", Latitude, Longitude);
    }

    public struct Distance : IEquatable<Distance>
    {
        const double MetersPerMile = 1609.344;
        const double MetersPerKilometer = 1000.0;
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Miles => Meters / MetersPerMile;
        public double Kilometers => Meters / MetersPerKilometer;
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * MetersPerKilometer);
        public bool Equals(Distance o) => Meters == o.Meters;
        public override bool Equals(object obj) => obj is Distance d && Equals(d);
        public override int GetHashCode() => Meters.GetHashCode();
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 40075.0;   // at the equator
        const double MinimumRangeDegrees = 0.001 / (EarthCircumferenceKm / 360.0);

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumRangeDegrees), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumRangeDegrees), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => new Distance(1000 * Math.Min(LatitudeDegrees * EarthCircumferenceKm / 360.0,
            LongitudeDegrees * EarthCircumferenceKm / 360.0 * Math.Cos(Center.Latitude * Math.PI / 180)) / 2);

        /// <summary>The span whose half-height and half-width is the radius, as Xamarin.Forms computes it.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latDegrees = 2 * radius.Kilometers / (EarthCircumferenceKm / 360.0);
            double circumferenceAtLat = Math.Cos(center.Latitude * Math.PI / 180) * EarthCircumferenceKm;
            double lonDegrees = circumferenceAtLat <= 0 ? 180 : 2 * radius.Kilometers / (circumferenceAtLat / 360.0);
            return new MapSpan(center, latDegrees, lonDegrees);
        }

        public MapSpan WithZoom(double zoomFactor) => new MapSpan(Center, LatitudeDegrees / zoomFactor, LongitudeDegrees / zoomFactor);
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Generic);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), null);
        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public event EventHandler Clicked;
        public bool SendTap() { Clicked?.Invoke(this, EventArgs.Empty); return Clicked != null; }
    }

    public class Map : View, IConsoleElement, IConsoleListable
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty HasScrollEnabledProperty = BindableProperty.Create(nameof(HasScrollEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);

        readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

        public Map() { pins.CollectionChanged += (s, e) => ConsoleScreen.Changed(); }
        public Map(MapSpan region) : this() { MoveToRegion(region); }

        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool HasScrollEnabled { get => (bool)GetValue(HasScrollEnabledProperty); set => SetValue(HasScrollEnabledProperty, value); }
        public bool HasZoomEnabled { get => (bool)GetValue(HasZoomEnabledProperty); set => SetValue(HasZoomEnabledProperty, value); }
        public IList<Pin> Pins => pins;
        public MapSpan VisibleRegion { get; private set; }
        public MapSpan LastMoveToRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            LastMoveToRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }

        string IConsoleElement.ConsoleKind => "Map";
        string IConsoleElement.ConsoleText
        {
            get
            {
                string region = VisibleRegion == null ? "no region" : string.Format(CultureInfo.InvariantCulture, "center {0}, radius {1:0.##} mi",
                    VisibleRegion.Center, VisibleRegion.Radius.Miles);
                return $"{MapType}, {region}{(IsShowingUser ? ", showing user" : "")}, {pins.Count} pin(s)";
            }
        }

        IList<string> IConsoleListable.ConsoleRows => pins.Select(p => $"{p.Label} ({p.Position}){(string.IsNullOrEmpty(p.Address) ? "" : " " + p.Address)}").ToList();
        void IConsoleListable.ConsoleTapRow(int index) => pins[index].SendTap();
    }
}

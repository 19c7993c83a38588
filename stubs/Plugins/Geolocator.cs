// Stand-in for Plugin.Geolocator (Xam.Plugin.Geolocator): the fix comes from SMARTADMS_GPS="lat,lon"
// (optionally ",accuracy" in metres); without it no location is available.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position ?? throw new ArgumentNullException(nameof(position));
        }

        public Position Position { get; }
    }

    /// <summary>Platform listener options (none matter to the stand-in).</summary>
    public class ListenerSettings
    {
    }

    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    internal sealed class GeolocatorImplementation : IGeolocator
    {
        private readonly object gate = new object();
        private Timer timer;
        private Position lastReported;
        private double minimumDistance;

        public event EventHandler<PositionEventArgs> PositionChanged;

        public double DesiredAccuracy { get; set; } = 100;

        public bool IsListening
        {
            get { lock (gate) return timer != null; }
        }

        public bool IsGeolocationAvailable => ReadFix() != null;

        public bool IsGeolocationEnabled => ReadFix() != null;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            token?.ThrowIfCancellationRequested();
            return Task.FromResult(ReadFix());
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            if (minimumTime < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(minimumTime));
            if (minimumDistance < 0)
                throw new ArgumentOutOfRangeException(nameof(minimumDistance));
            lock (gate)
            {
                if (timer != null)
                    throw new InvalidOperationException("This Geolocator is already listening");
                this.minimumDistance = minimumDistance;
                lastReported = null;
                TimeSpan period = minimumTime > TimeSpan.Zero ? minimumTime : TimeSpan.FromSeconds(1);
                timer = new Timer(_ => Tick(), null, TimeSpan.Zero, period);
            }
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            lock (gate)
            {
                if (timer == null)
                    return Task.FromResult(true);
                timer.Dispose();
                timer = null;
            }
            return Task.FromResult(true);
        }

        private void Tick()
        {
            Position fix = ReadFix();
            if (fix == null)
                return;
            lock (gate)
            {
                if (timer == null)
                    return;
                if (lastReported != null && DistanceInMetres(lastReported, fix) < minimumDistance)
                    return;
                lastReported = fix;
            }
            PositionChanged?.Invoke(this, new PositionEventArgs(fix));
        }

        /// <summary>The current fix from SMARTADMS_GPS, or null when it is unset or unreadable.</summary>
        private static Position ReadFix()
        {
            string value = Environment.GetEnvironmentVariable("SMARTADMS_GPS");
            if (string.IsNullOrWhiteSpace(value))
                return null;
            string[] parts = value.Split(',');
            if (parts.Length < 2 || parts.Length > 3)
                return null;
            if (!double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lat) ||
                !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lon) ||
                lat < -90 || lat > 90 || lon < -180 || lon > 180)
                return null;
            double accuracy = 0;
            if (parts.Length == 3 && !double.TryParse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out accuracy))
                return null;
            return new Position(lat, lon) { Accuracy = accuracy, Timestamp = DateTimeOffset.UtcNow };
        }

        private static double DistanceInMetres(Position a, Position b)
        {
            const double earthRadius = 6371000;
            double dLat = (b.Latitude - a.Latitude) * Math.PI / 180;
            double dLon = (b.Longitude - a.Longitude) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(a.Latitude * Math.PI / 180) * Math.Cos(b.Latitude * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * earthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }
}

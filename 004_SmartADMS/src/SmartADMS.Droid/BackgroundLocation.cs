using System;
using System.Threading;
using System.Threading.Tasks;
using com.alvitra.SmartADMS.Droid;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

[assembly: Xamarin.Forms.Dependency(typeof(BackgroundLocation))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Tracks the crew while it is clocked in: at every interval it takes a fix and logs it as a tracking
    /// point ("T") through App.SaveDeviceTracking, as a background location service does.</summary>
    public class BackgroundLocation : IBackgroundLocation
    {
        const int DefaultInterval = 900000;

        static readonly object gate = new object();
        static Timer timer;
        static double minimumDistance;
        static Position lastLogged;

        public static bool IsLogging { get { lock (gate) return timer != null; } }

        /// <summary>Starts logging every minTime ms (15 minutes when not given), skipping points closer than
        /// minDistance metres to the last one; a running log is restarted.</summary>
        public Task<bool> StartLogging(int? minTime, int? minDistance, int? accuracy = null)
        {
            int interval = minTime > 0 ? minTime.Value : DefaultInterval;
            if (accuracy > 0)
                CrossGeolocator.Current.DesiredAccuracy = accuracy.Value;
            lock (gate)
            {
                timer?.Dispose();
                minimumDistance = Math.Max(0, minDistance ?? 0);
                lastLogged = null;
                timer = new Timer(_ => LogPosition(), null, interval, interval);
            }
            return Task.FromResult(true);
        }

        public Task<bool> StopLogging()
        {
            lock (gate)
            {
                timer?.Dispose();
                timer = null;
            }
            return Task.FromResult(true);
        }

        static async void LogPosition()
        {
            try
            {
                Position position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(30));
                if (position == null || !IsLogging)
                    return;
                Position last;
                lock (gate) last = lastLogged;
                if (last != null && minimumDistance > 0 && Metres(last, position) < minimumDistance)
                    return;
                if (await App.SaveDeviceTracking("T", position.Latitude, position.Longitude))
                    lock (gate) lastLogged = position;
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Background location: " + e.Message);
            }
        }

        /// <summary>The great-circle distance between two fixes.</summary>
        static double Metres(Position a, Position b)
        {
            const double EarthRadius = 6371000;
            double lat1 = a.Latitude * Math.PI / 180, lat2 = b.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (b.Longitude - a.Longitude) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }
}

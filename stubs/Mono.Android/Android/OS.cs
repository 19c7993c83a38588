// Stands in for Android.OS: Build (the phone's make and Android version from devices.json "phone"), the main
// Looper with Handler/Message/Bundle (messages are handled in order on one background "main" thread, as on a
// phone), ParcelUuid and FileUriExposedException.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.App;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1, Base11, Cupcake, Donut, Eclair, Eclair01, EclairMr1, Froyo, Gingerbread, GingerbreadMr1,
        Honeycomb, HoneycombMr1, HoneycombMr2, IceCreamSandwich, IceCreamSandwichMr1, JellyBean, JellyBeanMr1,
        JellyBeanMr2, Kitkat, KitkatWatch, Lollipop, LollipopMr1, M, N, NMr1, O, OMr1, P, Q, R, S, SV2,
        Tiramisu, UpsideDownCake, VanillaIceCream
    }

    public static class Build
    {
        static string Phone(string name) => DeviceData.String(DeviceData.Section("phone"), name);

        public static string Manufacturer => Phone("manufacturer");
        public static string Model => Phone("model");
        public static string Product => Phone("product");

        public static class VERSION
        {
            public static string Release => Phone("release");
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)(int)DeviceData.Number(DeviceData.Section("phone"), "sdk");
        }
    }

    /// <summary>A message loop on its own thread; the main looper is the app's "UI" thread.</summary>
    public sealed class Looper
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper("main"));
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        Looper(string name)
        {
            new Thread(Loop) { IsBackground = true, Name = name }.Start();
        }

        public static Looper MainLooper => main.Value;

        internal void Enqueue(Action action) => queue.Add(action);

        void Loop()
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Unhandled exception on the main looper: " + e);
                }
            }
        }
    }

    public class Handler
    {
        readonly Looper looper;

        public Handler() : this(Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public virtual void HandleMessage(Message msg)
        {
        }

        public Message ObtainMessage(int what) => new Message { Target = this, What = what };

        public Message ObtainMessage(int what, int arg1, int arg2) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2 };

        public Message ObtainMessage(int what, int arg1, int arg2, object obj) => new Message { Target = this, What = what, Arg1 = arg1, Arg2 = arg2, Obj = obj };

        public bool SendMessage(Message msg)
        {
            msg.Target = this;
            looper.Enqueue(() => HandleMessage(msg));
            return true;
        }

        public bool Post(Action action)
        {
            looper.Enqueue(action);
            return true;
        }
    }

    public sealed class Message
    {
        Bundle data;

        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public object Obj { get; set; }
        public Handler Target { get; set; }

        public Bundle Data
        {
            get { return data ?? (data = new Bundle()); }
            set { data = value; }
        }

        public void SendToTarget() => Target.SendMessage(this);
    }

    public sealed class Bundle
    {
        readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public void PutString(string key, string value) => strings[key] = value;

        public string GetString(string key) => strings.TryGetValue(key, out var value) ? value : null;
    }

    public sealed class ParcelUuid
    {
        internal readonly Guid Uuid;

        internal ParcelUuid(Guid uuid)
        {
            Uuid = uuid;
        }

        /// <summary>Parses "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx"; throws on any other form, as java.util.UUID does.</summary>
        public static ParcelUuid FromString(string uuid) => new ParcelUuid(Guid.ParseExact(uuid, "D"));

        public override string ToString() => Uuid.ToString("D");
    }

    public class FileUriExposedException : Java.Lang.Exception
    {
        public FileUriExposedException(string message) : base(message)
        {
        }
    }
}

using System.Collections.Generic;
using Android.Runtime;
using Com.Starmicronics.Stario;
using Xunit;

namespace SmartADMS.Tests.StarIO
{
    // The ProxiPRNT callback through its invoker (001), both ways across the JNI stand-in.
    public class ProxiPRNTCallbackTests
    {
        sealed class Discoveries : Java.Lang.Object, IStarProxiPRNTManagerCallback
        {
            public readonly List<string> Found = new List<string>();
            public string Closest;

            public void OnClosestCashDrawerFound(string p0) { }
            public void OnClosestPrinterFound(string p0) => Closest = p0;
            public void OnPortDiscovered(string p0, StarProxiPRNTManagerCallbackStarDeviceType p1, string p2, int p3) =>
                Found.Add(p0 + " " + (p1 == StarProxiPRNTManagerCallbackStarDeviceType.StarDeviceTypePortablePrinter ? "portable" : "desktop") + " " + p2 + " " + p3);
            public void OnStateUpdated(string p0, string p1) { }
        }

        [Fact]
        public void AJavaSideScanCallsTheManagedCallback()
        {
            var callback = new Discoveries();
            var manager = JNIEnv.FindClass("com/starmicronics/stario/StarProxiPRNTManager");
            var ctor = JNIEnv.GetMethodID(manager, "<init>", "(Landroid/content/Context;Lcom/starmicronics/stario/StarProxiPRNTManagerCallback;)V");
            var scanner = JNIEnv.NewObject(manager, ctor, new JValue(System.IntPtr.Zero), new JValue(callback.Handle));

            JNIEnv.CallVoidMethod(scanner, JNIEnv.GetMethodID(manager, "startScan", "()V"));

            Assert.Equal(new[] { "BT:00:12:F3:1A:2B:3C portable 00:12:F3:1A:2B:3C -61", "BT:00:11:62:0C:4D:5E desktop 00:11:62:0C:4D:5E -47" }, callback.Found);
            Assert.Equal("BT:00:11:62:0C:4D:5E", callback.Closest);
        }

        [Fact]
        public void AManagedCallReachesAJavaSideCallback()
        {
            var log = JNIEnv.FindClass("smartadms/stand/ProxiPRNTCallbackLog");
            var handle = JNIEnv.NewObject(log, JNIEnv.GetMethodID(log, "<init>", "()V"));
            var callback = Java.Lang.Object.GetObject<IStarProxiPRNTManagerCallback>(handle, JniHandleOwnership.TransferLocalRef);

            callback.OnPortDiscovered("BT:00:12:F3:1A:2B:3C", StarProxiPRNTManagerCallbackStarDeviceType.StarDeviceTypePortablePrinter, "00:12:F3:1A:2B:3C", -61);
            callback.OnClosestPrinterFound("BT:00:12:F3:1A:2B:3C");

            Assert.Equal("onPortDiscovered BT:00:12:F3:1A:2B:3C StarDeviceTypePortablePrinter 00:12:F3:1A:2B:3C -61\nonClosestPrinterFound BT:00:12:F3:1A:2B:3C", callback.ToString());
        }

        [Fact]
        public void AJavaObjectThatIsNoCallbackIsRefused()
        {
            var handle = JNIEnv.NewString("not a callback");
            Assert.Throws<System.InvalidCastException>(() => Java.Lang.Object.GetObject<IStarProxiPRNTManagerCallback>(handle, JniHandleOwnership.TransferLocalRef));
        }
    }
}

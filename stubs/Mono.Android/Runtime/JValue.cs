// Stand-in for Android.Runtime.JValue (Mono.Android): one JNI call argument (jvalue), older API.
using System;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    [StructLayout(LayoutKind.Sequential)]
    public struct JValue
    {
        internal long value;

        public JValue(IntPtr value) { this.value = (long)value; }
        public JValue(int value) { this.value = value; }
    }
}

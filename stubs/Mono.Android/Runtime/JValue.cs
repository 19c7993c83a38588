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
        public JValue(bool value) { this.value = value ? 1 : 0; }
        public JValue(int value) { this.value = value; }
        public JValue(long value) { this.value = value; }
    }
}

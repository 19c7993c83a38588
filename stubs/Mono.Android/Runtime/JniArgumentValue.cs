// Stand-in for Java.Interop.JniArgumentValue (Java.Interop): one JNI call argument (jvalue).
using System;
using System.Runtime.InteropServices;

namespace Java.Interop
{
    [StructLayout(LayoutKind.Sequential)]
    public struct JniArgumentValue
    {
        internal long value;

        public JniArgumentValue(IntPtr value) { this.value = (long)value; }
        public JniArgumentValue(bool value) { this.value = value ? 1 : 0; }
        public JniArgumentValue(int value) { this.value = value; }
    }
}

// Stand-in for Java.Interop.JniObjectReference (Java.Interop): a JNI reference handle.
using System;

namespace Java.Interop
{
    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
        public bool IsValid => Handle != IntPtr.Zero;
    }
}

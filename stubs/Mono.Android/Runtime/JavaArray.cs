// Stand-in for Android.Runtime.JavaArray<T> (Mono.Android): Java arrays to and from managed lists.
using System;
using System.Collections.Generic;
using Java.Interop.JavaSide;

namespace Android.Runtime
{
    public sealed class JavaArray<T>
    {
        JavaArray()
        {
        }

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            return (T[])JNIEnv.GetArray(handle, transfer, typeof(T));
        }

        public static IntPtr ToLocalJniHandle(IList<T> value)
        {
            if (value == null)
                return IntPtr.Zero;
            var copy = new T[value.Count];
            value.CopyTo(copy, 0);
            return JavaVM.NewRef(copy);
        }
    }
}

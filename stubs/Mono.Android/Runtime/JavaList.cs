// Stand-in for Android.Runtime.JavaList<T> (Mono.Android): a java.util.List returned by a binding, as a managed list.
using System;
using System.Collections;
using System.Collections.Generic;
using Java.Interop.JavaSide;

namespace Android.Runtime
{
    public sealed class JavaList<T>
    {
        JavaList()
        {
        }

        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            var items = (IList)JavaVM.Resolve(handle);
            var result = new List<T>(items.Count);
            foreach (object item in items)
            {
                if (typeof(IJavaObject).IsAssignableFrom(typeof(T)))
                    result.Add((T)(object)Java.Lang.Object.GetObject(JavaVM.NewRef(item), JniHandleOwnership.TransferLocalRef, typeof(T)));
                else
                    result.Add((T)item);
            }
            JNIEnv.Release(handle, transfer);
            return result;
        }
    }
}

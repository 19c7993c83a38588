// Stand-in for Android.Runtime.JNIEnv (Mono.Android): the JNI functions the bindings call,
// over the Java side of stubs (Java.Interop.JavaSide.JavaVM).
using System;
using System.Collections.Generic;
using System.Text;
using Java.Interop;
using Java.Interop.JavaSide;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        static readonly object gate = new object();
        static readonly Dictionary<long, (JavaClass cls, string key)> methodIds = new Dictionary<long, (JavaClass, string)>();
        static long nextId = 0x7000_0000;

        // ---- strings and references ----

        public static IntPtr NewString(string text) => JavaVM.NewRef(text);

        public static string GetString(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle == IntPtr.Zero)
                return null;
            object o = JavaVM.Resolve(handle);
            Release(handle, transfer);
            return o as string ?? o.ToString();
        }

        public static IntPtr NewLocalRef(IntPtr handle) => JavaVM.NewRef(JavaVM.Resolve(handle));
        public static void DeleteLocalRef(IntPtr handle) => JavaVM.DeleteRef(handle);
        public static IntPtr NewGlobalRef(IntPtr handle) => JavaVM.NewRef(JavaVM.Resolve(handle), true);
        public static void DeleteGlobalRef(IntPtr handle) => JavaVM.DeleteRef(handle);

        internal static void Release(IntPtr handle, JniHandleOwnership transfer)
        {
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.DeleteRef(handle);
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            if (value == null || value.Handle == IntPtr.Zero)
                return IntPtr.Zero;
            return NewLocalRef(value.Handle);
        }

        // ---- arrays ----

        public static IntPtr NewArray(byte[] array) => array == null ? IntPtr.Zero : JavaVM.NewRef((byte[])array.Clone());

        public static void CopyArray(IntPtr src, byte[] dest)
        {
            if (src == IntPtr.Zero || dest == null)
                return;
            var a = (byte[])JavaVM.Resolve(src);
            Array.Copy(a, dest, Math.Min(a.Length, dest.Length));
        }

        public static void CopyArray(byte[] src, IntPtr dest)
        {
            if (src == null || dest == IntPtr.Zero)
                return;
            var a = (byte[])JavaVM.Resolve(dest);
            Array.Copy(src, a, Math.Min(a.Length, src.Length));
        }

        public static Array GetArray(IntPtr handle, JniHandleOwnership transfer, Type elementType)
        {
            if (handle == IntPtr.Zero)
                return null;
            var src = (Array)JavaVM.Resolve(handle);
            var result = Array.CreateInstance(elementType, src.Length);
            if (src.GetType().GetElementType() == elementType && elementType.IsPrimitive)
            {
                Array.Copy(src, result, src.Length);
                Release(handle, transfer);
                return result;
            }
            for (int i = 0; i < src.Length; i++)
            {
                object item = src.GetValue(i);
                if (typeof(IJavaObject).IsAssignableFrom(elementType))
                {
                    IntPtr h = JavaVM.NewRef(item);
                    item = Java.Lang.Object.GetObject(h, JniHandleOwnership.TransferLocalRef, elementType);
                }
                else if (elementType == typeof(string))
                {
                    item = item as string;
                }
                result.SetValue(item, i);
            }
            Release(handle, transfer);
            return result;
        }

        // ---- classes ----

        public static IntPtr FindClass(string name)
        {
            var c = JavaVM.FindClass(name);
            if (c == null)
                throw Managed(new JavaException("java.lang.NoClassDefFoundError: " + name));
            return JavaVM.NewRef(c);
        }

        public static IntPtr GetObjectClass(IntPtr handle) => JavaVM.NewRef(JavaVM.ClassOf(JavaVM.Resolve(handle)));

        public static bool IsInstanceOf(IntPtr handle, IntPtr classHandle)
        {
            object o = JavaVM.Resolve(handle);
            return o != null && JavaVM.ClassOf(o).IsAssignableTo((JavaClass)JavaVM.Resolve(classHandle));
        }

        public static string GetClassNameFromInstance(IntPtr handle) => JavaVM.ClassOf(JavaVM.Resolve(handle)).Name.Replace('/', '.');

        // ---- methods (the older JValue API) ----

        public static IntPtr GetMethodID(IntPtr classHandle, string name, string signature)
        {
            var cls = (JavaClass)JavaVM.Resolve(classHandle);
            string key = name + "." + signature;
            if (name != "<init>" && !JavaVM.HasMethod(cls, key))
                throw Managed(new JavaException("java.lang.NoSuchMethodError: no method " + key + " in " + cls.Name));
            lock (gate)
            {
                long id = nextId;
                nextId += 8;
                methodIds[id] = (cls, key);
                return new IntPtr(id);
            }
        }

        static (JavaClass cls, string key) Method(IntPtr id)
        {
            lock (gate)
                return methodIds[(long)id];
        }

        public static unsafe void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* args)
        {
            var (_, key) = Method(methodId);
            Guard(() => JavaVM.Call(JavaVM.Resolve(handle), key, Signature.Arguments(key.Substring(key.IndexOf('.') + 1), (long*)args)));
        }

        public static unsafe void CallVoidMethod(IntPtr handle, IntPtr methodId, params JValue[] args)
        {
            fixed (JValue* p = args)
                CallVoidMethod(handle, methodId, p);
        }

        public static unsafe IntPtr NewObject(IntPtr classHandle, IntPtr methodId, JValue* args)
        {
            var (cls, key) = Method(methodId);
            string sig = key.Substring(key.IndexOf('.') + 1);
            return JavaVM.NewRef(Guard(() => JavaVM.New(cls, sig, Signature.Arguments(sig, (long*)args))));
        }

        public static unsafe IntPtr NewObject(IntPtr classHandle, IntPtr methodId, params JValue[] args)
        {
            fixed (JValue* p = args)
                return NewObject(classHandle, methodId, p);
        }

        // ---- Java exceptions become their managed peers ----

        internal static object Guard(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (JavaThrowable t)
            {
                throw Managed(t);
            }
        }

        internal static System.Exception Managed(JavaThrowable t)
        {
            IntPtr h = JavaVM.NewRef(t);
            return (System.Exception)Java.Lang.Object.GetObject(h, JniHandleOwnership.TransferLocalRef, typeof(Java.Lang.Exception));
        }
    }
}

// Stand-in for Java.Lang.Object (Mono.Android): the managed peer of a Java object. Built with a handle it wraps
// that Java object; built with () by a managed subclass it gets a Java callable wrapper that routes Java calls to it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;
using Java.Interop;
using Java.Interop.JavaSide;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;

        protected Object()
        {
            var wrapper = new CallableWrapper(this);
            handle = JavaVM.NewRef(wrapper, true);
            Peers.Add(wrapper, this);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                SetHandle(handle, transfer);
        }

        public IntPtr Handle => handle;

        public JniObjectReference PeerReference => new JniObjectReference(handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = Peers.Take(value, transfer, this);
        }

        public void Dispose()
        {
            Dispose(true);
            if (handle != IntPtr.Zero)
            {
                Peers.Remove(JavaVM.Resolve(handle), this);
                JNIEnv.DeleteGlobalRef(handle);
                handle = IntPtr.Zero;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override unsafe string ToString()
        {
            if (handle == IntPtr.Zero)
                return base.ToString();
            return JNIEnv.GetString(JniPeerMembers.InstanceMethods.InvokeVirtualObjectMethod("toString.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T)GetObject(handle, transfer, typeof(T));

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T)GetObject(handle, transfer, typeof(T));

        /// <summary>The managed peer of a Java object: the one it already has if it fits, else a new one of the
        /// managed type bound to its Java class (an Invoker for interfaces and abstract classes).</summary>
        internal static IJavaObject GetObject(IntPtr handle, JniHandleOwnership transfer, Type target)
        {
            if (handle == IntPtr.Zero)
                return null;
            object java = JavaVM.Resolve(handle);
            var existing = Peers.Find(java);
            if (existing != null && target.IsInstanceOfType(existing))
            {
                JNIEnv.Release(handle, transfer);
                return existing;
            }
            Type type = PeerType(java, target);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (ctor == null)
                throw new NotSupportedException("Unable to activate instance of type " + type.FullName + " from native handle 0x" + ((long)handle).ToString("x") + ".");
            try
            {
                return (IJavaObject)ctor.Invoke(new object[] { handle, transfer });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static Type PeerType(object java, Type target)
        {
            Type type = target;
            if (java is string && target.IsAssignableFrom(typeof(String)))
                type = typeof(String);
            else
            {
                for (var c = JavaVM.ClassOf(java); c != null; c = c.Super)
                {
                    var t = TypeManager.GetJavaToManagedType(c.Name);
                    if (t != null && target.IsAssignableFrom(t))
                    {
                        type = t;
                        break;
                    }
                }
            }
            if (type.IsInterface)
            {
                var r = type.GetCustomAttribute<RegisterAttribute>(false);
                string invoker = !string.IsNullOrEmpty(r?.Connector) ? r.Connector : type.FullName + "Invoker";
                type = type.Assembly.GetType(invoker.Split(',')[0].Trim(), false) ?? throw new NotSupportedException("No invoker for " + target.FullName);
            }
            else if (type.IsAbstract)
            {
                type = type.Assembly.GetType(type.FullName + "Invoker", false) ?? type;
            }
            return type;
        }

        /// <summary>Which managed peer each Java object has.</summary>
        internal static class Peers
        {
            static readonly Dictionary<object, IJavaObject> peers = new Dictionary<object, IJavaObject>(ReferenceEqualityComparer.Instance);

            internal static IntPtr Take(IntPtr value, JniHandleOwnership transfer, IJavaObject peer)
            {
                if (value == IntPtr.Zero)
                    return IntPtr.Zero;
                IntPtr global = JNIEnv.NewGlobalRef(value);
                JNIEnv.Release(value, transfer);
                object java = JavaVM.Resolve(global);
                if (!(java is string))
                    Add(java, peer);
                return global;
            }

            internal static void Add(object java, IJavaObject peer)
            {
                lock (peers)
                {
                    if (!peers.ContainsKey(java))
                        peers[java] = peer;
                }
            }

            internal static IJavaObject Find(object java)
            {
                lock (peers)
                    return peers.TryGetValue(java, out var p) ? p : null;
            }

            internal static void Remove(object java, IJavaObject peer)
            {
                lock (peers)
                {
                    if (peers.TryGetValue(java, out var p) && ReferenceEquals(p, peer))
                        peers.Remove(java);
                }
            }
        }
    }
}

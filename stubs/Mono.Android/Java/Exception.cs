// Stand-in for Java.Lang.Exception (Mono.Android; there it derives from Java.Lang.Throwable): the managed
// peer of a Java exception, thrown in C# when the Java side throws. Message is the Java getMessage().
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Exception", DoNotGenerateAcw = true)]
    public class Exception : System.Exception, IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Exception", typeof(Exception));

        IntPtr handle;

        public Exception()
            : this((string)null)
        {
        }

        [Register(".ctor", "(Ljava/lang/String;)V", "")]
        public unsafe Exception(string message)
            : base(message)
        {
            IntPtr native_message = JNIEnv.NewString(message);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_message);
                var __r = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;)V", GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_message);
            }
        }

        public Exception(IntPtr javaReference, JniHandleOwnership transfer)
        {
            if (javaReference != IntPtr.Zero)
                SetHandle(javaReference, transfer);
        }

        public IntPtr Handle => handle;

        public JniObjectReference PeerReference => new JniObjectReference(handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            handle = Object.Peers.Take(value, transfer, this);
        }

        public override unsafe string Message =>
            handle == IntPtr.Zero
                ? base.Message
                : JNIEnv.GetString(JniPeerMembers.InstanceMethods.InvokeVirtualObjectMethod("getMessage.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);

        public void Dispose()
        {
            Dispose(true);
            if (handle != IntPtr.Zero)
            {
                JNIEnv.DeleteGlobalRef(handle);
                handle = IntPtr.Zero;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

// Stand-in for Java.Lang.String (Mono.Android): a Java string peer; ToString gives its text.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed class String : Object
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/String", typeof(String));

        public override JniPeerMembers JniPeerMembers => _members;

        public String(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        [Register(".ctor", "([B)V", "")]
        public unsafe String(byte[] data)
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            IntPtr native_data = JNIEnv.NewArray(data);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_data);
                var __r = _members.InstanceMethods.StartCreateInstance("([B)V", GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_data);
            }
        }

        public String(string value)
            : base(JNIEnv.NewString(value), JniHandleOwnership.TransferLocalRef)
        {
        }

        public override string ToString() => JNIEnv.GetString(Handle, JniHandleOwnership.DoNotTransfer);
    }
}

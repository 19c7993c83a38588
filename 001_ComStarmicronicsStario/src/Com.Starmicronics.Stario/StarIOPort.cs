using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace Com.Starmicronics.Stario
{
    [global::Android.Runtime.RegisterAttribute("com/starmicronics/stario/StarIOPort", DoNotGenerateAcw = true)]
    public abstract class StarIOPort : global::Java.Lang.Object
    {
        internal static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/starmicronics/stario/StarIOPort", typeof(StarIOPort));

        protected StarIOPort(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.RegisterAttribute("searchPrinter", "(Ljava/lang/String;)Ljava/util/ArrayList;", "")]
        public static unsafe global::System.Collections.Generic.IList<global::Com.Starmicronics.Stario.PortInfo> SearchPrinter(string p0)
        {
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                var __rm = _members.StaticMethods.InvokeObjectMethod("searchPrinter.(Ljava/lang/String;)Ljava/util/ArrayList;", __args);
                return global::Android.Runtime.JavaList<global::Com.Starmicronics.Stario.PortInfo>.FromJniHandle(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        [global::Android.Runtime.RegisterAttribute("getPort", "(Ljava/lang/String;Ljava/lang/String;I)Lcom/starmicronics/stario/StarIOPort;", "")]
        public static unsafe global::Com.Starmicronics.Stario.StarIOPort GetPort(string p0, string p1, int p2)
        {
            IntPtr native_p0 = JNIEnv.NewString(p0);
            IntPtr native_p1 = JNIEnv.NewString(p1);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(native_p1);
                __args[2] = new JniArgumentValue(p2);
                var __rm = _members.StaticMethods.InvokeObjectMethod("getPort.(Ljava/lang/String;Ljava/lang/String;I)Lcom/starmicronics/stario/StarIOPort;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
                JNIEnv.DeleteLocalRef(native_p1);
            }
        }

        [global::Android.Runtime.RegisterAttribute("releasePort", "(Lcom/starmicronics/stario/StarIOPort;)V", "")]
        public static unsafe void ReleasePort(global::Com.Starmicronics.Stario.StarIOPort p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            _members.StaticMethods.InvokeVoidMethod("releasePort.(Lcom/starmicronics/stario/StarIOPort;)V", __args);
        }

        static Delegate cb_beginCheckedBlock;
#pragma warning disable 0169
        static Delegate GetBeginCheckedBlockHandler()
        {
            if (cb_beginCheckedBlock == null)
                cb_beginCheckedBlock = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_BeginCheckedBlock);
            return cb_beginCheckedBlock;
        }

        static IntPtr n_BeginCheckedBlock(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).BeginCheckedBlock());
        }
#pragma warning restore 0169

        [global::Android.Runtime.RegisterAttribute("beginCheckedBlock", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetBeginCheckedBlockHandler")]
        public abstract global::Com.Starmicronics.Stario.StarPrinterStatus BeginCheckedBlock();

        static Delegate cb_endCheckedBlock;
#pragma warning disable 0169
        static Delegate GetEndCheckedBlockHandler()
        {
            if (cb_endCheckedBlock == null)
                cb_endCheckedBlock = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_EndCheckedBlock);
            return cb_endCheckedBlock;
        }

        static IntPtr n_EndCheckedBlock(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).EndCheckedBlock());
        }
#pragma warning restore 0169

        [global::Android.Runtime.RegisterAttribute("endCheckedBlock", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetEndCheckedBlockHandler")]
        public abstract global::Com.Starmicronics.Stario.StarPrinterStatus EndCheckedBlock();

        static Delegate cb_readPort_arrayBII;
#pragma warning disable 0169
        static Delegate GetReadPort_arrayBIIHandler()
        {
            if (cb_readPort_arrayBII == null)
                cb_readPort_arrayBII = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int, int, int>)n_ReadPort_arrayBII);
            return cb_readPort_arrayBII;
        }

        static int n_ReadPort_arrayBII(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
        {
            global::Com.Starmicronics.Stario.StarIOPort __this = global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(byte));
            int __ret = __this.ReadPort(p0, p1, p2);
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
            return __ret;
        }
#pragma warning restore 0169

        [global::Android.Runtime.RegisterAttribute("readPort", "([BII)I", "GetReadPort_arrayBIIHandler")]
        public abstract int ReadPort(byte[] p0, int p1, int p2);

        static Delegate cb_retreiveStatus;
#pragma warning disable 0169
        static Delegate GetRetreiveStatusHandler()
        {
            if (cb_retreiveStatus == null)
                cb_retreiveStatus = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_RetreiveStatus);
            return cb_retreiveStatus;
        }

        static IntPtr n_RetreiveStatus(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).RetreiveStatus());
        }
#pragma warning restore 0169

        [global::Android.Runtime.RegisterAttribute("retreiveStatus", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetRetreiveStatusHandler")]
        public abstract global::Com.Starmicronics.Stario.StarPrinterStatus RetreiveStatus();

        static Delegate cb_writePort_arrayBII;
#pragma warning disable 0169
        static Delegate GetWritePort_arrayBIIHandler()
        {
            if (cb_writePort_arrayBII == null)
                cb_writePort_arrayBII = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, int, int>)n_WritePort_arrayBII);
            return cb_writePort_arrayBII;
        }

        static void n_WritePort_arrayBII(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
        {
            global::Com.Starmicronics.Stario.StarIOPort __this = global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarIOPort>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] p0 = (byte[])JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(byte));
            __this.WritePort(p0, p1, p2);
            if (p0 != null)
                JNIEnv.CopyArray(p0, native_p0);
        }
#pragma warning restore 0169

        [global::Android.Runtime.RegisterAttribute("writePort", "([BII)V", "GetWritePort_arrayBIIHandler")]
        public abstract void WritePort(byte[] p0, int p1, int p2);
    }

    [global::Android.Runtime.RegisterAttribute("com/starmicronics/stario/StarIOPort", DoNotGenerateAcw = true)]
    internal class StarIOPortInvoker : StarIOPort
    {
        public StarIOPortInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal static new readonly JniPeerMembers _members = new XAPeerMembers("com/starmicronics/stario/StarIOPort", typeof(StarIOPortInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        [global::Android.Runtime.RegisterAttribute("beginCheckedBlock", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetBeginCheckedBlockHandler")]
        public override unsafe global::Com.Starmicronics.Stario.StarPrinterStatus BeginCheckedBlock()
        {
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("beginCheckedBlock.()Lcom/starmicronics/stario/StarPrinterStatus;", this, null);
            return global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarPrinterStatus>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [global::Android.Runtime.RegisterAttribute("endCheckedBlock", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetEndCheckedBlockHandler")]
        public override unsafe global::Com.Starmicronics.Stario.StarPrinterStatus EndCheckedBlock()
        {
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("endCheckedBlock.()Lcom/starmicronics/stario/StarPrinterStatus;", this, null);
            return global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarPrinterStatus>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [global::Android.Runtime.RegisterAttribute("readPort", "([BII)I", "GetReadPort_arrayBIIHandler")]
        public override unsafe int ReadPort(byte[] p0, int p1, int p2)
        {
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(p1);
                __args[2] = new JniArgumentValue(p2);
                return _members.InstanceMethods.InvokeAbstractInt32Method("readPort.([BII)I", this, __args);
            }
            finally
            {
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
            }
        }

        [global::Android.Runtime.RegisterAttribute("retreiveStatus", "()Lcom/starmicronics/stario/StarPrinterStatus;", "GetRetreiveStatusHandler")]
        public override unsafe global::Com.Starmicronics.Stario.StarPrinterStatus RetreiveStatus()
        {
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod("retreiveStatus.()Lcom/starmicronics/stario/StarPrinterStatus;", this, null);
            return global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarPrinterStatus>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        [global::Android.Runtime.RegisterAttribute("writePort", "([BII)V", "GetWritePort_arrayBIIHandler")]
        public override unsafe void WritePort(byte[] p0, int p1, int p2)
        {
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(p1);
                __args[2] = new JniArgumentValue(p2);
                _members.InstanceMethods.InvokeAbstractVoidMethod("writePort.([BII)V", this, __args);
            }
            finally
            {
                if (p0 != null)
                {
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
            }
        }
    }
}

/*
 * Wraps a Java object carrying four string values, exposed as `MacAddress`, `ModelName`,
 * `PortName` and `USBSerialNumber`. The public constructor creates that Java object from four
 * strings, while the protected constructor wraps a reference that already exists. Each property
 * getter calls the matching Java getter virtually through `_members` and copies the result into a
 * C# string. The paired `n_` method and cached delegate form the route by which Java calls to that
 * getter reach the managed property, including an override in a subclass.
 */
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;

namespace Com.Starmicronics.Stario
{
    [global::Android.Runtime.RegisterAttribute("com/starmicronics/stario/PortInfo", DoNotGenerateAcw = true)]
    public class PortInfo : global::Java.Lang.Object
    {
        /// <summary>
        /// Handle of the Java class resolved by `_members`; `new` hides the inherited member.
        /// </summary>
        internal new static IntPtr class_ref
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

        /// <summary>
        /// Binds the Java class name to this type; every member call in this class resolves through
        /// it using "name.signature" keys.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/starmicronics/stario/PortInfo", typeof(PortInfo));

        /// <summary>
        /// Wraps an existing Java reference instead of creating a new Java object.
        /// </summary>
        protected PortInfo(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.RegisterAttribute(".ctor", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "")]
        public unsafe PortInfo(string p0, string p1, string p2, string p3) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The handle is non-zero only if a Java peer was already attached to this instance
            // before the body ran; in that case no second Java object is created.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;
            // All four strings are converted before the try block and deleted in finally, whether
            // construction succeeds or throws.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            IntPtr native_p1 = JNIEnv.NewString(p1);
            IntPtr native_p2 = JNIEnv.NewString(p2);
            IntPtr native_p3 = JNIEnv.NewString(p3);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[4];
                __args[0] = new JniArgumentValue(native_p0);
                __args[1] = new JniArgumentValue(native_p1);
                __args[2] = new JniArgumentValue(native_p2);
                __args[3] = new JniArgumentValue(native_p3);
                // Passing `this.GetType()` lets creation take a managed subclass into account.
                // Setting the handle between `StartCreateInstance` and `FinishCreateInstance`
                // means the wrapper already owns the new reference when the Java constructor
                // completes.
                var __r = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", this.GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
                JNIEnv.DeleteLocalRef(native_p1);
                JNIEnv.DeleteLocalRef(native_p2);
                JNIEnv.DeleteLocalRef(native_p3);
            }
        }

        /// <summary>
        /// Lazily created delegate cache. Warning 0169 is suppressed because the handler getter is
        /// referenced only by its name string in the `RegisterAttribute` on `MacAddress`.
        /// </summary>
        static Delegate cb_getMacAddress;
#pragma warning disable 0169
        static Delegate GetGetMacAddressHandler()
        {
            if (cb_getMacAddress == null)
                cb_getMacAddress = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetMacAddress);
            return cb_getMacAddress;
        }

        /// <summary>
        /// Called from Java: reads the managed property, which may be a subclass override, and
        /// returns a new Java string local reference to the caller.
        /// </summary>
        static IntPtr n_GetMacAddress(IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.NewString(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.PortInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).MacAddress);
        }
#pragma warning restore 0169

        public virtual unsafe string MacAddress
        {
            [global::Android.Runtime.RegisterAttribute("getMacAddress", "()Ljava/lang/String;", "GetGetMacAddressHandler")]
            get
            {
                // The virtual invocation honours a Java-side override. `TransferLocalRef` lets
                // `GetString` free the returned reference after copying its text.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getMacAddress.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getModelName;
#pragma warning disable 0169
        static Delegate GetGetModelNameHandler()
        {
            if (cb_getModelName == null)
                cb_getModelName = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetModelName);
            return cb_getModelName;
        }

        static IntPtr n_GetModelName(IntPtr jnienv, IntPtr native__this)
        {
            // Same route as `n_GetMacAddress`, returning the managed `ModelName` as a new Java
            // string.
            return JNIEnv.NewString(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.PortInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).ModelName);
        }
#pragma warning restore 0169

        public virtual unsafe string ModelName
        {
            [global::Android.Runtime.RegisterAttribute("getModelName", "()Ljava/lang/String;", "GetGetModelNameHandler")]
            get
            {
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getModelName.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getPortName;
#pragma warning disable 0169
        static Delegate GetGetPortNameHandler()
        {
            if (cb_getPortName == null)
                cb_getPortName = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetPortName);
            return cb_getPortName;
        }

        static IntPtr n_GetPortName(IntPtr jnienv, IntPtr native__this)
        {
            // Same route as `n_GetMacAddress`, returning the managed `PortName` as a new Java
            // string.
            return JNIEnv.NewString(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.PortInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).PortName);
        }
#pragma warning restore 0169

        public virtual unsafe string PortName
        {
            [global::Android.Runtime.RegisterAttribute("getPortName", "()Ljava/lang/String;", "GetGetPortNameHandler")]
            get
            {
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getPortName.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate cb_getUSBSerialNumber;
#pragma warning disable 0169
        static Delegate GetGetUSBSerialNumberHandler()
        {
            if (cb_getUSBSerialNumber == null)
                cb_getUSBSerialNumber = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetUSBSerialNumber);
            return cb_getUSBSerialNumber;
        }

        static IntPtr n_GetUSBSerialNumber(IntPtr jnienv, IntPtr native__this)
        {
            // Same route as `n_GetMacAddress`, returning the managed `USBSerialNumber` as a new
            // Java string.
            return JNIEnv.NewString(Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.PortInfo>(jnienv, native__this, JniHandleOwnership.DoNotTransfer).USBSerialNumber);
        }
#pragma warning restore 0169

        public virtual unsafe string USBSerialNumber
        {
            [global::Android.Runtime.RegisterAttribute("getUSBSerialNumber", "()Ljava/lang/String;", "GetGetUSBSerialNumberHandler")]
            get
            {
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getUSBSerialNumber.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}

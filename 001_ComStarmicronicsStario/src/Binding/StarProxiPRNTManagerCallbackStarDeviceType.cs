/*
 * Exposes the two constants of a Java enum to C# as wrapper objects, each read through a JNI
 * static-field lookup on `_members`. `ValueOf` and `Values` call the enum's static `valueOf` and
 * `values` methods and wrap whatever Java returns. Every getter and method here depends on
 * `_members`, which ties the Java class name to this managed type.
 */
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using System;

namespace Com.Starmicronics.Stario
{
    [global::Android.Runtime.RegisterAttribute("com/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType", DoNotGenerateAcw = true)]
    public sealed class StarProxiPRNTManagerCallbackStarDeviceType : global::Java.Lang.Enum
    {
        [global::Android.Runtime.RegisterAttribute("StarDeviceTypeDesktopPrinter")]
        public static global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType StarDeviceTypeDesktopPrinter
        {
            // Each read fetches the static field through JNI and wraps the returned local
            // reference. `TransferLocalRef` hands that reference to the wrapper, so the caller has
            // nothing to delete.
            get => global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType>(_members.StaticFields.GetObjectValue("StarDeviceTypeDesktopPrinter.Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;").Handle, JniHandleOwnership.TransferLocalRef);
        }

        [global::Android.Runtime.RegisterAttribute("StarDeviceTypePortablePrinter")]
        public static global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType StarDeviceTypePortablePrinter
        {
            get => global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType>(_members.StaticFields.GetObjectValue("StarDeviceTypePortablePrinter.Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;").Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Handle of the Java enum class as resolved by `_members`; `new` hides the inherited
        /// member of the same name.
        /// </summary>
        internal static new IntPtr class_ref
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
        /// Member keys used against this object take the form "name.signature", e.g.
        /// "values.()[L...;", and must match the Java declarations exactly.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType", typeof(StarProxiPRNTManagerCallbackStarDeviceType));

        /// <summary>
        /// Wraps an existing Java reference; `transfer` states whether the wrapper takes over
        /// releasing it.
        /// </summary>
        internal StarProxiPRNTManagerCallbackStarDeviceType(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [global::Android.Runtime.RegisterAttribute("valueOf", "(Ljava/lang/String;)Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;", "")]
        public static unsafe global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType ValueOf(string p0)
        {
            // The C# string becomes a Java string local reference, deleted in the finally block so
            // it is freed on both the normal and the exception path.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                // Java's `valueOf` returns the constant whose name matches exactly and throws
                // `IllegalArgumentException` otherwise. For example,
                // "StarDeviceTypePortablePrinter" yields the same Java constant as the property of
                // that name.
                var __rm = _members.StaticMethods.InvokeObjectMethod("valueOf.(Ljava/lang/String;)Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        [global::Android.Runtime.RegisterAttribute("values", "()[Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;", "")]
        public static unsafe global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType[] Values()
        {
            // `values()` returns a Java array in declaration order. `JNIEnv.GetArray` converts it
            // to a managed array of wrappers and takes ownership of the array's local reference.
            return (global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType[])JNIEnv.GetArray(_members.StaticMethods.InvokeObjectMethod("values.()[Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof(global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType));
        }
    }
}

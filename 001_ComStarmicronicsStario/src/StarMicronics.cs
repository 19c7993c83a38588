/*
 * Exposes a Java printer-status class and a Java callback interface to C# through JNI bindings.
 * StarPrinterStatus holds no managed state: every property get or set goes straight to the
 * matching Java instance field through the shared static _members table. Each field is keyed by
 * its name plus a JNI type code. An instance either wraps an existing Java object handed over by
 * the runtime or creates a new one in the parameterless constructor. Clone calls Java's clone, and
 * n_Clone routes calls from Java back into managed Clone.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace Com.Starmicronics.Stario {
    [Register("com/starmicronics/stario/StarPrinterStatus", DoNotGenerateAcw = true)]
    public class StarPrinterStatus : Java.Lang.Object, Java.Lang.ICloneable {

        [Register("blackMarkError")]
        public bool BlackMarkError {
            get { return _members.InstanceFields.GetBooleanValue("blackMarkError.Z", this); }
            set { _members.InstanceFields.SetValue("blackMarkError.Z", this, value); }
        }

        [Register("compulsionSwitch")]
        public bool CompulsionSwitch {
            get { return _members.InstanceFields.GetBooleanValue("compulsionSwitch.Z", this); }
            set { _members.InstanceFields.SetValue("compulsionSwitch.Z", this, value); }
        }

        [Register("coverOpen")]
        public bool CoverOpen {
            get { return _members.InstanceFields.GetBooleanValue("coverOpen.Z", this); }
            set { _members.InstanceFields.SetValue("coverOpen.Z", this, value); }
        }

        [Register("cutterError")]
        public bool CutterError {
            get { return _members.InstanceFields.GetBooleanValue("cutterError.Z", this); }
            set { _members.InstanceFields.SetValue("cutterError.Z", this, value); }
        }

        [Register("etbAvailable")]
        public bool EtbAvailable {
            get { return _members.InstanceFields.GetBooleanValue("etbAvailable.Z", this); }
            set { _members.InstanceFields.SetValue("etbAvailable.Z", this, value); }
        }

        [Register("etbCounter")]
        public int EtbCounter {
            get { return _members.InstanceFields.GetInt32Value("etbCounter.I", this); }
            set { _members.InstanceFields.SetValue("etbCounter.I", this, value); }
        }

        [Register("headThermistorError")]
        public bool HeadThermistorError {
            get { return _members.InstanceFields.GetBooleanValue("headThermistorError.Z", this); }
            set { _members.InstanceFields.SetValue("headThermistorError.Z", this, value); }
        }

        [Register("headUpError")]
        public bool HeadUpError {
            get { return _members.InstanceFields.GetBooleanValue("headUpError.Z", this); }
            set { _members.InstanceFields.SetValue("headUpError.Z", this, value); }
        }

        [Register("mechError")]
        public bool MechError {
            get { return _members.InstanceFields.GetBooleanValue("mechError.Z", this); }
            set { _members.InstanceFields.SetValue("mechError.Z", this, value); }
        }

        [Register("offline")]
        public bool Offline {
            get { return _members.InstanceFields.GetBooleanValue("offline.Z", this); }
            set { _members.InstanceFields.SetValue("offline.Z", this, value); }
        }

        [Register("overTemp")]
        public bool OverTemp {
            get { return _members.InstanceFields.GetBooleanValue("overTemp.Z", this); }
            set { _members.InstanceFields.SetValue("overTemp.Z", this, value); }
        }

        [Register("pageModeCmdError")]
        public bool PageModeCmdError {
            get { return _members.InstanceFields.GetBooleanValue("pageModeCmdError.Z", this); }
            set { _members.InstanceFields.SetValue("pageModeCmdError.Z", this, value); }
        }

        [Register("peelerPaperPresent")]
        public bool PeelerPaperPresent {
            get { return _members.InstanceFields.GetBooleanValue("peelerPaperPresent.Z", this); }
            set { _members.InstanceFields.SetValue("peelerPaperPresent.Z", this, value); }
        }

        [Register("presenterPaperJamError")]
        public bool PresenterPaperJamError {
            get { return _members.InstanceFields.GetBooleanValue("presenterPaperJamError.Z", this); }
            set { _members.InstanceFields.SetValue("presenterPaperJamError.Z", this, value); }
        }

        [Register("presenterPaperPresent")]
        public bool PresenterPaperPresent {
            get { return _members.InstanceFields.GetBooleanValue("presenterPaperPresent.Z", this); }
            set { _members.InstanceFields.SetValue("presenterPaperPresent.Z", this, value); }
        }

        [Register("presenterState")]
        public int PresenterState {
            get { return _members.InstanceFields.GetInt32Value("presenterState.I", this); }
            set { _members.InstanceFields.SetValue("presenterState.I", this, value); }
        }

        /// <summary>
        /// The code [B is the JNI signature for a Java byte array. Unlike the scalar fields, this
        /// one holds an object reference, so both accessors must manage JNI references.
        /// </summary>
        [Register("raw")]
        public IList<byte> Raw {
            // GetObjectValue returns a local reference to the array. TransferLocalRef hands that
            // reference to the returned wrapper, so this getter does not release it itself.
            get { return JavaArray<byte>.FromJniHandle(_members.InstanceFields.GetObjectValue("raw.[B", this).Handle, JniHandleOwnership.TransferLocalRef); }
            set {
                // Turns the managed list into a local JNI reference to a Java byte array, which is
                // what SetValue stores into the field.
                IntPtr local_value = JavaArray<byte>.ToLocalJniHandle(value);
                try {
                    _members.InstanceFields.SetValue("raw.[B", this, new JniObjectReference (local_value));
                } finally {
                    // Once SetValue has stored it, the field keeps its own reference to the array,
                    // so this local one is no longer needed. Freeing it in finally stops local
                    // references piling up, even when SetValue throws.
                    JNIEnv.DeleteLocalRef (local_value);
                }
            }
        }

        /// <summary>
        /// A separate Java field: setting Raw here does not change RawLength, and nothing in this
        /// class keeps the two in step.
        /// </summary>
        [Register("rawLength")]
        public int RawLength {
            get { return _members.InstanceFields.GetInt32Value("rawLength.I", this); }
            set { _members.InstanceFields.SetValue("rawLength.I", this, value); }
        }

        [Register("receiptBlackMarkDetection")]
        public bool ReceiptBlackMarkDetection {
            get { return _members.InstanceFields.GetBooleanValue("receiptBlackMarkDetection.Z", this); }
            set { _members.InstanceFields.SetValue("receiptBlackMarkDetection.Z", this, value); }
        }

        [Register("receiptPaperEmpty")]
        public bool ReceiptPaperEmpty {
            get { return _members.InstanceFields.GetBooleanValue("receiptPaperEmpty.Z", this); }
            set { _members.InstanceFields.SetValue("receiptPaperEmpty.Z", this, value); }
        }

        [Register("receiptPaperNearEmptyInner")]
        public bool ReceiptPaperNearEmptyInner {
            get { return _members.InstanceFields.GetBooleanValue("receiptPaperNearEmptyInner.Z", this); }
            set { _members.InstanceFields.SetValue("receiptPaperNearEmptyInner.Z", this, value); }
        }

        [Register("receiptPaperNearEmptyOuter")]
        public bool ReceiptPaperNearEmptyOuter {
            get { return _members.InstanceFields.GetBooleanValue("receiptPaperNearEmptyOuter.Z", this); }
            set { _members.InstanceFields.SetValue("receiptPaperNearEmptyOuter.Z", this, value); }
        }

        [Register("receiveBufferOverflow")]
        public bool ReceiveBufferOverflow {
            get { return _members.InstanceFields.GetBooleanValue("receiveBufferOverflow.Z", this); }
            set { _members.InstanceFields.SetValue("receiveBufferOverflow.Z", this, value); }
        }

        [Register("slipBOF")]
        public bool SlipBOF {
            get { return _members.InstanceFields.GetBooleanValue("slipBOF.Z", this); }
            set { _members.InstanceFields.SetValue("slipBOF.Z", this, value); }
        }

        [Register("slipCOF")]
        public bool SlipCOF {
            get { return _members.InstanceFields.GetBooleanValue("slipCOF.Z", this); }
            set { _members.InstanceFields.SetValue("slipCOF.Z", this, value); }
        }

        [Register("slipPaperPresent")]
        public bool SlipPaperPresent {
            get { return _members.InstanceFields.GetBooleanValue("slipPaperPresent.Z", this); }
            set { _members.InstanceFields.SetValue("slipPaperPresent.Z", this, value); }
        }

        [Register("slipTOF")]
        public bool SlipTOF {
            get { return _members.InstanceFields.GetBooleanValue("slipTOF.Z", this); }
            set { _members.InstanceFields.SetValue("slipTOF.Z", this, value); }
        }

        [Register("stackerFull")]
        public bool StackerFull {
            get { return _members.InstanceFields.GetBooleanValue("stackerFull.Z", this); }
            set { _members.InstanceFields.SetValue("stackerFull.Z", this, value); }
        }

        [Register("unrecoverableError")]
        public bool UnrecoverableError {
            get { return _members.InstanceFields.GetBooleanValue("unrecoverableError.Z", this); }
            set { _members.InstanceFields.SetValue("unrecoverableError.Z", this, value); }
        }

        [Register("validationPaperPresent")]
        public bool ValidationPaperPresent {
            get { return _members.InstanceFields.GetBooleanValue("validationPaperPresent.Z", this); }
            set { _members.InstanceFields.SetValue("validationPaperPresent.Z", this, value); }
        }

        [Register("voltageError")]
        public bool VoltageError {
            get { return _members.InstanceFields.GetBooleanValue("voltageError.Z", this); }
            set { _members.InstanceFields.SetValue("voltageError.Z", this, value); }
        }

        /// <summary>
        /// Handle of the Java class behind this binding, taken from _members, for other binding
        /// code in the same assembly.
        /// </summary>
        internal static IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType give the Java class and managed type that _members was
        /// built for. The Java.Lang.Object base compares them with the runtime type when it
        /// dispatches calls.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap a Java object that already exists. transfer
        /// says whether the wrapper takes ownership of javaReference.
        /// </summary>
        protected StarPrinterStatus(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {}

        /// <summary>
        /// Creates a new Java object through its no-argument "()V" constructor.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe StarPrinterStatus () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero Handle means a Java peer is already attached, for example when Java
            // itself built a managed subclass. In that case a second Java object must not be
            // created.
            if (Handle != IntPtr.Zero)
                return;

            // Passing this.GetType() lets a managed subclass get the Java class registered for it
            // rather than the base class.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
            // Takes ownership of the new local reference before FinishCreateInstance runs. The
            // Java constructor is then invoked on the object this instance now wraps.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        /// <summary>
        /// Cached delegate for the Java-to-managed clone callback. It is built on first use by
        /// GetCloneHandler, the handler named in Clone's Register attribute.
        /// </summary>
        static Delegate cb_clone;
#pragma warning disable 0169
        static Delegate GetCloneHandler ()
        {
            if (cb_clone == null)
                cb_clone = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Clone);
            return cb_clone;
        }

        /// <summary>
        /// Runs when Java calls clone on an object backed by a managed subclass. It finds the
        /// managed peer without taking ownership of native__this and calls its Clone, which may be
        /// an override. The result goes back to Java as a new local reference.
        /// </summary>
        static IntPtr n_Clone (IntPtr jnienv, IntPtr native__this)
        {
            return JNIEnv.ToLocalJniHandle (Java.Lang.Object.GetObject<StarPrinterStatus> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Clone ());
        }
#pragma warning restore 0169

        /// <summary>
        /// Calls Java's clone virtually through its JNI signature, so any Java override runs. The
        /// copy comes back as a Java.Lang.Object wrapper.
        /// </summary>
        [Register("clone", "()Ljava/lang/Object;", "GetCloneHandler")]
        public virtual unsafe Java.Lang.Object Clone ()
        {
            // The invoke result is a local reference, and TransferLocalRef gives it to the
            // returned wrapper.
            return Java.Lang.Object.GetObject<Java.Lang.Object> (_members.InstanceMethods.InvokeVirtualObjectMethod ("clone.()Ljava/lang/Object;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Shared by every accessor, constructor and method above. It is built from the Java class
        /// path and this managed type, and all field and method lookups go through it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/starmicronics/stario/StarPrinterStatus", typeof (StarPrinterStatus));
    }
}

namespace Com.Starmicronics.Stario {
    /// <summary>
    /// The attribute names the Java interface and the invoker type that wraps Java objects
    /// implementing it, so they can be used through this interface.
    /// </summary>
    [global::Android.Runtime.Register ("com/starmicronics/stario/StarProxiPRNTManagerCallback", "", "Com.Starmicronics.Stario.IStarProxiPRNTManagerCallbackInvoker")]
    public interface IStarProxiPRNTManagerCallback : IJavaObject, System.IDisposable {

        /// <summary>
        /// Each Register gives the Java method name, its JNI signature, and the handler plus
        /// invoker type that let Java call a managed implementation. This one takes a single Java
        /// String and returns void.
        /// </summary>
        [global::Android.Runtime.Register ("onClosestCashDrawerFound", "(Ljava/lang/String;)V", "GetOnClosestCashDrawerFound_Ljava_lang_String_Handler:Com.Starmicronics.Stario.IStarProxiPRNTManagerCallbackInvoker, StarMicronicsSDK")]
        void OnClosestCashDrawerFound (string p0);

        [global::Android.Runtime.Register ("onClosestPrinterFound", "(Ljava/lang/String;)V", "GetOnClosestPrinterFound_Ljava_lang_String_Handler:Com.Starmicronics.Stario.IStarProxiPRNTManagerCallbackInvoker, StarMicronicsSDK")]
        void OnClosestPrinterFound (string p0);

        /// <summary>
        /// The signature gives the parameter order: String, the nested device-type class (the $
        /// marks a nested Java class), String, then int. A managed implementation receives them as
        /// p0 to p3 in that order.
        /// </summary>
        [global::Android.Runtime.Register ("onPortDiscovered", "(Ljava/lang/String;Lcom/starmicronics/stario/StarProxiPRNTManagerCallback$StarDeviceType;Ljava/lang/String;I)V", "GetOnPortDiscovered_Ljava_lang_String_Lcom_starmicronics_stario_StarProxiPRNTManagerCallback_StarDeviceType_Ljava_lang_String_IHandler:Com.Starmicronics.Stario.IStarProxiPRNTManagerCallbackInvoker, StarMicronicsSDK")]
        void OnPortDiscovered (string p0, global::Com.Starmicronics.Stario.StarProxiPRNTManagerCallbackStarDeviceType p1, string p2, int p3);

        /// <summary>
        /// Takes two Java Strings, mapped to p0 and p1 in order, and returns nothing.
        /// </summary>
        [global::Android.Runtime.Register ("onStateUpdated", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnStateUpdated_Ljava_lang_String_Ljava_lang_String_Handler:Com.Starmicronics.Stario.IStarProxiPRNTManagerCallbackInvoker, StarMicronicsSDK")]
        void OnStateUpdated (string p0, string p1);

    }
}

// Stand-in for Java.Interop.JniPeerMembers and JniType (Java.Interop): a bound class's members,
// reached by "name.signature" keys and routed to the Java side of stubs.
using System;
using Android.Runtime;
using Java.Interop.JavaSide;

namespace Java.Interop
{
    public sealed class JniType
    {
        public JniType(string name)
        {
            Name = name;
            Class = JavaVM.FindClass(name);
            if (Class == null)
                throw JNIEnv.Managed(new JavaException("java.lang.NoClassDefFoundError: " + name));
            PeerReference = new JniObjectReference(JavaVM.NewRef(Class, true));
        }

        public string Name { get; }
        public JniObjectReference PeerReference { get; }
        internal JavaClass Class { get; }
    }

    public class JniPeerMembers
    {
        JniType type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }
        public Type ManagedPeerType { get; }
        public JniType JniPeerType => type ?? (type = new JniType(JniPeerTypeName));
        public JniInstanceMethods InstanceMethods { get; }
        public JniInstanceFields InstanceFields { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniStaticFields StaticFields { get; }

        static object Target(IJavaPeerable self)
        {
            if (self == null || !self.PeerReference.IsValid)
                throw new ObjectDisposedException(self?.GetType().FullName ?? "null", "The Java peer has no handle.");
            return JavaVM.Resolve(self.PeerReference.Handle);
        }

        static string SignatureOf(string key) => key.Substring(key.IndexOf('.') + 1);

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;
            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                var cls = members.JniPeerType.Class;
                object o = JNIEnv.Guard(() => JavaVM.New(cls, constructorSignature, Signature.Arguments(constructorSignature, (long*)parameters)));
                return new JniObjectReference(JavaVM.NewRef(o));
            }

            // The Java constructor already ran in StartCreateInstance.
            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters)
            {
            }

            unsafe object Invoke(string key, IJavaPeerable self, JniArgumentValue* parameters)
            {
                object target = Target(self);
                object[] args = Signature.Arguments(SignatureOf(key), (long*)parameters);
                return JNIEnv.Guard(() => JavaVM.Call(target, key, args));
            }

            public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters);
            public unsafe bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)Invoke(encodedMember, self, parameters);
            public unsafe int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Invoke(encodedMember, self, parameters);
            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, self, parameters)));

            public unsafe void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => Invoke(encodedMember, self, parameters);
            public unsafe int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)Invoke(encodedMember, self, parameters);
            public unsafe JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, self, parameters)));
        }

        public sealed class JniInstanceFields
        {
            readonly JniPeerMembers members;
            internal JniInstanceFields(JniPeerMembers members) { this.members = members; }

            public bool GetBooleanValue(string encodedMember, IJavaPeerable self) => (bool)JavaVM.GetField(Target(self), null, encodedMember);
            public int GetInt32Value(string encodedMember, IJavaPeerable self) => (int)JavaVM.GetField(Target(self), null, encodedMember);
            public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) => new JniObjectReference(JavaVM.NewRef(JavaVM.GetField(Target(self), null, encodedMember)));

            public void SetValue(string encodedMember, IJavaPeerable self, bool value) => JavaVM.SetField(Target(self), null, encodedMember, value);
            public void SetValue(string encodedMember, IJavaPeerable self, int value) => JavaVM.SetField(Target(self), null, encodedMember, value);
            public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) => JavaVM.SetField(Target(self), null, encodedMember, JavaVM.Resolve(value.Handle));
        }

        public sealed class JniStaticMethods
        {
            readonly JniPeerMembers members;
            internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

            unsafe object Invoke(string key, JniArgumentValue* parameters)
            {
                var cls = members.JniPeerType.Class;
                object[] args = Signature.Arguments(SignatureOf(key), (long*)parameters);
                return JNIEnv.Guard(() => JavaVM.CallStatic(cls, key, args));
            }

            public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => Invoke(encodedMember, parameters);
            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => new JniObjectReference(JavaVM.NewRef(Invoke(encodedMember, parameters)));
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;
            internal JniStaticFields(JniPeerMembers members) { this.members = members; }

            public JniObjectReference GetObjectValue(string encodedMember) => new JniObjectReference(JavaVM.NewRef(JavaVM.GetField(null, members.JniPeerType.Class, encodedMember)));
        }
    }
}

// Stand-in for Android.Runtime.JNINativeWrapper (Mono.Android): wraps the n_* callbacks Java calls.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        // Mono.Android adds an exception filter around the callback; here Java calls it directly.
        public static Delegate CreateDelegate(Delegate dlg) => dlg ?? throw new ArgumentNullException(nameof(dlg));
    }
}

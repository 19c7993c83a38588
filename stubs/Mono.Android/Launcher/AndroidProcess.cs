// Stands in for the start of an Android app's process (zygote, then ActivityThread.main): not built into
// Mono.Android but compiled into the app's head (its csproj links this file), it hands the head's assembly to
// Android.App.ActivityThread, which starts the activity marked [Activity(MainLauncher = true)].
internal static class AndroidProcess
{
    static int Main(string[] args) => Android.App.ActivityThread.Main(typeof(AndroidProcess).Assembly, args);
}

// Stands in for AndroidX.Core.Content.FileProvider (with Java.IO.File, the file it is handed): the content:// URI by
// which another app may read one of this app's files, when the intent grants it read permission. It names any
// file by its path under "root" and does not read the paths the manifest declares.
namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace AndroidX.Core.Content
{
    public class FileProvider
    {
        /// <summary>content://authority/root/path: the file by its path, as a provider declaring a root path names it.</summary>
        public static Android.Net.Uri GetUriForFile(Android.Content.Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/root" + new System.Uri(file.AbsolutePath).AbsolutePath);
        }
    }
}

using System;
using System.IO;

namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Where the app keeps its files: $SMARTADMS_DATA, else ~/.local/share/SmartADMS.</summary>
    internal static class AppFolders
    {
        public static string Data
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SMARTADMS_DATA");
                if (string.IsNullOrWhiteSpace(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "SmartADMS");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>A folder under the data folder, created on first use.</summary>
        public static string Sub(string name)
        {
            string path = Path.Combine(Data, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

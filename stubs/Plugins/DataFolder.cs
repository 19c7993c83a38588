// Stand-in helper (no real package): the data folder every plugin stand-in writes to
// ($SMARTADMS_DATA, else ~/.local/share/SmartADMS) and the devices.json beside the program.
using System;
using System.IO;
using System.Text.Json;

namespace Plugins
{
    internal static class DataFolder
    {
        /// <summary>The data folder, created on first use.</summary>
        public static string Path
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("SMARTADMS_DATA");
                if (string.IsNullOrWhiteSpace(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "SmartADMS");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>A subfolder of the data folder, created on first use.</summary>
        public static string Sub(string name)
        {
            string path = System.IO.Path.Combine(Path, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>An address or name made safe as a file name ('/' and the like become '_').</summary>
        public static string FileName(string name)
        {
            char[] bad = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (Array.IndexOf(bad, chars[i]) >= 0 || chars[i] == '\\')
                    chars[i] = '_';
            return new string(chars);
        }

        /// <summary>One section of devices.json (next to the program), or an undefined element when absent.</summary>
        public static JsonElement Devices(string section)
        {
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "devices.json");
            if (!File.Exists(file))
                return default;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(section, out JsonElement value))
                    return value.Clone();
            }
            return default;
        }
    }
}

// Stands in for the phone itself: loads stubs/devices.json (copied next to Mono.Android.dll) and names the data
// folder. Each section describes what one family of stand-ins reports: "phone" (Build, screen, ids, package),
// "bluetooth" (adapter, devices around the phone, their advertisements and serial bytes), "starPrinters",
// "zebraPrinters".
using System;
using System.IO;
using System.Text.Json;

namespace Android.App
{
    internal static class DeviceData
    {
        static readonly Lazy<JsonElement> root = new Lazy<JsonElement>(() =>
        {
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json"));
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (var document = JsonDocument.Parse(text, options))
                return document.RootElement.Clone();
        });

        /// <summary>The data folder: $SMARTADMS_DATA, else ~/.local/share/SmartADMS.</summary>
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("SMARTADMS_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "SmartADMS");
                return folder;
            }
        }

        /// <summary>A top-level section of devices.json (an undefined element when it is absent).</summary>
        public static JsonElement Section(string name) => Get(root.Value, name);

        public static JsonElement Get(JsonElement element, string name)
        {
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out var value) ? value : default;
        }

        public static string String(JsonElement element, string name)
        {
            var value = Get(element, name);
            return value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        public static double Number(JsonElement element, string name, double fallback = 0)
        {
            var value = Get(element, name);
            return value.ValueKind == JsonValueKind.Number ? value.GetDouble() : fallback;
        }

        public static bool Bool(JsonElement element, string name)
        {
            return Get(element, name).ValueKind == JsonValueKind.True;
        }

        public static JsonElement[] Array(JsonElement element, string name)
        {
            var value = Get(element, name);
            if (value.ValueKind != JsonValueKind.Array)
                return new JsonElement[0];
            var items = new JsonElement[value.GetArrayLength()];
            int i = 0;
            foreach (var item in value.EnumerateArray())
                items[i++] = item;
            return items;
        }
    }
}

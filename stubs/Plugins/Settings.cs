// Stand-in for Plugin.Settings (Xam.Plugins.Settings): values kept in <data>/settings.json, read back typed as asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    internal sealed class SettingsImplementation : ISettings
    {
        private readonly object gate = new object();
        private string loadedFrom;
        private DateTime loadedStamp;
        private JsonObject values;

        public T GetValueOrDefault<T>(string key, T defaultValue = default)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                JsonObject all = Load();
                if (!all.TryGetPropertyValue(key, out JsonNode node) || node == null)
                    return defaultValue;
                try
                {
                    return node.Deserialize<T>();
                }
                catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is FormatException)
                {
                    return defaultValue; // stored under another type
                }
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                JsonObject all = Load();
                JsonNode node = JsonSerializer.SerializeToNode(value);
                if (all.TryGetPropertyValue(key, out JsonNode old) && JsonNode.DeepEquals(old, node))
                    return false;
                all[key] = node;
                Save(all);
                return true;
            }
        }

        private static string FilePath => Path.Combine(Plugins.DataFolder.Path, "settings.json");

        private JsonObject Load()
        {
            // read again when the data folder or the file changed (e.g. the app's data was cleared)
            string path = FilePath;
            DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (values == null || loadedFrom != path || loadedStamp != stamp)
            {
                values = stamp != DateTime.MinValue ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject() : new JsonObject();
                loadedFrom = path;
                loadedStamp = stamp;
            }
            return values;
        }

        private void Save(JsonObject all)
        {
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, all.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, path, true);
            loadedStamp = File.GetLastWriteTimeUtc(path);
        }
    }
}

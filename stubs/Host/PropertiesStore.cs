// Stands in for the phone platform: keeps Application.Properties in a file across starts, as a phone does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace NorvoNo.Host
{
    // Saves each value with its type: {"key": {"Type": "DateTime", "Value": "2024-01-01T00:00:00.0000000Z"}}.
    internal sealed class PropertiesStore : IDeserializer
    {
        public const string FileName = "properties.json";

        private sealed class Entry
        {
            public string Type { get; set; }

            public string Value { get; set; }
        }

        public static string FilePath => Path.Combine(PhoneHost.DataFolder, FileName);

        // Answers at once: Application.Properties waits on this task's Result on the main thread.
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                var entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath));
                foreach (var pair in entries ?? new Dictionary<string, Entry>())
                {
                    properties[pair.Key] = FromText(pair.Value);
                }
            }
            return Task.FromResult<IDictionary<string, object>>(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var entries = new Dictionary<string, Entry>();
            foreach (var pair in properties)
            {
                entries[pair.Key] = ToText(pair.Key, pair.Value);
            }
            Directory.CreateDirectory(PhoneHost.DataFolder);
            var temp = FilePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(entries, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, FilePath, true);
            return Task.CompletedTask;
        }

        // The app keeps text and times in its settings.
        private static Entry ToText(string key, object value)
        {
            switch (value)
            {
                case string s: return new Entry { Type = "String", Value = s };
                case DateTime t: return new Entry { Type = "DateTime", Value = t.ToString("o", CultureInfo.InvariantCulture) };
                default:
                    // Other types throw here, while the platform's own store also keeps numbers,
                    // bools and any other value its DataContractSerializer accepts.
                    throw new NotSupportedException(
                        $"Application.Properties[\"{key}\"] holds a {value?.GetType()}; the stand-in platform keeps only text and times.");
            }
        }

        private static object FromText(Entry entry)
        {
            return entry.Type == "DateTime"
                ? DateTime.Parse(entry.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : (object)entry.Value;
        }
    }
}

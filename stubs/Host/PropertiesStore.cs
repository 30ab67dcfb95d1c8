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

        private static Entry ToText(string key, object value)
        {
            var c = CultureInfo.InvariantCulture;
            switch (value)
            {
                case null: return new Entry { Type = "null" };
                case string s: return new Entry { Type = "String", Value = s };
                case bool b: return new Entry { Type = "Boolean", Value = b ? "true" : "false" };
                case int i: return new Entry { Type = "Int32", Value = i.ToString(c) };
                case long l: return new Entry { Type = "Int64", Value = l.ToString(c) };
                case double d: return new Entry { Type = "Double", Value = d.ToString("R", c) };
                case decimal m: return new Entry { Type = "Decimal", Value = m.ToString(c) };
                case DateTime t: return new Entry { Type = "DateTime", Value = t.ToString("o", c) };
                case DateTimeOffset o: return new Entry { Type = "DateTimeOffset", Value = o.ToString("o", c) };
                case Guid g: return new Entry { Type = "Guid", Value = g.ToString() };
                default:
                    throw new NotSupportedException(
                        $"Application.Properties[\"{key}\"] holds a {value.GetType()}; the stand-in platform keeps only simple values.");
            }
        }

        private static object FromText(Entry entry)
        {
            var c = CultureInfo.InvariantCulture;
            switch (entry.Type)
            {
                case "String": return entry.Value;
                case "Boolean": return entry.Value == "true";
                case "Int32": return int.Parse(entry.Value, c);
                case "Int64": return long.Parse(entry.Value, c);
                case "Double": return double.Parse(entry.Value, c);
                case "Decimal": return decimal.Parse(entry.Value, c);
                case "DateTime": return DateTime.Parse(entry.Value, c, DateTimeStyles.RoundtripKind);
                case "DateTimeOffset": return DateTimeOffset.Parse(entry.Value, c, DateTimeStyles.RoundtripKind);
                case "Guid": return Guid.Parse(entry.Value);
                default: return null;
            }
        }
    }
}

// Stand-in for BepInEx's configuration (BepInEx.Configuration): settings bound from a real file,
// BepInEx/config/<GUID>.cfg, in the loader's text format. Not the loader, a plain stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace BepInEx.Configuration
{
    /// <summary>
    /// Empty here, so an acceptable-value range never clamps or checks a value and is never written
    /// to the file, unlike in BepInEx.
    /// </summary>
    public abstract class AcceptableValueBase
    {
    }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public string Section { get; }
        public string Key { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public object DefaultValue { get; }
        public abstract object BoxedValue { get; set; }

        /// <summary>The text the file holds for this entry; values set while SaveOnConfigSet is off stay out of it.</summary>
        internal string savedValue;

        protected ConfigEntryBase(ConfigFile file, string section, string key, Type type, object defaultValue, ConfigDescription description)
        {
            ConfigFile = file;
            Section = section;
            Key = key;
            SettingType = type;
            DefaultValue = defaultValue;
            Description = description;
        }

        public string GetSerializedValue() => ToText(BoxedValue);
        public void SetSerializedValue(string value) => BoxedValue = FromText(value, SettingType);

        internal static string ToText(object value) => value switch
        {
            bool b => b ? "true" : "false",
            IFormattable f and not Enum => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value?.ToString() ?? ""
        };

        internal static object FromText(string text, Type type) => type.IsEnum
            ? Enum.Parse(type, text.Trim(), true)
            : type == typeof(string) ? text : Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, ConfigDescription description)
            : base(file, section, key, typeof(T), defaultValue, description) => value = defaultValue;

        public T Value
        {
            get => value;
            // Reports a change on every set, even to the same value, and clamps nothing; BepInEx's
            // setter clamps to the acceptable values and does nothing when the value is unchanged.
            set
            {
                this.value = value;
                ConfigFile.OnSettingChanged(this);
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }

    public class ConfigFile
    {
        private readonly Dictionary<(string section, string key), ConfigEntryBase> entries = new();
        private readonly Dictionary<(string section, string key), string> orphans = new();
        private readonly BepInPlugin owner;
        private bool loading;

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata = null)
        {
            ConfigFilePath = configPath;
            owner = ownerMetadata;
            if (File.Exists(configPath)) Reload();
            else if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>Returns the value the file holds, else the default, and writes the entry into the file.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            if (entries.TryGetValue((section, key), out var existing))
                return (ConfigEntry<T>)existing;
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, configDescription);
            entries[(section, key)] = entry;
            entry.savedValue = entry.GetSerializedValue();
            if (orphans.Remove((section, key), out var text))
                Load(entry, text);
            Save();
            return entry;
        }

        private void Load(ConfigEntryBase entry, string text)
        {
            loading = true;
            // Text that fails to parse is dropped without a message, leaving the entry's current
            // value; BepInEx logs a warning for it.
            try { entry.SetSerializedValue(text); }
            catch (Exception) { }
            finally { loading = false; }
            entry.savedValue = entry.GetSerializedValue();
        }

        internal void OnSettingChanged(ConfigEntryBase entry)
        {
            if (loading || !SaveOnConfigSet) return;
            entry.savedValue = entry.GetSerializedValue();
            Save();
        }

        /// <summary>Reads the file again; bound entries take its values.</summary>
        public void Reload()
        {
            string section = "";
            foreach (var raw in File.ReadAllLines(ConfigFilePath))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.IndexOf('=') is var eq and > 0)
                {
                    var key = (section, line.Substring(0, eq).Trim());
                    var text = line.Substring(eq + 1).Trim();
                    if (entries.TryGetValue(key, out var entry)) Load(entry, text);
                    else orphans[key] = text;
                }
            }
        }

        /// <summary>
        /// Writes each entry's savedValue, so a value set while SaveOnConfigSet was off stays out
        /// even of an explicit Save; BepInEx's Save writes the current values.
        /// </summary>
        public void Save()
        {
            var text = new StringBuilder();
            if (owner != null)
                text.AppendLine($"## Settings file was created by plugin {owner.Name} v{owner.Version}").AppendLine($"## Plugin GUID: {owner.GUID}").AppendLine();
            var all = entries.Select(e => (e.Key.section, e.Key.key, entry: e.Value, text: e.Value.savedValue))
                .Concat(orphans.Select(o => (o.Key.section, o.Key.key, entry: (ConfigEntryBase)null, text: o.Value)));
            foreach (var section in all.GroupBy(e => e.section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                text.AppendLine($"[{section.Key}]").AppendLine();
                foreach (var (_, key, entry, value) in section.OrderBy(e => e.key, StringComparer.Ordinal))
                {
                    if (entry != null)
                    {
                        if (!string.IsNullOrEmpty(entry.Description?.Description))
                            text.AppendLine("## " + entry.Description.Description.Replace("\n", "\n## "));
                        text.AppendLine($"# Setting type: {entry.SettingType.Name}").AppendLine($"# Default value: {ConfigEntryBase.ToText(entry.DefaultValue)}");
                        if (entry.SettingType.IsEnum)
                            text.AppendLine("# Acceptable values: " + string.Join(", ", Enum.GetNames(entry.SettingType)));
                    }
                    text.AppendLine($"{key} = {value}").AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, text.ToString());
        }
    }
}

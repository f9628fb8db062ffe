using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using YamlDotNet.RepresentationModel;

namespace CreatureLevelControl
{
    /// <summary>
    /// A set of rules read from YAML texts. Each top-level key is a section handed to
    /// ParsePrimarySection, except "groups", which names user groups and their members.
    /// </summary>
    public abstract class ConfigFile
    {
        public class Section
        {
            public string dictKey;
            public YamlMappingNode mapping;
        }

        /// <summary>What a kind of config file tells the loader: its files, its synced texts and how to process them.</summary>
        public interface Loader
        {
            ConfigFile InstantiateConfig();
            void ProcessConfig();
            ConfigFile ConfigFile { get; set; }
            string FilePattern { get; }
            string EditButtonName { get; }
            ServerSync.CustomSyncedValue<List<string>> FileData { get; }
            bool Enabled { get; }
        }

        private const int MaxWorldLevel = 7;

        /// <summary>User groups: group name to member names.</summary>
        private readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();

        protected abstract void ParsePrimarySection(Section section);

        /// <summary>Reads one YAML text into these rules.</summary>
        public void Parse(string yaml)
        {
            var stream = new YamlStream();
            stream.Load(new StringReader(yaml));
            if (stream.Documents.Count == 0 || stream.Documents[0].RootNode is not YamlMappingNode root) return;
            foreach (var (key, value) in root.Children)
            {
                string name = ((YamlScalarNode)key).Value;
                if (name == "groups" && value is YamlMappingNode groupNodes)
                {
                    foreach (var (group, members) in groupNodes.Children)
                        groups[((YamlScalarNode)group).Value] = ((YamlSequenceNode)members).Children.Select(m => ((YamlScalarNode)m).Value).ToList();
                    continue;
                }
                ParsePrimarySection(new Section { dictKey = name, mapping = value as YamlMappingNode ?? new YamlMappingNode() });
            }
        }

        private static bool TryParse<T>(YamlNode node, out T value) where T : struct
        {
            value = default;
            if (node is not YamlScalarNode { Value: { } text }) return false;
            try
            {
                value = (T)Convert.ChangeType(text.Trim(), typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
            {
                return false;
            }
        }

        private static void LogUnparsable(Section section, string key, YamlNode node) =>
            Debug.LogWarning($"Could not parse '{node}' for '{key}' in section '{section.dictKey}'; it is left out.");

        /// <summary>Sets the field from the scalar under key; an absent key leaves it, a value that doesn't parse is logged and left out.</summary>
        protected void ParseScalarFromObject<T>(ref T? field, Section section, string key) where T : struct
        {
            if (!section.mapping.Children.TryGetValue(new YamlScalarNode(key), out var node)) return;
            if (TryParse(node, out T value)) field = value;
            else LogUnparsable(section, key, node);
        }

        /// <summary>A plain scalar sets world level 0; a mapping sets each world level it names.</summary>
        protected void ParseWorldlevelToSingleScalar<T>(ref Dictionary<int, T?> map, Section section, string key) where T : struct
        {
            if (!section.mapping.Children.TryGetValue(new YamlScalarNode(key), out var node)) return;
            map ??= new Dictionary<int, T?>();
            var levels = node is YamlMappingNode mapping ? mapping.Children.ToList() : new List<KeyValuePair<YamlNode, YamlNode>> { new(new YamlScalarNode("0"), node) };
            foreach (var (level, levelValue) in levels)
            {
                if (TryParse(level, out int worldLevel) && TryParse(levelValue, out T value)) map[worldLevel] = value;
                else LogUnparsable(section, key, levelValue);
            }
        }

        /// <summary>The first value given wins.</summary>
        protected void AssignConfig<T>(ref T? target, T? source) where T : struct => target ??= source;

        /// <summary>Each world level the target lacks is taken from the source.</summary>
        protected void AssignConfig<T>(ref Dictionary<int, T?> target, Dictionary<int, T?> source) where T : struct
        {
            if (source == null) return;
            target ??= new Dictionary<int, T?>();
            foreach (var (level, value) in source)
                target.TryAdd(level, value);
        }

        /// <summary>Every world level 0 to 7 gets the value of the nearest lower or equal level given, or null where none is.</summary>
        protected void fillWorldLevels<T>(Dictionary<int, T?> map) where T : struct
        {
            if (map == null) return;
            T? last = null;
            for (int level = 0; level <= MaxWorldLevel; level++)
            {
                if (map.TryGetValue(level, out var value) && value != null) last = value;
                else map[level] = last;
            }
        }

        /// <summary>Appends, lowercased, each user group that has this name among its members.</summary>
        protected void resolveGroupsForName(List<string> names, string name)
        {
            foreach (var (group, members) in groups)
                if (members.Any(member => string.Equals(member, name, StringComparison.OrdinalIgnoreCase)) && !names.Contains(group.ToLower()))
                    names.Add(group.ToLower());
        }
    }
}

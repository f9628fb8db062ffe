// Stand-in for the BepInEx mod loader (BepInEx.dll): its plug-in base class, attributes, paths,
// log sources and the chainloader that starts plug-ins. Not the loader, a plain stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = System.Version.Parse(Version);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
        public Version MinimumVersion { get; }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }

        /// <summary>A hard dependency on at least that version.</summary>
        public BepInDependency(string DependencyGUID, string MinimumDependencyVersion) : this(DependencyGUID) =>
            MinimumVersion = Version.Parse(MinimumDependencyVersion);
    }

    public static class Paths
    {
        /// <summary>The game folder; the current directory unless the host or a test points it elsewhere.</summary>
        public static string GameRootPath { get; set; } = Directory.GetCurrentDirectory();
        public static string ConfigPath => Path.Combine(GameRootPath, "BepInEx", "config");
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        /// <summary>Logger and Config are ready before the plug-in's own constructor runs.</summary>
        protected BaseUnityPlugin()
        {
            var metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"), false, metadata);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) => SourceName = sourceName;

        /// <summary>
        /// Writes straight to the console in the "[Level  :Source]" form; BepInEx's ManualLogSource
        /// instead raises a log event, and its registered listeners write or filter it.
        /// </summary>
        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName}] {data}");

        public void LogInfo(object data) => Log("Info", data);
        public void LogDebug(object data) => Log("Debug", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogError(object data) => Log("Error", data);
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        private static readonly ManualLogSource log = new ManualLogSource("BepInEx");

        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();

        /// <summary>
        /// Starts every plug-in class of the assemblies, each on its own GameObject, after the
        /// plug-ins it depends on; one whose hard dependency is missing or too old is not started.
        /// </summary>
        public static void LoadPlugins(params Assembly[] assemblies)
        {
            // Takes the assemblies from its caller, where BepInEx's chainloader finds plug-in
            // assemblies itself in its plugins folder.
            var pending = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<BepInPlugin>() != null)
                .ToList();
            var guids = pending.Select(t => t.GetCustomAttribute<BepInPlugin>().GUID).ToHashSet();
            while (pending.Count > 0)
            {
                var type = pending.FirstOrDefault(t => t.GetCustomAttributes<BepInDependency>()
                    .All(d => PluginInfos.ContainsKey(d.DependencyGUID) || !guids.Contains(d.DependencyGUID)));
                if (type == null)
                {
                    log.LogError("Circular plug-in dependencies: " + string.Join(", ", pending));
                    return;
                }
                pending.Remove(type);
                Start(type);
            }
        }

        private static void Start(Type type)
        {
            var metadata = type.GetCustomAttribute<BepInPlugin>();
            foreach (var dependency in type.GetCustomAttributes<BepInDependency>())
            {
                if (dependency.Flags != BepInDependency.DependencyFlags.HardDependency) continue;
                PluginInfos.TryGetValue(dependency.DependencyGUID, out var found);
                if (found == null || (dependency.MinimumVersion != null && found.Metadata.Version < dependency.MinimumVersion))
                {
                    log.LogError($"Could not load [{metadata.Name} {metadata.Version}] because it needs {dependency.DependencyGUID} {dependency.MinimumVersion}");
                    return;
                }
            }
            var info = new PluginInfo { Metadata = metadata };
            PluginInfos[metadata.GUID] = info;
            log.LogInfo($"Loading [{metadata.Name} {metadata.Version}]");
            try
            {
                info.Instance = (BaseUnityPlugin)new GameObject(metadata.Name).AddComponent(type);
            }
            catch (Exception e)
            {
                PluginInfos.Remove(metadata.GUID);
                log.LogError($"Error loading [{metadata.Name} {metadata.Version}]: {(e as TargetInvocationException)?.InnerException ?? e}");
            }
        }
    }
}

// Stand-in for the RRRCore plug-in (not to be had here): a small working replacement with the
// members RRRBetterRaids calls. Its plug-in raises LateLoadComplete after the game's ZNetScene wakes.
using System;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;

namespace RRRCore
{
    public static class RRRPluginGuids
    {
        public const string RRRCore_Dep = "rrr.core";
        public const string NPCs = "rrr.npcs";
        public const string Monsters = "rrr.monsters";
        public const string CustomRaid = "rrr.customraids";

        /// <summary>The GUID of an RRR plug-in by its name, "RRRNpcs" or "RRRMonsters".</summary>
        public static string FromName(string name) => name switch
        {
            "RRRNpcs" => NPCs,
            "RRRMonsters" => Monsters,
            "RRRCore" => RRRCore_Dep,
            _ => throw new ArgumentException("Unknown RRR plug-in: " + name)
        };
    }

    [BepInPlugin(RRRPluginGuids.RRRCore_Dep, "RRRCore", "0.2.6")]
    public class RRRCorePlugin : BaseUnityPlugin
    {
        private void Awake() => new Harmony(RRRPluginGuids.RRRCore_Dep).PatchAll(typeof(RRRLateLoadPrefabs));
    }

    public static class RRRLateLoadPrefabs
    {
        /// <summary>Raised when the game's prefabs are loaded: after ZNetScene wakes.</summary>
        public static event Action LateLoadComplete;

        [HarmonyPatch(typeof(ZNetScene), "Awake"), HarmonyPostfix]
        private static void AfterZNetSceneAwake() => LateLoadComplete?.Invoke();
    }

    public static class Util
    {
        public static bool DoesPluginExist(string guid) => Chainloader.PluginInfos.ContainsKey(guid);

        /// <summary>The engine's null check: false for a destroyed object too.</summary>
        public static bool IsNotNull(UnityEngine.Object obj) => obj;
    }

    /// <summary>Holds no members: RRRBetterRaids imports it with a using static directive, and its toggle patches are RRRCore.config.RRRTogglePatch.</summary>
    public static class RRRTogglePatch
    {
    }
}

namespace RRRCore.config
{
    public class RRRConfig<T>
    {
        public ConfigEntry<T> Entry { get; }

        public RRRConfig(ConfigEntry<T> entry) => Entry = entry;

        public T GetValue() => Entry.Value;
    }

    public static class RRRConfig
    {
        public static RRRConfig<T> Bind<T>(ConfigFile config, string section, string key, T defaultValue, string description) =>
            new RRRConfig<T>(config.Bind(section, key, defaultValue, description));
    }

    /// <summary>A switchable group of Harmony patches: one bool setting, named after the patch class, read on every call.</summary>
    public abstract class RRRTogglePatch
    {
        private ConfigEntry<bool> enabled;

        public string Description { get; protected set; } = "";

        public RRRTogglePatch Bind(Harmony harmony, ConfigFile config, string section)
        {
            enabled = config.Bind(section, GetType().Name, true, Description);
            harmony.PatchAll(GetType());
            return this;
        }

        public bool PatchIsEnabled() => enabled.Value;
    }
}

// Stand-in for the RRRNpcs plug-in (not to be had here): a small working replacement with the
// members RRRBetterRaids calls.
using BepInEx;
using BepInEx.Configuration;

namespace RRRNpcs
{
    public static class RRRNpcName
    {
        /// <summary>The prefab name of that tier's hostile NPC.</summary>
        public static string HostileTiered(int tier) => $"RRR_NPC_Hostile_T{tier}";
    }

    [BepInPlugin(RRRCore.RRRPluginGuids.NPCs, "RRRNpcs", "0.2.6")]
    [BepInDependency(RRRCore.RRRPluginGuids.RRRCore_Dep)]
    public class RRRNpcsPlugin : BaseUnityPlugin
    {
        private void Awake() => Configs.Hostiles = Config.Bind("NPCs", "EnableHostiles", true, "Enable the hostile NPCs.");
    }

    public static class Configs
    {
        internal static ConfigEntry<bool> Hostiles;

        public static bool IsHostilesEnabled() => Hostiles.Value;
    }
}

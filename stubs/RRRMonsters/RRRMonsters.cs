// Stand-in for the RRRMonsters plug-in (not to be had here): a small working replacement with the
// members RRRBetterRaids calls, one setting per monster.
using System;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;

namespace RRRMonsters
{
    public enum RRRMonsterName { TrollTosser, Grig, VengefulGhost }

    [BepInPlugin(RRRCore.RRRPluginGuids.Monsters, "RRRMonsters", "0.2.6")]
    [BepInDependency(RRRCore.RRRPluginGuids.RRRCore_Dep)]
    public class RRRMonstersPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            foreach (RRRMonsterName monster in Enum.GetValues(typeof(RRRMonsterName)))
                Configs.MonsterEnabled[monster] = Config.Bind("Monsters", monster.ToString(), true, $"Enable the {monster}.");
        }
    }

    public static class Configs
    {
        internal static readonly Dictionary<RRRMonsterName, ConfigEntry<bool>> MonsterEnabled = new Dictionary<RRRMonsterName, ConfigEntry<bool>>();

        public static bool IsMonsterEnabled(RRRMonsterName monster) => MonsterEnabled[monster].Value;
    }
}

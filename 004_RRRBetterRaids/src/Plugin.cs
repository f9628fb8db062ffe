/*
 * Plugin entry point: keeps the logger, holds the shared event timing constants and key names, and
 * hands a Harmony instance and the config file to Configs.Awake, which does all setup. CustomRaid,
 * NPCs and Monsters are soft dependencies.
 */
using BepInEx;
using BepInEx.Logging;
using RRRBetterRaids;
using HarmonyLib;
using static RRRCore.RRRPluginGuids;

namespace RRRBetterRaids;

[BepInPlugin(GUID, NAME, VERSION)]
[BepInDependency(RRRCore_Dep, "0.2.6")]
[BepInDependency(CustomRaid, BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency(NPCs, BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency(Monsters, BepInDependency.DependencyFlags.SoftDependency)]
public class Plugin : BaseUnityPlugin
{
  private const string GUID = "com.britera.rrrbetterraids";
  private const string NAME = "RRRBetterRaids";
  private const string VERSION = "0.2.1";
  internal static ManualLogSource log;

  /// <summary>
  /// Ordered 5 &lt; 10 &lt; 20: spawning stops at 5 seconds, reports reset only past 10, and events
  /// end at 20 unless they are extended.
  /// </summary>
  internal const float EventSpawnPeriod = 5f;
  internal const float EventResetPeriod = 10f;
  internal const float EventDuration = 20f;
  /// <summary>
  /// The global keys set when a Ghost or a Deathsquito dies; the custom events of those mobs
  /// require them.
  /// </summary>
  public const string KeyKilledGhost = "killed_ghost";
  public const string KeyKilledDeathsquito = "killed_deathsquito";

  private void Awake()
  {
    log = Logger;
    // The Harmony instance uses the plugin GUID as its id.
    Configs.Awake(new Harmony(GUID), Config);
  }
}

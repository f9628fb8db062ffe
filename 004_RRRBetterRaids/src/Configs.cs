/*
 * Declares the mod's settings and raid patches, and applies the settings to the game's event
 * system once late prefab loading has finished. Awake binds the number and feature settings, wraps
 * each nested patch class in a toggle, and fills CustomEventsEnabled with one enable flag per
 * custom raid. Raids that need another mod get a flag only when that mod is installed. Load runs
 * later, through the LateLoadComplete event, and rewrites RandEventSystem.instance. Each patch
 * method first reads its own toggle field, so Awake must assign those fields before the game
 * reaches a patched method.
 */
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using RRRCore.config;
using static RRRCore.RRRTogglePatch;
using static RRRBetterRaids.CustomEvents;
using static Heightmap.Biome;

namespace RRRBetterRaids;

public static class Configs
{
  private const string DESCRIPTION_DISABLE = "Disable to remove this raid.";
  private const string SECTION_OPTIONAL = "Features";

  /// <summary>
  /// Kept so that Load can reload the file long after Awake has returned.
  /// </summary>
  private static ConfigFile Config;

  public static RRRConfig<int> EventIntervalMin;
  public static RRRConfig<int> RandomEventChance;
  public static RRRConfig<int> EventMobCountMulti;

  public static RRRConfig<bool> EnableEventTimerControl;
  public static RRRConfig<bool> EnableVanillaEventFixes;
  public static RRRConfig<bool> EnableScaleVanillaEvents;
  public static RRRConfig<bool> EnableAllEventsAllBiomes;

  public static RRRTogglePatch Patch_RaidersPersistAfterRaid;
  public static RRRTogglePatch Patch_RaidersNeverFlee;
  public static RRRTogglePatch Patch_RaidersAlwaysAlert;
  public static RRRTogglePatch Patch_RaidersIgnoreIrrelevantEnemies;
  public static RRRTogglePatch Patch_DontOverlapRandomEvents;
  public static RRRTogglePatch Patch_EventsDontEndUntilMobsDie;
  public static RRRTogglePatch Patch_DontRespawnEventMobs;
  public static RRRTogglePatch Patch_PostponeEventIfNoOneHome;
  public static RRRTogglePatch Patch_UpdateEventMobMinimapPins;
  public static RRRTogglePatch Patch_AlwaysForceEventEnvironment;
  public static RRRTogglePatch Patch_CatchMobDeathsForKeys;

  /// <summary>
  /// Keyed by the CustomEvent object itself. GenerateEvents indexes it directly, so looking up a
  /// raid that was never added here throws KeyNotFoundException.
  /// </summary>
  public static Dictionary<CustomEvent, RRRConfig<bool>> CustomEventsEnabled;

  /// <summary>
  /// Binding order matters only for CustomEventsEnabled: it must exist before WriteConfigs adds to
  /// it. Load is only subscribed here and runs later.
  /// </summary>
  internal static void Awake(Harmony harmony, ConfigFile config)
  {
    Config = config;

    EventIntervalMin = RRRConfig.Bind(config, "Config.Values", "EventIntervalMin", 6, "The interval in minutes between each time the game attempts to start an event. Vanilla game default is 46.");
    RandomEventChance = RRRConfig.Bind(config, "Config.Values", "RandomEventChance", 17, "The percent chance (0-100) that an event starts each EventIntervalMin. Vanilla game default is 20.");
    EventMobCountMulti = RRRConfig.Bind(config, "Config.Values", "EventMobCountMulti", 1, "This will multiply the number of mobs spawned in ALL raids. Increase at your own risk! High settings can spawn a LOT of mobs and may crash your game.");

    EnableEventTimerControl = RRRConfig.Bind(config, SECTION_OPTIONAL, "EnableEventTimerControl", true, "Turn this off to prevent this mod from interacting with event scheduling in any way. Use if you are running another mod that handles event scheduling, like Custom Raids. Force-disables EventIntervalMin, RandomEventChance and PostponeEventIfNoOneHome.");
    EnableVanillaEventFixes = RRRConfig.Bind(config, SECTION_OPTIONAL, "EnableVanillaEventFixes", true, "Applies small fixes to vanilla events. If you modify vanilla events with another mod, you may need to turn this off.");
    EnableScaleVanillaEvents = RRRConfig.Bind(config, SECTION_OPTIONAL, "EnableScaleVanillaEvents", true, "Scale vanilla events up through all higher tiers.");
    EnableAllEventsAllBiomes = RRRConfig.Bind(config, SECTION_OPTIONAL, "EnableAllEventsAllBiomes", true, "Allow vanilla events to trigger in any biome.");

    Patch_RaidersPersistAfterRaid = new RaidersPersistAfterRaid().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_RaidersNeverFlee = new RaidersNeverFlee().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_RaidersAlwaysAlert = new RaidersAlwaysAlert().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_RaidersIgnoreIrrelevantEnemies = new RaidersIgnoreIrrelevantEnemies().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_DontOverlapRandomEvents = new DontOverlapRandomEvents().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_EventsDontEndUntilMobsDie = new EventsDontEndUntilMobsDie().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_DontRespawnEventMobs = new DontRespawnEventMobs().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_PostponeEventIfNoOneHome = new PostponeEventIfNoOneHome().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_UpdateEventMobMinimapPins = new UpdateEventMobMinimapPins().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_AlwaysForceEventEnvironment = new AlwaysForceEventEnvironment().Bind(harmony, config, SECTION_OPTIONAL);
    Patch_CatchMobDeathsForKeys = new CatchMobDeathsForKeys().Bind(harmony, config, SECTION_OPTIONAL);

    CustomEventsEnabled = [];

    // Raids that need only base-game mobs always get an enable flag under "Raids.Enabled".
    foreach (CustomEvent customEvent in Vanilla)
    {
      CustomEventsEnabled.Add(customEvent, RRRConfig.Bind(config, "Raids.Enabled", customEvent.name, true, DESCRIPTION_DISABLE));
    }
    // Each other-mod list gets its own config section. The NPC list and the monster list hold
    // different events, so no key is added twice.
    WriteConfigs("RRRNpcs", config, OtherModRRRNpcs);
    WriteConfigs("RRRMonsters", config, OtherModRRRMonsters);

    // Event generation is deferred to this callback because it looks up prefabs through ZNetScene,
    // and those may not all be registered yet during Awake.
    RRRCore.RRRLateLoadPrefabs.LateLoadComplete += Load;
  }

  private static void WriteConfigs(string otherModName, ConfigFile config, List<CustomEvent> customEvents)
  {
    // When the other mod is absent, nothing is bound, and its raids have no entry in
    // CustomEventsEnabled. GenerateEvents checks DoesPluginExist first, and && stops before the
    // dictionary lookup that would otherwise throw.
    if (RRRCore.Util.DoesPluginExist(RRRCore.RRRPluginGuids.FromName(otherModName)))
    {
      var section = "zOtherMods." + otherModName;
      var descAppend = " Requires other mod: " + otherModName;

      foreach (CustomEvent customEvent in customEvents)
      {
        // Dictionary.Add throws on a duplicate key, so a CustomEvent must appear in only one of
        // the lists passed here or in Vanilla.
        CustomEventsEnabled.Add(customEvent, RRRConfig.Bind(config, section, customEvent.name, true, DESCRIPTION_DISABLE + descAppend));
      }
    }
  }

  /// <summary>
  /// The steps run in a fixed order. Vanilla fixes come first. Custom tiers are added next. Scaling
  /// follows, then ModifyAllEvents, which runs last on every event, including the newly added
  /// custom ones.
  /// </summary>
  private static void Load()
  {
    // Re-reads the config file, so edits made since startup are picked up before the values below
    // are read.
    Config.Reload();

    // When timer control is off, the interval and chance fields are left as they are, so another
    // scheduler's values survive.
    if (EnableEventTimerControl.GetValue())
    {
      RandEventSystem.instance.m_eventIntervalMin = EventIntervalMin.GetValue();
      RandEventSystem.instance.m_eventChance = RandomEventChance.GetValue();
    }
    if (EnableVanillaEventFixes.GetValue()) Events.FirstFixes(RandEventSystem.instance);
    CustomEvents.GenerateEvents(RandEventSystem.instance);
    if (EnableScaleVanillaEvents.GetValue()) Events.ScaleEvents(RandEventSystem.instance);
    Events.ModifyAllEvents(RandEventSystem.instance);
  }

  [HarmonyPatch]
  public class RaidersPersistAfterRaid : RRRTogglePatch
  {
    public RaidersPersistAfterRaid()
    {
      Description = "Raiders will not despawn when raids end, instead they will lose raider status, becoming normal enemies with normal behavior.";
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(MonsterAI), nameof(MonsterAI.UpdateAI))]
    private static void ShedEventStatus(MonsterAI __instance)
    {
      // Runs as a prefix on every AI update, so the toggle is checked on each tick rather than
      // once at startup.
      if (!Patch_RaidersPersistAfterRaid.PatchIsEnabled()) { return; }

      // Once no event is active, any creature still flagged as an event creature loses the flag
      // and then behaves like an ordinary mob.
      if (RRRCore.Util.IsNotNull(__instance) && __instance.IsEventCreature() && !RandEventSystem.HaveActiveEvent())
      {
        __instance.SetEventCreature(false);
      }
    }
  }

  [HarmonyPatch]
  public class RaidersNeverFlee : RRRTogglePatch
  {
    public RaidersNeverFlee()
    {
      Description = "Upon spawning, Raiders will have their AI settings tweaked so that they never flee under any circumstances.";
    }
    [HarmonyPostfix]
    [HarmonyPatch(typeof(MonsterAI), nameof(MonsterAI.Start))]
    private static void NeverFlee(MonsterAI __instance)
    {
      // This postfix runs on MonsterAI.Start, so only creatures already flagged as event creatures
      // when they start are changed. Turning the toggle on later does not affect mobs already
      // spawned.
      if (!Patch_RaidersNeverFlee.PatchIsEnabled()) { return; }

      if (RRRCore.Util.IsNotNull(__instance) && __instance.IsEventCreature())
      {
        // A low-health flee threshold of zero means the creature never reaches it.
        __instance.m_fleeIfLowHealth = 0f;
        __instance.m_fleeIfNotAlerted = false;
        __instance.m_fleeIfHurtWhenTargetCantBeReached = false;
      }
    }
  }

  [HarmonyPatch]
  public class RaidersAlwaysAlert : RRRTogglePatch
  {
    public RaidersAlwaysAlert()
    {
      Description = "Raiders are continuously alerted so that they never become idle. This keeps them aggressive and attacking.";
    }
    [HarmonyPostfix]
    [HarmonyPatch(typeof(MonsterAI), nameof(MonsterAI.UpdateAI))]
    private static void AlwaysAlert(MonsterAI __instance)
    {
      // Alert is called again after every AI update, so the alerted state is refreshed before it
      // can lapse.
      if (!Patch_RaidersAlwaysAlert.PatchIsEnabled()) { return; }

      if (RRRCore.Util.IsNotNull(__instance) && __instance.IsEventCreature())
      {
        ((BaseAI)__instance).Alert();
      }
    }
  }

  [HarmonyPatch]
  public class RaidersIgnoreIrrelevantEnemies : RRRTogglePatch
  {
    public RaidersIgnoreIrrelevantEnemies()
    {
      Description = "Raiders can only target players, and, now allows raiders to target other raiders as well, as long as their factions are hostile, allowing raids to be used for multi-faction \"Battles\". Don't change this on its own. Without this, event mobs can aggro on, for instance, Deer, chasing them away from the event area. If EventsDontEndUntilMobsDie is still enabled, these 'lost mobs' can prolong an event indefinitely.";
    }
  }

  [HarmonyPatch]
  public class DontOverlapRandomEvents : RRRTogglePatch
  {
    public DontOverlapRandomEvents()
    {
      Description = "Ensures you don't get hit by two events at once. Try to disable if you have problems with events starting.";
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(RandEventSystem), nameof(RandEventSystem.StartRandomEvent))]
    private static bool DontOverlap(RandEventSystem __instance)
    {
      if (!Patch_DontOverlapRandomEvents.PatchIsEnabled()) { return true; }

      // Returning false makes Harmony skip the original StartRandomEvent, so no new event can
      // start while one is running. With the toggle off, true lets the original run.
      return RandEventSystem.instance.GetCurrentRandomEvent() is null;
    }
  }

  [HarmonyPatch]
  public class EventsDontEndUntilMobsDie : RRRTogglePatch
  {
    /// <summary>
    /// RPC name shared by the sender in ClientReceivesPing and the handler registered in
    /// RegisterCustomRPC. Both sides must use the same string.
    /// </summary>
    private const string CustomRpcKey = "RRRReportEventMobsFound";

    public EventsDontEndUntilMobsDie()
    {
      Description = "Events will extend indefinitely until there are no event mobs in the event area.";
    }

    [HarmonyPostfix]
    [HarmonyPatch(typeof(RandEventSystem), nameof(RandEventSystem.RPC_SetEvent))]
    private static void ClientReceivesPing(RandEventSystem __instance, string eventName, float time, Vector3 pos)
    {
      if (!Patch_EventsDontEndUntilMobsDie.PatchIsEnabled()) { return; }

      // Only clients with a local scene check for mobs. A dedicated server runs no player view,
      // and an empty event name means no event is running.
      if (ZNet.instance.IsDedicated() || string.IsNullOrWhiteSpace(eventName)) { return; }
      foreach (BaseAI baseAi in BaseAI.GetAllInstances())
      {
        MonsterAI monsterAI = baseAi as MonsterAI;
        // Only event creatures inside the current event's area count. A mob that has wandered out
        // of the area no longer keeps the event alive.
        if (monsterAI != null && monsterAI.IsEventCreature() && RandEventSystem.instance.IsInsideRandomEventArea(RandEventSystem.instance.m_randomEvent, monsterAI.transform.position))
        {
          // Sent at most once per received RPC_SetEvent: the return stops the loop after the first
          // matching mob.
          ZRoutedRpc.instance.InvokeRoutedRPC(ZRoutedRpc.Everybody, CustomRpcKey);
          return;
        }
      }
    }

    [HarmonyPostfix]
    [HarmonyPatch(typeof(RandEventSystem), nameof(RandEventSystem.Start))]
    private static void RegisterCustomRPC(RandEventSystem __instance)
    {
      if (!Patch_EventsDontEndUntilMobsDie.PatchIsEnabled()) { return; }

      // Registered only if the toggle is on when RandEventSystem starts. If it is off at that
      // moment, later reports arrive with no handler.
      ZRoutedRpc.instance.Register(CustomRpcKey, new System.Action<long>(RPC_RRRReportEventMobsFound));
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(RandomEvent), nameof(RandomEvent.OnActivate))]
    private static void SetEventDuration(RandomEvent __instance)
    {
      if (!Patch_EventsDontEndUntilMobsDie.PatchIsEnabled()) { return; }

      // Every activated event starts with a 20-second duration. Only mob reports from clients
      // stretch it.
      __instance.m_duration = Plugin.EventDuration;
    }
    private static void RPC_RRRReportEventMobsFound(long sender)
    {
      if (!Patch_EventsDontEndUntilMobsDie.PatchIsEnabled()) { return; }

      // Only the server changes the event, and only while an event exists.
      if (!ZNet.instance.IsServer() || RandEventSystem.instance == null || RandEventSystem.instance.m_randomEvent == null) { return; }
      RandomEvent evt = RandEventSystem.instance.m_randomEvent;
      evt.m_duration = Plugin.EventDuration;
      // Example: a report arrives at time 12 against a duration of 20. Time is pulled back to 5,
      // so the event needs 15 more seconds without reports to end. Reports at time 10 or earlier
      // leave the time alone.
      if (evt.m_time > Plugin.EventResetPeriod)
      {
        // The time is reset to EventSpawnPeriod rather than 0, which keeps it at the threshold
        // where DontRespawnEventMobs blocks further spawning. A running event therefore does not
        // start a new wave.
        evt.m_time = Plugin.EventSpawnPeriod;
      }
    }
  }

  [HarmonyPatch]
  public class DontRespawnEventMobs : RRRTogglePatch
  {
    public DontRespawnEventMobs()
    {
      Description = "Make events spawn all their mobs up front, and not respawn them (one wave). WARNING: IF YOU TURN THIS OFF, you must also turn off EventsDontEndUntilMobsDie or your events will never end!";
    }

    /// <summary>
    /// No HarmonyPrefix attribute is present; Harmony treats this method as a prefix because it is
    /// named Prefix.
    /// </summary>
    [HarmonyPatch(typeof(SpawnSystem), nameof(SpawnSystem.UpdateSpawnList))]
    private static bool Prefix(SpawnSystem __instance, bool eventSpawners)
    {
      if (!Patch_DontRespawnEventMobs.PatchIsEnabled()) { return true; }

      // Normal world spawning passes through untouched. Only event spawner updates are cut off.
      if (eventSpawners)
      {
        RandomEvent currentRandomEvent = RandEventSystem.instance.GetCurrentRandomEvent();
        // Once the event has run for 5 seconds, UpdateSpawnList is skipped, so every event mob
        // comes from those first seconds.
        if (currentRandomEvent != null && currentRandomEvent.GetTime() >= Plugin.EventSpawnPeriod)
        {
          return false;
        }
      }
      return true;
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(RandomEvent), nameof(RandomEvent.OnActivate))]
    private static void SetSpawnTiming(RandomEvent __instance)
    {
      if (!Patch_DontRespawnEventMobs.PatchIsEnabled()) { return; }

      foreach (SpawnSystem.SpawnData spawnData in __instance.m_spawn)
      {
        // 5 / 100 gives a 0.05-second interval, so spawners fire many times within the 5-second
        // spawn window.
        spawnData.m_spawnInterval = Plugin.EventSpawnPeriod / 100f;
        // Min and max group sizes are made equal, so each spawn produces a fixed number of mobs
        // rather than a random one.
        spawnData.m_groupSizeMax = spawnData.m_groupSizeMin;
        // A 100 percent chance means every attempt within the window spawns.
        spawnData.m_spawnChance = 100f;
      }
    }
  }
  [HarmonyPatch]
  public class PostponeEventIfNoOneHome : RRRTogglePatch
  {
    public PostponeEventIfNoOneHome()
    {
      Description = "In vanilla, if an event is randomly chosen to start, and fails due to the player's location, the event is discarded. This makes accurately tuning event frequency impossible. This setting causes the event to wait until someone returns to base (or otherwise satisfies the raid conditions) instead of discarding. Turning this off will reduce event frequency more or less depending on how much time you spend at base. If you are using CustomRaid's event scheduling, this setting will be ignored.";
    }

    /// <summary>
    /// Patched by method name as a string; again the Postfix name tells Harmony where to insert it.
    /// </summary>
    [HarmonyPatch(typeof(RandEventSystem), "GetPossibleRandomEvents")]
    private static void Postfix(RandEventSystem __instance, List<KeyValuePair<RandomEvent, Vector3>> __result)
    {
      // Both this toggle and EnableEventTimerControl must be on; with either off, the vanilla
      // discard behaviour stays.
      if (!Patch_PostponeEventIfNoOneHome.PatchIsEnabled() || !EnableEventTimerControl.GetValue()) { return; }

      // At least one event can run here, so the configured chance is restored after any earlier
      // 100 percent override.
      if (__result.Count > 0)
      {
        __instance.m_eventChance = RandomEventChance.GetValue();
      }
      else
      {
        // No event could start. The timer is set one minute short of the interval; with the
        // default of 6 that is (6 - 1) * 60 = 300 seconds. The chance of 100 below means the next
        // check is not lost to the dice roll.
        __instance.m_eventTimer = (__instance.m_eventIntervalMin - 1) * 60f;
        __instance.m_eventChance = 100f;
      }
    }
  }

  [HarmonyPatch]
  public class UpdateEventMobMinimapPins : RRRTogglePatch
  {
    /// <summary>
    /// Holds the pins this patch added, so that only those pins, and not other map pins, are
    /// removed on the next update.
    /// </summary>
    private static readonly List<Minimap.PinData> EventMobPins = new();

    public UpdateEventMobMinimapPins()
    {
      Description = "Enhances the normal map event markers with pins marking the location of each event mob.";
    }

    [HarmonyPatch(typeof(Minimap), "UpdateEventPin")]
    private static void Postfix(Minimap __instance)
    {
      if (!Patch_UpdateEventMobMinimapPins.PatchIsEnabled()) { return; }

      // remove existing event mob pins
      foreach (Minimap.PinData pin in EventMobPins)
      {
        __instance.RemovePin(pin);
      }
      // Clearing happens before the active-event check, so when an event ends its mob pins
      // disappear on the next update.
      EventMobPins.Clear();

      if (RandEventSystem.instance.GetCurrentRandomEvent() is null) { return; }
      foreach (var monster in BaseAI.GetAllInstances().OfType<MonsterAI>())
      {
        if (monster.IsEventCreature())
        {
          // One pin per event creature at its current position. Each update rebuilds the full set,
          // so the pins follow moving mobs.
          EventMobPins.Add(__instance.AddPin(monster.transform.position, Minimap.PinType.RandomEvent, "", false, false));
        }
      }
    }
  }
  [HarmonyPatch]
  public class AlwaysForceEventEnvironment : RRRTogglePatch
  {
    public AlwaysForceEventEnvironment()
    {
      Description = "Fixes a vanilla game bug. Required for event environments. Only change if you know what you are doing.";
    }

    [HarmonyPatch(typeof(RandomEvent), nameof(RandomEvent.InEventBiome))]
    private static void Postfix(RandomEvent __instance, ref bool __result)
    {
      if (!Patch_AlwaysForceEventEnvironment.PatchIsEnabled()) { return; }

      // Overrides the original result whenever the toggle is on, whatever the player's biome.
      __result = true;
    }
  }

  [HarmonyPatch]
  public class CatchMobDeathsForKeys : RRRTogglePatch
  {
    public CatchMobDeathsForKeys()
    {
      Description = "Required for events that depend on custom on-death global keys. Only change if you know what you are doing.";
    }

    [HarmonyPatch(typeof(Character), nameof(Character.OnDeath))]
    private static void Postfix(Character __instance)
    {
      if (!Patch_CatchMobDeathsForKeys.PatchIsEnabled()) { return; }

      // A prefix match, so any object whose name starts with "Ghost" also sets the key. These keys
      // are what EvGhosts and EvDeathsquitos list in keysReq.
      if (__instance.gameObject.name.StartsWith("Ghost"))
      {
        ZoneSystem.instance.SetGlobalKey(Plugin.KeyKilledGhost);
      }
      if (__instance.gameObject.name.StartsWith("Deathsquito"))
      {
        ZoneSystem.instance.SetGlobalKey(Plugin.KeyKilledDeathsquito);
      }
    }
  }
}

/*
 * Defines the custom raids and turns each enabled one into a set of tiered RandomEvent entries
 * added to the game's event list. Each CustomEvent holds the shared text, environment, tier range
 * and global-key rules. Generate makes one fresh event per tier, and DoSpawns picks a per-raid
 * routine by matching the raid name. Those routines fill or extend the single spawn entry that
 * MakeBaseEvent supplies. Raids that use other mods' creatures are generated only when that mod is
 * present and the creature is enabled there.
 */
using System.Collections.Generic;
using UnityEngine;
using RRRCore;
using RRRMonsters;
using RRRNpcs;
using static Heightmap.Biome;

namespace RRRBetterRaids;

public static class CustomEvents
{
  /// <summary>
  /// Template for one raid. Generate copies its fields into every tier from minTier to maxTier
  /// inclusive.
  /// </summary>
  public class CustomEvent
  {
    public string name = null;
    public string startMsg = null;
    public string endMsg = null;
    public string forceEnv = null;
    public int minTier = 1;
    public int maxTier = Events.MaxTier;
    public string[] keysReq = [];
    public string[] keysNotReq = [];
  }

  public static readonly CustomEvent EvGhosts = new()
  {
    name = "RRR_EvGhosts",
    startMsg = "The dead shall have their toll...",
    endMsg = "The dead rest...",
    forceEnv = "Darklands_dark",
    minTier = 2,
    keysReq = [Plugin.KeyKilledGhost],
  };

  public static readonly CustomEvent EvDeathsquitos = new()
  {
    name = "RRR_EvDeathsquitos",
    startMsg = "A tiny bite can make you itch...",
    endMsg = "The buzzing fades...",
    minTier = 5,
    keysReq = [Plugin.KeyKilledDeathsquito],
  };

  public static readonly CustomEvent EvHostiles = new()
  {
    name = "RRR_EvHostiles",
    startMsg = "A dreamy fog rolls in...",
    endMsg = "The fog is passing...",
    forceEnv = "Misty",
    minTier = 1,
  };

  public static readonly CustomEvent EvTrollTosser = new()
  {
    name = "RRR_EvTrollTosser",
    startMsg = "The ground is rumbling",
    endMsg = "The rumbles start to fade",
    minTier = 3,
  };

  public static readonly CustomEvent EvGrigs = new()
  {
    name = "RRR_EvGrigs",
    startMsg = "You'd better find a place to hide...",
    endMsg = "...it's over?",
    forceEnv = "Darklands_dark",
    minTier = 4,
  };

  /// <summary>
  /// These lists decide which config section each raid's enable flag is bound under, and whether it
  /// is bound at all.
  /// </summary>
  internal static readonly List<CustomEvent> Vanilla = [
    EvGhosts,
    EvDeathsquitos
  ];

  internal static readonly List<CustomEvent> OtherModRRRNpcs = [
    EvHostiles,
  ];

  internal static readonly List<CustomEvent> OtherModRRRMonsters =
  [
    EvTrollTosser,
    EvGrigs,
  ];

  /// <summary>
  /// Each other-mod check tests DoesPluginExist before indexing CustomEventsEnabled, because those
  /// raids have no entry when the mod is missing.
  /// </summary>
  internal static void GenerateEvents(RandEventSystem res)
  {
    if (Configs.CustomEventsEnabled[EvGhosts].GetValue()) {
      Generate(res, EvGhosts);
    }
    if (Configs.CustomEventsEnabled[EvDeathsquitos].GetValue())
    {
      Generate(res, EvDeathsquitos);
    }
    if (Util.DoesPluginExist(RRRPluginGuids.NPCs) && Configs.CustomEventsEnabled[EvHostiles].GetValue() && RRRNpcs.Configs.IsHostilesEnabled())
    {
      Generate(res, EvHostiles);
    }
    if (Util.DoesPluginExist(RRRPluginGuids.Monsters) && Configs.CustomEventsEnabled[EvTrollTosser].GetValue() && RRRMonsters.Configs.IsMonsterEnabled(RRRMonsterName.TrollTosser))
    {
      Generate(res, EvTrollTosser);
    }
    if (Util.DoesPluginExist(RRRPluginGuids.Monsters) && Configs.CustomEventsEnabled[EvGrigs].GetValue() && RRRMonsters.Configs.IsMonsterEnabled(RRRMonsterName.Grig))
    {
      Generate(res, EvGrigs);
    }
  }
  /// <summary>
  /// Example: EvGrigs has minTier 4, so it yields RRR_EvGrigs_T4, then T5 and so on up to
  /// Events.MaxTier. A new base event is built for each tier, so tiers never share spawn lists.
  /// </summary>
  private static void Generate(RandEventSystem res, CustomEvent custom)
  {
    for (int newTier = custom.minTier; newTier <= custom.maxTier; newTier++)
    {
      var baseEvent = MakeBaseEvent();

      baseEvent.m_name = $"{custom.name}_T{newTier}";
      baseEvent.m_startMessage = custom.startMsg;
      baseEvent.m_endMessage = custom.endMsg;
      baseEvent.m_forceEnvironment = custom.forceEnv;

      // The lists are cleared before filling, so they hold exactly the template's keys.
      baseEvent.m_requiredGlobalKeys.Clear();
      baseEvent.m_requiredGlobalKeys.AddRange(custom.keysReq);
      baseEvent.m_notRequiredGlobalKeys.Clear();
      baseEvent.m_notRequiredGlobalKeys.AddRange(custom.keysNotReq);

      // Tier adjustment runs before DoSpawns, which sets the spawn fields that are specific to
      // each raid.
      Events.AdjustToTier(baseEvent, newTier);
      DoSpawns(baseEvent, custom.name, newTier);

      res.m_events.Add(baseEvent);
    }
  }
  /// <summary>
  /// Dispatch is by exact name, so a raid whose name matches none of these keeps the bare base
  /// spawn entry.
  /// </summary>
  private static void DoSpawns(RandomEvent ev, string eventName, int newTier)
  {
    if (eventName == EvDeathsquitos.name)
    {
      DoSpawnsDeathsquitos(ev, newTier);
    }
    if (eventName == EvGhosts.name)
    {
      DoSpawnsGhosts(ev, newTier);
    }
    if (eventName == EvHostiles.name)
    {
      DoSpawnsHostiles(ev, newTier);
    }
    if (eventName == EvTrollTosser.name)
    {
      DoSpawnsTrollTosser(ev, newTier);
    }
    if (eventName == EvGrigs.name)
    {
      DoSpawnsGrigs(ev, newTier);
    }
  }

  #region DoSpawnsX
  private static void DoSpawnsDeathsquitos(RandomEvent ev, int newTier)
  {
    var dsq = ev.m_spawn[0];
    dsq.m_name = "Deathsquitos";
    // Integer-floored tier / 6: tiers 5 gives 3 mobs, while tiers 6 through 11 give 4.
    dsq.m_maxSpawned = 3 + Mathf.FloorToInt(newTier / 6f);
    dsq.m_prefab = ZNetScene.instance.GetPrefab("Deathsquito");
    Events.ScaleEvProgLevel(dsq, EvDeathsquitos.minTier, newTier);
  }
  private static void DoSpawnsGhosts(RandomEvent ev, int newTier)
  {
    var ghosts = ev.m_spawn[0];
    ghosts.m_name = "Ghosts";
    ghosts.m_maxSpawned = 3 + Mathf.FloorToInt(newTier / 4f); // 3, 3, 3, 4, 4, 4
    ghosts.m_prefab = ZNetScene.instance.GetPrefab("Ghost");
    Events.ScaleEvProgLevel(ghosts, EvGhosts.minTier, newTier);
    // From tier 3, a VengefulGhost entry is added when that monster is available; otherwise two
    // extra ghosts take its place.
    if (newTier >= 3)
    {
      if (Util.DoesPluginExist(RRRPluginGuids.Monsters)
          && RRRMonsters.Configs.IsMonsterEnabled(RRRMonsterName.VengefulGhost))
      {
        var vg = MakeBaseSpawnData();
        ev.m_spawn.Add(vg);
        vg.m_name = "VengefulGhost";
        vg.m_maxSpawned = 1;
        vg.m_prefab = ZNetScene.instance.GetPrefab(RRRMonsterName.VengefulGhost.ToString());
        // Level scaling is offset by one tier from the ghosts, so these extras start scaling from
        // their own first tier.
        Events.ScaleEvProgLevel(vg, EvGhosts.minTier + 1, newTier);
      }
      else
      {
        ghosts.m_maxSpawned += 2;
      }
    }
    if (newTier >= 4)
    {
      var wraith = MakeBaseSpawnData();
      ev.m_spawn.Add(wraith);
      wraith.m_name = "Wraith";
      wraith.m_maxSpawned = 1;
      wraith.m_prefab = ZNetScene.instance.GetPrefab("Wraith");
      Events.ScaleEvProgLevel(wraith, EvGhosts.minTier + 2, newTier);
    }
  }

  private static void DoSpawnsHostiles(RandomEvent ev, int newTier)
  {
    var hostile = ev.m_spawn[0];
    // The spawn entry takes the tiered event name, such as RRR_EvHostiles_T2, and the prefab is
    // chosen by tier.
    hostile.m_name = ev.m_name;
    hostile.m_maxSpawned = 4;
    hostile.m_prefab = ZNetScene.instance.GetPrefab(RRRNpcName.HostileTiered(newTier));
  }

  private static void DoSpawnsTrollTosser(RandomEvent ev, int newTier)
  {
    var toss = ev.m_spawn[0];
    toss.m_name = "Tosser";
    // m_maxSpawned is not set here, so the tosser keeps the value from MakeBaseSpawnData.
    toss.m_prefab = ZNetScene.instance.GetPrefab("RRR_TrollTosser");
    Events.ScaleEvProgLevel(toss, EvTrollTosser.minTier, newTier);
  }

  private static void DoSpawnsGrigs(RandomEvent ev, int newTier)
  {
    var spData = ev.m_spawn[0];
    spData.m_name = "Grig";
    spData.m_prefab = ZNetScene.instance.GetPrefab("RRR_Grig");
    spData.m_maxSpawned = 2;
    Events.ScaleEvProgLevel(spData, EvGrigs.minTier, newTier);
  }
  #endregion
  /// <summary>
  /// Always built with exactly one spawn entry, which every DoSpawnsX routine reads as m_spawn[0].
  /// </summary>
  private static RandomEvent MakeBaseEvent()
  {
    return new RandomEvent()
    {
      m_duration = 120f,
      m_biome = None,
      m_spawn = [MakeBaseSpawnData()], // needs editing contents
    };
  }
  /// <summary>
  /// Also used by DoSpawnsGhosts to append extra spawn entries beyond the first.
  /// </summary>
  internal static SpawnSystem.SpawnData MakeBaseSpawnData()
  {
    return new SpawnSystem.SpawnData()
    {
      m_biome = Events.AllBiomes,
      m_huntPlayer = true,
      //this makes it possible for default spawn data to spawn with velocity (like the trolltosser)
      m_minAltitude = 0f,
    };
  }
}

using System.Linq;
using UnityEngine;
using static Heightmap.Biome;

namespace RRRBetterRaids;

/// <summary>
/// Tiers follow the bosses: tier 1 needs none, tiers 2 to 6 need the global key of each boss in
/// turn. An event made for a tier requires that tier's key and not the next one's, so only the
/// copy of the highest tier reached can start.
/// </summary>
internal static class Events
{
  internal const int MaxTier = 6;

  /// <summary>The global key that unlocks each tier, by tier; tier 1 (index 1) needs none.</summary>
  private static readonly string[] TierKeys = [null, null, "defeated_eikthyr", "defeated_gdking", "defeated_bonemass", "defeated_dragon", "defeated_goblinking"];

  internal const Heightmap.Biome AllBiomes = Meadows | BlackForest | Swamp | Mountain | Plains | AshLands | DeepNorth | Ocean | Mistlands;

  internal static void AdjustToTier(RandomEvent ev, int tier)
  {
    if (tier > 1 && !ev.m_requiredGlobalKeys.Contains(TierKeys[tier]))
    {
      ev.m_requiredGlobalKeys.Add(TierKeys[tier]);
    }
    if (tier < MaxTier && !ev.m_notRequiredGlobalKeys.Contains(TierKeys[tier + 1]))
    {
      ev.m_notRequiredGlobalKeys.Add(TierKeys[tier + 1]);
    }
  }

  /// <summary>Creature levels rise with each tier above the base tier, from 1 up to 3 stars.</summary>
  internal static void ScaleEvProgLevel(SpawnSystem.SpawnData spawn, int baseTier, int tier)
  {
    spawn.m_minLevel = Mathf.Clamp(tier - baseTier, 1, 3);
    spawn.m_maxLevel = Mathf.Clamp(tier - baseTier + 1, 1, 3);
  }

  /// <summary>The game's own event spawns hunt the player, as this mod's own spawns do.</summary>
  internal static void FirstFixes(RandEventSystem res)
  {
    foreach (var spawn in res.m_events.SelectMany(ev => ev.m_spawn))
    {
      spawn.m_huntPlayer = true;
    }
  }

  /// <summary>
  /// Each of the game's own events keeps its boss's tier and gets a copy named name_T{tier} for
  /// every higher tier, with stronger creatures.
  /// </summary>
  internal static void ScaleEvents(RandEventSystem res)
  {
    foreach (var ev in res.m_events.Where(ev => !ev.m_name.StartsWith("RRR_")).ToList())
    {
      int baseTier = System.Array.FindLastIndex(TierKeys, key => key != null && ev.m_requiredGlobalKeys.Contains(key));
      if (baseTier < 1) baseTier = 1;
      for (int tier = baseTier + 1; tier <= MaxTier; tier++)
      {
        var copy = ev.Clone();
        copy.m_name = $"{ev.m_name}_T{tier}";
        AdjustToTier(copy, tier);
        foreach (var spawn in copy.m_spawn)
        {
          ScaleEvProgLevel(spawn, baseTier, tier);
        }
        res.m_events.Add(copy);
      }
      AdjustToTier(ev, baseTier);
    }
  }

  internal static void ModifyAllEvents(RandEventSystem res)
  {
    foreach (var ev in res.m_events)
    {
      if (Configs.EnableAllEventsAllBiomes.GetValue())
      {
        ev.m_biome = AllBiomes;
      }
      foreach (var spawn in ev.m_spawn)
      {
        spawn.m_maxSpawned *= Configs.EventMobCountMulti.GetValue();
      }
    }
  }
}

/*
 * Loads RRRCore, any other RRR plug-ins named on the command line and RRRBetterRaids. It then
 * builds a minimal world: a network, a zone system with a minimap and spawn system, a local
 * player, an event system with four ordinary raids and a ZNetScene of creature prefabs that wakes
 * last. It prints the event settings before and after that scene wakes. Then it forces
 * RRR_EvGhosts_T2 at the player and runs frames, following the raiders, the minimap pins, a second
 * event attempt and how the raid ends once the raiders leave. Last it tries events with the
 * player's base value at 0 and then at 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static partial class Program
{
    /// <summary>
    /// Makes a Meadows event with at most one required global key (none when requiredKey is null)
    /// and one spawn entry per mob; each entry's prefab is looked up in scene and capped at two
    /// spawned.
    /// </summary>
    private static RandomEvent GameEvent(ZNetScene scene, string name, string requiredKey, params string[] mobs) => new RandomEvent
    {
        m_name = name,
        m_biome = Heightmap.Biome.Meadows,
        m_requiredGlobalKeys = requiredKey == null ? new List<string>() : new List<string> { requiredKey },
        m_spawn = mobs.Select(mob => new SpawnSystem.SpawnData { m_name = mob, m_prefab = scene.GetPrefab(mob), m_maxSpawned = 2 }).ToList(),
    };

    /// <summary>
    /// One line per event: its required and excluded keys, its biome, and for each spawn its prefab
    /// (or "no prefab"), cap, level range and whether it hunts.
    /// </summary>
    private static string Describe(RandomEvent e) =>
        $"{e.m_name}: requires [{string.Join(", ", e.m_requiredGlobalKeys)}] not [{string.Join(", ", e.m_notRequiredGlobalKeys)}], biome {e.m_biome}; spawns " +
        string.Join("; ", e.m_spawn.Select(s => $"{s.m_name} ({(s.m_prefab ? s.m_prefab.name : "no prefab")}) max {s.m_maxSpawned} level {s.m_minLevel}-{s.m_maxLevel}{(s.m_huntPlayer ? " hunting" : "")}"));

    /// <summary>
    /// Takes every MonsterAI among the BaseAI instances, building a fresh list on each call.
    /// </summary>
    private static List<MonsterAI> Raiders() => BaseAI.GetAllInstances().OfType<MonsterAI>().ToList();

    /// <summary>
    /// Prints, after the heading, whether each raider counts as an event creature, whether it is
    /// alerted and its two flee settings.
    /// </summary>
    private static void Raiders(string when) =>
        Console.WriteLine($"{when}: " + string.Join("; ", Raiders().Select(m => $"{m.name} event creature {m.IsEventCreature()}, alerted {m.IsAlerted()}, flee at health {m.m_fleeIfLowHealth}, flee if not alerted {m.m_fleeIfNotAlerted}")));

    /// <summary>Input: --with RRRMonsters and/or --with RRRNpcs, the other plug-ins loaded beside RRRCore.</summary>
    private static void RRRBetterRaids(string[] input)
    {
        // Takes the word after each --with; "--with RRRMonsters --with RRRNpcs" gives RRRMonsters
        // and RRRNpcs, and a final --with with nothing after it is dropped.
        var withPlugins = input.Select((arg, i) => (arg, i)).Where(a => a.arg == "--with" && a.i + 1 < input.Length).Select(a => input[a.i + 1]);
        // RRRCore loads first, then the named plug-ins in command-line order, and RRRBetterRaids
        // last.
        Load(new[] { "RRRCore" }.Concat(withPlugins).Append("RRRBetterRaids").ToArray());

        new GameObject("_NetworkManager").AddComponent<ZNet>();
        Build("_ZoneSystem", typeof(ZoneSystem), typeof(Minimap), typeof(SpawnSystem));
        var player = Player.m_localPlayer = Build("Player", typeof(Player)).GetComponent<Player>();
        var events = Build("_RandEventSystem", typeof(RandEventSystem)).GetComponent<RandEventSystem>();
        var sceneHolder = new GameObject("_NetScene");
        // The scene holder stays inactive, so ZNetScene wakes only at the "late load" below, after
        // the prefabs and events exist.
        sceneHolder.SetActive(false);
        var scene = sceneHolder.AddComponent<ZNetScene>();
        // Ten named creatures plus the six names RRRNpcs.RRRNpcName.HostileTiered gives for tiers
        // 1 to 6.
        foreach (var mob in new[] { "Ghost", "Wraith", "Deathsquito", "VengefulGhost", "RRR_TrollTosser", "RRR_Grig", "Boar", "Troll", "Skeleton", "Blob" }
                     .Concat(Enumerable.Range(1, 6).Select(RRRNpcs.RRRNpcName.HostileTiered)))
        {
            var prefab = new GameObject(mob);
            // Each prefab is made inactive before its Humanoid and MonsterAI are added, so the
            // components on these templates do not wake.
            prefab.SetActive(false);
            prefab.AddComponent<Humanoid>();
            prefab.AddComponent<MonsterAI>();
            scene.m_prefabs.Add(prefab);
        }
        events.m_events.AddRange(new[] {
            GameEvent(scene, "army_eikthyr", "defeated_eikthyr", "Boar"), GameEvent(scene, "foresttrolls", "defeated_gdking", "Troll"),
            GameEvent(scene, "skeletons", null, "Skeleton"), GameEvent(scene, "blobs", "defeated_bonemass", "Blob") });
        Console.WriteLine($"Before late load: interval {events.m_eventIntervalMin} min, chance {events.m_eventChance}%");
        sceneHolder.SetActive(true);
        Console.WriteLine($"After late load: interval {events.m_eventIntervalMin} min, chance {events.m_eventChance}%");
        foreach (var e in events.m_events) Console.WriteLine(Describe(e));
        // One frame passes after the scene wakes, so anything set up on the first update is in
        // place before the raid.
        EngineLoop.Frame();

        player.m_baseValue = 5;
        ZoneSystem.instance.SetGlobalKey("killed_ghost");
        // This key meets the required key of the army_eikthyr event built above.
        ZoneSystem.instance.SetGlobalKey("defeated_eikthyr");

        Console.WriteLine("--- a raid: RRR_EvGhosts_T2 at the player's base ---");
        // The event exists only if a loaded plug-in added it; without it the demo stops here.
        if (!events.m_events.Any(e => e.m_name == "RRR_EvGhosts_T2"))
        {
            Console.WriteLine("RRR_EvGhosts_T2 is not among the events");
            return;
        }
        // Forces the named event to start at the player's position.
        events.SetRandomEventByName("RRR_EvGhosts_T2", player.transform.position);
        var raid = events.GetCurrentRandomEvent();
        Console.WriteLine($"duration {raid.m_duration} s, in its biome {raid.InEventBiome()}, environment {raid.m_forceEnvironment}");
        EngineLoop.Run(6f);
        Raiders("After 6 s");
        Console.WriteLine($"Minimap pins: {string.Join(", ", Minimap.instance.m_pins.Select(p => p.m_type))}");
        // Tried while the raid still runs, to show whether a second event replaces it.
        events.StartRandomEvent();
        Console.WriteLine($"Another event tried: running {events.GetCurrentRandomEvent()?.m_name}");
        // One raider is killed, then 30 s pass with the others still in place.
        Raiders().First().GetComponent<Character>().OnDeath();
        EngineLoop.Run(30f);
        // When no event runs, the ?. leaves the event time empty.
        Console.WriteLine($"After 30 s more with raiders in the area: running {events.GetCurrentRandomEvent()?.m_name ?? "none"}, event time {events.GetCurrentRandomEvent()?.m_time:F1} s");
        Raiders("Raiders");
        // Every raider is moved to (500, 0, 0), far from where the raid started.
        foreach (var raider in Raiders()) raider.transform.position = new Vector3(500, 0, 0);
        Console.WriteLine("--- the raiders wander out of the event area ---");
        EngineLoop.Run(25f);
        Console.WriteLine($"Running event: {events.GetCurrentRandomEvent()?.m_name ?? "none"}");
        Raiders("After the raid");
        Console.WriteLine($"Minimap pins: {Minimap.instance.m_pins.Count}");

        Console.WriteLine("--- no one is home: an event is tried ---");
        // Events are tried with a base value of 0 and then 5, and each try prints the timer or the
        // chance so the two cases can be compared.
        player.m_baseValue = 0;
        events.StartRandomEvent();
        Console.WriteLine($"event {events.GetCurrentRandomEvent()?.m_name ?? "none"}, timer {events.m_eventTimer} s, chance {events.m_eventChance}%");
        Console.WriteLine("--- the player is home again: an event is tried ---");
        player.m_baseValue = 5;
        events.StartRandomEvent();
        Console.WriteLine($"event {(events.GetCurrentRandomEvent() == null ? "none" : "started")}, chance {events.m_eventChance}%");
    }
}

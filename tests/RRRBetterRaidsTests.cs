using System.IO;
using System.Linq;
using Xunit;

public class RRRBetterRaidsTests
{
    /// <summary>Runs the host's raid from a fresh game folder holding these config files (name, text).</summary>
    private static string Run(string[] args, params (string file, string text)[] configs) => Run(args, out _, configs);

    private static string Run(string[] args, out string game, params (string file, string text)[] configs)
    {
        game = Directory.CreateTempSubdirectory("raids-").FullName;
        foreach (var (file, text) in configs)
        {
            Directory.CreateDirectory(Path.Combine(game, "BepInEx/config"));
            File.WriteAllText(Path.Combine(game, "BepInEx/config", file), text);
        }
        return TestGame.RunHost(game, new[] { "004_RRRBetterRaids" }.Concat(args)).Replace("\r", "");
    }

    private static (string, string) Raids(string text) => ("com.britera.rrrbetterraids.cfg", text);

    private static string Event(string output, string name) => output.Split('\n').Single(line => line.StartsWith(name + ":"));

    [Fact]
    public void Settings_apply_at_late_load_and_other_mod_sections_follow_their_plugins()
    {
        string output = Run(new[] { "--with", "RRRNpcs" }, out string game);
        Assert.Contains("After late load: interval 6 min, chance 17%", output);
        Assert.Contains("RRR_EvHostiles_T1:", output);
        Assert.DoesNotContain("RRR_EvGrigs", output);
        string config = File.ReadAllText(Path.Combine(game, "BepInEx/config/com.britera.rrrbetterraids.cfg"));
        Assert.Contains("[zOtherMods.RRRNpcs]", config);
        Assert.DoesNotContain("[zOtherMods.RRRMonsters]", config);
        Assert.Contains("[Raids.Enabled]", config);
        Assert.Contains("RaidersNeverFlee = true", config);

        output = Run(new string[0], Raids("[Features]\nEnableEventTimerControl = false\n[Raids.Enabled]\nRRR_EvGhosts = false\n[Config.Values]\nEventIntervalMin = 3\n"));
        Assert.Contains("After late load: interval 46 min, chance 20%", output);
        Assert.Contains("RRR_EvGhosts_T2 is not among the events", output);
        Assert.DoesNotContain("\nRRR_EvGhosts_T2:", output);
        Assert.Contains("RRR_EvDeathsquitos_T5:", output);

        // Timer control off leaves the timer and chance alone when no one is home, too.
        output = Run(new string[0], Raids("[Features]\nEnableEventTimerControl = false\n"));
        Assert.Matches(@"no one is home: an event is tried ---\nevent none, timer [0-9.]+ s, chance 20%", output);
        Assert.DoesNotContain("timer 2700 s", output);
    }

    [Fact]
    public void Custom_raids_are_generated_per_tier_with_their_spawns()
    {
        string output = Run(new[] { "--with", "RRRMonsters", "--with", "RRRNpcs" }, ("rrr.monsters.cfg", "[Monsters]\nGrig = false\n"));
        Assert.Equal("RRR_EvGhosts_T2: requires [killed_ghost, defeated_eikthyr] not [defeated_gdking], biome Meadows, Swamp, Mountain, BlackForest, Plains, AshLands, DeepNorth, Ocean, Mistlands; spawns Ghosts (Ghost) max 3 level 1-1 hunting",
            Event(output, "RRR_EvGhosts_T2"));
        Assert.EndsWith("Ghosts (Ghost) max 3 level 1-2 hunting; VengefulGhost (VengefulGhost) max 1 level 1-1 hunting", Event(output, "RRR_EvGhosts_T3"));
        Assert.EndsWith("Ghosts (Ghost) max 4 level 3-3 hunting; VengefulGhost (VengefulGhost) max 1 level 3-3 hunting; Wraith (Wraith) max 1 level 2-3 hunting", Event(output, "RRR_EvGhosts_T6"));
        Assert.Contains("requires [killed_deathsquito, defeated_goblinking] not []", Event(output, "RRR_EvDeathsquitos_T6"));
        Assert.EndsWith("Deathsquitos (Deathsquito) max 4 level 1-2 hunting", Event(output, "RRR_EvDeathsquitos_T6"));
        Assert.DoesNotContain("RRR_EvDeathsquitos_T4", output);
        Assert.Contains("spawns RRR_EvHostiles_T4 (RRR_NPC_Hostile_T4) max 4", Event(output, "RRR_EvHostiles_T4"));
        Assert.EndsWith("Tosser (RRR_TrollTosser) max 1 level 2-3 hunting", Event(output, "RRR_EvTrollTosser_T5"));
        Assert.DoesNotContain("RRR_EvGrigs", output);

        // Without the monsters, tier 3 ghosts come as two more ghosts; the other mods' raids are missing.
        output = Run(new string[0]);
        Assert.EndsWith("spawns Ghosts (Ghost) max 5 level 1-2 hunting", Event(output, "RRR_EvGhosts_T3"));
        Assert.DoesNotContain("RRR_EvTrollTosser", output);
        Assert.DoesNotContain("RRR_EvHostiles", output);
    }

    [Fact]
    public void The_games_own_events_are_fixed_scaled_and_spread_behind_their_settings()
    {
        string output = Run(new string[0], Raids("[Config.Values]\nEventMobCountMulti = 2\n"));
        Assert.EndsWith("requires [defeated_eikthyr] not [defeated_gdking], biome Meadows, Swamp, Mountain, BlackForest, Plains, AshLands, DeepNorth, Ocean, Mistlands; spawns Boar (Boar) max 4 level 1-1 hunting", Event(output, "army_eikthyr"));
        Assert.Contains("requires [defeated_eikthyr, defeated_bonemass] not [defeated_dragon]", Event(output, "army_eikthyr_T4"));
        Assert.EndsWith("max 4 level 2-3 hunting", Event(output, "army_eikthyr_T4"));
        Assert.Contains("requires [] not [defeated_eikthyr]", Event(output, "skeletons"));
        Assert.Contains("requires [defeated_eikthyr] not [defeated_gdking]", Event(output, "skeletons_T2"));
        Assert.DoesNotContain("blobs_T4", output);
        Assert.Contains("requires [defeated_bonemass, defeated_dragon] not [defeated_goblinking]", Event(output, "blobs_T5"));
        Assert.EndsWith("Ghosts (Ghost) max 6 level 1-1 hunting", Event(output, "RRR_EvGhosts_T2"));

        output = Run(new string[0], Raids("[Features]\nEnableVanillaEventFixes = false\nEnableScaleVanillaEvents = false\nEnableAllEventsAllBiomes = false\n"));
        Assert.Equal("army_eikthyr: requires [defeated_eikthyr] not [], biome Meadows; spawns Boar (Boar) max 2 level 1-1", Event(output, "army_eikthyr"));
        Assert.DoesNotContain("army_eikthyr_T", output);
        Assert.Contains("biome None", Event(output, "RRR_EvGhosts_T2"));
        // The forced environment applies even where the event has no biome.
        Assert.Contains("duration 20 s, in its biome True", output);
    }

    [Fact]
    public void A_raid_alerts_its_raiders_pins_them_lasts_while_they_remain_and_sets_the_ghost_key()
    {
        string output = Run(new string[0]);
        Assert.Contains("duration 20 s, in its biome True, environment Darklands_dark", output);
        Assert.Contains("After 6 s: " + string.Join("; ", Enumerable.Repeat("Ghost(Clone) event creature True, alerted True, flee at health 0, flee if not alerted False", 3)), output);
        Assert.Contains("Minimap pins: EventArea, RandomEvent, RandomEvent, RandomEvent", output);
        Assert.Contains("Another event tried: running RRR_EvGhosts_T2", output);
        Assert.Contains("Ghost(Clone) died\nZoneSystem: global key killed_ghost set", output);
        // One wave: the dead ghost is not replaced, and the raid runs on while its raiders remain.
        Assert.Equal(3, output.Split("Ghost(Clone) spawned").Length - 1);
        Assert.Contains("After 30 s more with raiders in the area: running RRR_EvGhosts_T2, event time 5.", output);
        Assert.Contains("RandEventSystem: RRR_EvGhosts_T2 ended", output);
        Assert.Contains("After the raid: Ghost(Clone) event creature False", output);
        Assert.Contains("Minimap pins: 0", output);
        Assert.Contains("--- no one is home: an event is tried ---\nevent none, timer 300 s, chance 100%", output);
        Assert.Contains("event started, chance 17%", output);
    }

    [Fact]
    public void A_toggle_switched_off_leaves_the_games_behaviour()
    {
        string output = Run(new string[0], Raids("[Features]\nRaidersPersistAfterRaid = false\n"));
        Assert.Contains("Ghost(Clone) despawned with the event", output);
        Assert.Contains("After the raid: \n", output);
    }
}

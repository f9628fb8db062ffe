/*
 * Writes YAML item rules for the CreatureLevelControl plug-in and wakes an ObjectDB of translated
 * items while the game runs in German. It then reads, from the plug-in's ItemConfig, the rule each
 * prefab ended up with. A second test runs the host program on a temporary game folder and reads
 * the per-item report it prints.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Plugin = CreatureLevelControl.CreatureLevelControl;

public class CreatureLevelControlTests
{
    /// <summary>
    /// The sections name items in different ways. CopperOre uses a prefab name, $item_copper a
    /// translation token, Holz the German name of Wood and Iron sword an English name. "ore" is a
    /// predefined group, and "shiny" is a group declared under groups. HelmetBronze is matched by
    /// none of them.
    /// </summary>
    private const string Rules = @"
groups:
  shiny: [coins, SwordIron]
CopperOre:
  weight: 2
  amount: {0: 1, 4: 2}
$item_copper:
  stack: 200
Holz:
  floating: true
Iron sword:
  weight: 7
ore:
  weight: 9
  stack factor: 2
shiny:
  teleportable: false
  weight factor: 0.5
";

    /// <summary>
    /// An upper-case section that merges into CopperOre. Its weight of 3 overrides the earlier 2,
    /// "abc" is not a number, and it adds a pickup map.
    /// </summary>
    private const string MoreRules = @"
COPPERORE:
  weight: 3
  stack: abc
  pickup: {2: true}
";

    /// <summary>Wakes an ObjectDB of items whose names the game translates, while the game runs in German.</summary>
    private static void WakeObjectDB()
    {
        var holder = new GameObject("_GameMain");
        // The holder stays inactive until the words and prefabs are in place, so ObjectDB's Awake
        // sees all six items.
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        foreach (var (name, token, english, german) in new[] {
            ("CopperOre", "$item_copperore", "Copper ore", "Kupfererz"), ("Copper", "$item_copper", "Copper", "Kupfer"),
            ("Wood", "$item_wood", "Wood", "Holz"), ("SwordIron", "$item_sword_iron", "Iron sword", "Eisenschwert"),
            ("Coins", "$item_coins", "Coins", "Münzen"), ("HelmetBronze", "$item_helmet_bronze", "Bronze helmet", "Bronzehelm") })
        {
            Localization.instance.AddWord(token, english, "English");
            Localization.instance.AddWord(token, german, "German");
            var prefab = new GameObject(name);
            prefab.AddComponent<ItemDrop>().m_itemData.m_shared.m_name = token;
            objectDB.m_items.Add(prefab);
        }
        // German is active only while ObjectDB wakes, so a German display name such as Holz can
        // match. The finally block restores English even if the wake throws, so later tests are
        // not affected.
        Localization.instance.SetupLanguage("German");
        try { holder.SetActive(true); }
        finally { Localization.instance.SetupLanguage("English"); }
    }

    [Fact]
    public void Rules_are_matched_by_every_name_and_merged_field_by_field()
    {
        TestGame.Write("BepInEx/config/ItemConfig.yml", Rules);
        TestGame.Write("BepInEx/config/ItemConfig_more.yml", MoreRules);
        string log = TestGame.Output(() => TestGame.Load("CreatureLevelControl"));
        WakeObjectDB();
        var rules = Plugin.ItemConfig;

        // Prefab name before predefined group; the case-insensitive sections merged, the later value winning.
        Assert.Equal(3f, rules["CopperOre"].itemWeight);
        // The stack factor of 2 comes from the ore group, because CopperOre sets none itself.
        Assert.Equal(2f, rules["CopperOre"].itemStackFactor);
        // The amount map {0: 1, 4: 2} holds from each listed level up to the next one. Levels 0 to
        // 3 give 1 and levels 4 to 7 give 2.
        Assert.Equal(new float?[] { 1, 1, 1, 1, 2, 2, 2, 2 }, Enumerable.Range(0, 8).Select(l => rules["CopperOre"].worldLevelToLootAmount[l]));
        // The pickup map {2: true} leaves levels 0 and 1 unset (null) and gives true from level 2
        // to level 7.
        Assert.Equal(new bool?[] { null, null, true, true, true, true, true, true }, Enumerable.Range(0, 8).Select(l => rules["CopperOre"].worldLevelToLootPickup[l]));
        // A value that doesn't parse is logged and left out; the rest still applies.
        Assert.Contains("'stack'", log);
        Assert.Contains("COPPERORE", log);
        Assert.Null(rules["CopperOre"].itemStack);

        // Each of these rules was found by a different name: Copper by token, Wood by its German
        // name, SwordIron by its English name and through the shiny group, and Coins through the
        // shiny group.
        Assert.Equal(200, rules["Copper"].itemStack);
        Assert.True(rules["Wood"].itemFloating);
        Assert.Equal(7f, rules["SwordIron"].itemWeight);
        Assert.Equal(0.5f, rules["SwordIron"].itemWeightFactor);
        Assert.False(rules["Coins"].worldLevelToItemTeleportable[7]);
        // Coins got no amount map from any section, so the map itself is null, not a list of
        // nulls.
        Assert.Null(rules["Coins"].worldLevelToLootAmount);
        Assert.False(rules.ContainsKey("HelmetBronze"));
    }

    [Fact]
    public void All_applies_to_every_item_and_the_toggle_turns_the_files_off()
    {
        // Each run uses a fresh temporary game folder whose only rule file holds an "all" section.
        string game = Directory.CreateTempSubdirectory("creaturelevel-").FullName;
        Directory.CreateDirectory(Path.Combine(game, "BepInEx/config"));
        File.WriteAllText(Path.Combine(game, "BepInEx/config/ItemConfig.yml"), "all:\n  stack: 77\n");
        // The host's output has one line per item, showing the rule that applied, or "no rule".
        string output = TestGame.RunHost(game, new[] { "006_CreatureLevelControl" });
        Assert.Contains("HelmetBronze (Bronze helmet): weight -, weight factor -, stack 77", output);
        Assert.DoesNotContain("no rule", output);

        string config = Path.Combine(game, "BepInEx/config/org.bepinex.plugins.creaturelevelcontrol.cfg");
        // The plug-in's .cfg only exists after the first run has created it. Switching every "=
        // On" to "= Off" turns the rule files off, so the second run reports no rule for any item.
        File.WriteAllText(config, File.ReadAllText(config).Replace("= On", "= Off"));
        output = TestGame.RunHost(game, new[] { "006_CreatureLevelControl" });
        Assert.Contains("Coins: no rule", output);
        Assert.DoesNotContain("stack 77", output);
    }
}

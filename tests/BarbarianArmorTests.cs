/*
 * Loads the BarbarianArmor plug-in with a written config, then wakes an ObjectDB that holds the
 * game items and crafting stations the armor refers to, and checks the items, recipes and material
 * change that appear after that wake. Each test writes the config and loads the plug-in first, so
 * the plug-in has read its settings before ObjectDB wakes. The static prefabs are shared by every
 * wake.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BarbarianArmorTests
{
    /// <summary>
    /// Only the helmet's stats and the cape's recipe are configured here. Every other value the
    /// tests check comes from the plug-in's defaults. Recipe item 1 is left empty and item 2 is
    /// absent, which tests how the recipe slots are filled.
    /// </summary>
    private const string Config = @"
[0 Helmet]
Name = Horned helmet
Weight = 7
Movement speed modifier = -10
Equip time = 2.5

[7 Cape recipe]
Crafting station = forge
Minimum crafting station lvl = 3
Recipe enabled = false
Recipe item 1 =
Recipe item 3 = Bronze
Recipe item 3 amount = 2
Recipe item 3 amount per level = 1
";


    // The game's prefabs are the same assets each time a scene wakes.
    private static readonly GameObject[] stations = { TestGame.Build("forge", typeof(CraftingStation)), TestGame.Build("piece_workbench", typeof(CraftingStation)) };
    private static readonly GameObject[] items = { TestGame.Build("Bronze", typeof(ItemDrop)), TestGame.Build("DeerHide", typeof(ItemDrop)), TestGame.Build("BoneFragments", typeof(ItemDrop)) };

    /// <summary>Wakes an ObjectDB holding the game's items the armor refers to, with the stations in ZNetScene.</summary>
    private static ObjectDB WakeObjectDB(bool withIronChest = true)
    {
        // ZNetScene exists before ObjectDB wakes, so a recipe's station name such as "forge" can
        // resolve to this very prefab's CraftingStation.
        new GameObject("_NetScene").AddComponent<ZNetScene>().m_prefabs.AddRange(stations);
        var holder = new GameObject("_GameMain");
        // Unity defers Awake on a component added to an inactive GameObject until the object is
        // activated, so ObjectDB only wakes after its items are in place.
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        objectDB.m_items.AddRange(items);
        // The iron chest starts glossy, with 0.8 and 0.6. The third test expects both values at 0
        // after the wake, and the old values in the log.
        if (withIronChest)
        {
            var chest = TestGame.Build("ArmorIronChest", typeof(ItemDrop));
            var material = chest.GetComponent<ItemDrop>().m_itemData.m_shared.m_armorMaterial = new Material("iron");
            material.SetFloat("_MetalGlossiness", 0.8f);
            material.SetFloat("_Glossiness", 0.6f);
            objectDB.m_items.Add(chest);
        }
        // Activation runs ObjectDB's Awake, which is when the plug-in adds its items and recipes.
        holder.SetActive(true);
        return objectDB;
    }

    private static void Load()
    {
        // The config is written before Load, so the plug-in reads these values rather than
        // creating its own file.
        TestGame.Write("BepInEx/config/EvveNix_BarbarianArmor.cfg", Config);
        TestGame.Load("BarbarianArmor");
    }

    [Fact]
    public void Four_armor_items_are_registered_with_configured_stats_and_names()
    {
        Load();
        var objectDB = WakeObjectDB();

        // Weight and equip time come straight from the config. Armor 8 and max quality 4 are not
        // in it, so they are the plug-in's defaults.
        var helmet = objectDB.GetItemPrefab("ArmorBarbarianBronzeHelmetJD").GetComponent<ItemDrop>().m_itemData.m_shared;
        Assert.Equal(7f, helmet.m_weight);
        // A movement speed modifier of -10 in the config becomes -0.1 on the item, so the percent
        // is divided by 100. The chest's -0.05 below has no config line.
        Assert.Equal(-0.1f, helmet.m_movementModifier, 5);
        Assert.Equal(2.5f, helmet.m_equipDuration);
        Assert.Equal(8f, helmet.m_armor);
        Assert.Equal(4, helmet.m_maxQuality);
        var chest = objectDB.GetItemPrefab("ArmorBarbarianBronzeChestJD").GetComponent<ItemDrop>().m_itemData.m_shared;
        Assert.Equal(-0.05f, chest.m_movementModifier, 5);
        Assert.NotNull(objectDB.GetItemPrefab("ArmorBarbarianBronzeLegsJD"));
        // The cape's durability of 400 is a default; its config section only changes the recipe.
        Assert.Equal(400f, objectDB.GetItemPrefab("ArmorBarbarianCapeJD").GetComponent<ItemDrop>().m_itemData.m_shared.m_maxDurability);
        // The name comes from the config. The description is not configured, so it is the
        // plug-in's own text.
        Assert.Equal("Horned helmet / A helmet made from a bronze alloy.", Localization.instance.Localize("$ArmorBarbarianBronzeHelmetJD / $ArmorBarbarianBronzeHelmetJD_desc"));
        Assert.Equal("Barbarian's fur cape", Localization.instance.Localize("$ArmorBarbarianCapeJD"));
    }

    [Fact]
    public void Recipes_resolve_stations_and_keep_only_filled_slots_in_order()
    {
        Load();
        var objectDB = WakeObjectDB();

        // The helmet has no recipe section, so every recipe value here is a default. The repair
        // station is the same object as the crafting station.
        var helmet = objectDB.m_recipes.Single(r => r.name == "ArmorBarbarianBronzeHelmetJD_Recipe");
        Assert.Same(ZNetScene.instance.GetPrefab("forge").GetComponent<CraftingStation>(), helmet.m_craftingStation);
        Assert.Same(helmet.m_craftingStation, helmet.m_repairStation);
        // Each tuple is (item, amount, amount per level). Bronze costs 5 plus 3 per level, and
        // DeerHide costs 2 with nothing added per level.
        Assert.Equal(new[] { ("Bronze", 5, 3), ("DeerHide", 2, 0) }, helmet.m_resources.Select(r => (r.m_resItem.name, r.m_amount, r.m_amountPerLevel)));
        Assert.Same(objectDB.GetItemPrefab("Bronze").GetComponent<ItemDrop>(), helmet.m_resources[0].m_resItem);
        Assert.True(helmet.m_enabled);

        // The cape recipe is disabled by the config but is still registered in m_recipes.
        var cape = objectDB.m_recipes.Single(r => r.name == "ArmorBarbarianCapeJD_Recipe");
        Assert.Equal("forge", cape.m_craftingStation.name);
        Assert.Equal(3, cape.m_minStationLevel);
        Assert.False(cape.m_enabled);
        // Empty slot 1 is dropped. Unconfigured slot 2 keeps its default of DeerHide 4 plus 4.
        // Slot 3 becomes Bronze 2 plus 1 from the config. The order of the slots is kept.
        Assert.Equal(new[] { ("DeerHide", 4, 4), ("Bronze", 2, 1) }, cape.m_resources.Select(r => (r.m_resItem.name, r.m_amount, r.m_amountPerLevel)));
        Assert.Same(objectDB.GetItemPrefab("ArmorBarbarianCapeJD").GetComponent<ItemDrop>(), cape.m_item);
    }

    [Fact]
    public void Iron_chest_loses_its_gloss_when_ObjectDB_wakes()
    {
        Load();
        ObjectDB objectDB = null;
        // The output captured while ObjectDB wakes is where the plug-in's log lines about the
        // material land.
        string log = TestGame.Output(() => objectDB = WakeObjectDB());
        var material = objectDB.GetItemPrefab("ArmorIronChest").GetComponent<ItemDrop>().m_itemData.m_shared.m_armorMaterial;
        Assert.Equal(0f, material.GetFloat("_MetalGlossiness"));
        Assert.Equal(0f, material.GetFloat("_Glossiness"));
        Assert.Contains("_MetalGlossiness 0.8", log);
        Assert.Contains("_Glossiness 0.6", log);

        // Without the chest, the wake logs nothing about glossiness, so the change only happens
        // when that item is present.
        Assert.DoesNotContain("Glossiness", TestGame.Output(() => WakeObjectDB(withIronChest: false)));
    }
}

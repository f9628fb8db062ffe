/*
 * Builds a small copy of the game's prefabs and shows what changes when the ObjectDB wakes after
 * Load("BarbarianArmor"). GameItems puts two crafting stations in a ZNetScene and four items in an
 * inactive ObjectDB. It gives ArmorIronChest a material with known gloss values. BarbarianArmor
 * prints that gloss, activates the ObjectDB and prints it again, then lists the items and recipes
 * the database holds once it has woken.
 */
using System;
using System.Linq;
using UnityEngine;

internal static partial class Program
{
    /// <summary>The game's own prefabs the armor refers to: stations in ZNetScene, items in an ObjectDB that is not awake yet.</summary>
    private static ObjectDB GameItems()
    {
        var scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
        foreach (var station in new[] { "forge", "piece_workbench" })
            scene.m_prefabs.Add(Build(station, typeof(CraftingStation)));
        var holder = new GameObject("_GameMain");
        // The holder is made inactive before the ObjectDB is added, so ObjectDB's Awake waits
        // until the caller activates it, with the items already listed.
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        foreach (var item in new[] { "Bronze", "DeerHide", "BoneFragments", "ArmorIronChest" })
            objectDB.m_items.Add(Build(item, typeof(ItemDrop)));
        var material = new Material("ArmorIronChest_mat");
        material.SetFloat("_MetalGlossiness", 0.8f);
        material.SetFloat("_Glossiness", 0.6f);
        // Only ArmorIronChest gets a material; its gloss of 0.8 and 0.6 are the "before" numbers
        // printed below.
        objectDB.GetItemPrefab("ArmorIronChest").GetComponent<ItemDrop>().m_itemData.m_shared.m_armorMaterial = material;
        return objectDB;
    }

    private static void BarbarianArmor(string[] input)
    {
        Load("BarbarianArmor");
        var objectDB = GameItems();
        // gloss holds the Material object itself, not copies of its values, so the second print
        // reads whatever was set on it while the ObjectDB woke.
        var gloss = objectDB.GetItemPrefab("ArmorIronChest").GetComponent<ItemDrop>().m_itemData.m_shared.m_armorMaterial;
        Console.WriteLine($"ArmorIronChest gloss before ObjectDB wakes: _MetalGlossiness {gloss.GetFloat("_MetalGlossiness")}, _Glossiness {gloss.GetFloat("_Glossiness")}");
        // The ObjectDB wakes here and not earlier.
        objectDB.gameObject.SetActive(true);
        Console.WriteLine($"ArmorIronChest gloss after: _MetalGlossiness {gloss.GetFloat("_MetalGlossiness")}, _Glossiness {gloss.GetFloat("_Glossiness")}");

        // GameItems added exactly four items, so Skip(4) lists only the entries appended while the
        // ObjectDB woke; if none were added, nothing is printed.
        foreach (var item in objectDB.m_items.Skip(4))
        {
            var s = item.GetComponent<ItemDrop>().m_itemData.m_shared;
            // The display name and description come from tokens built from the prefab name, "$" +
            // name and "$" + name + "_desc".
            Console.WriteLine($"{item.name}: \"{Localization.instance.Localize("$" + item.name)}\" - {Localization.instance.Localize("$" + item.name + "_desc")}");
            Console.WriteLine($"  weight {s.m_weight}, armor {s.m_armor} (+{s.m_armorPerLevel}/level), durability {s.m_maxDurability} (+{s.m_durabilityPerLevel}/level), movement {s.m_movementModifier}, equip time {s.m_equipDuration}s, max quality {s.m_maxQuality}");
        }
        foreach (var recipe in objectDB.m_recipes)
        {
            // Station and repair station may be unset; the ?. prints empty text for them instead
            // of throwing.
            Console.WriteLine($"{recipe.name}: station {recipe.m_craftingStation?.name} (repair {recipe.m_repairStation?.name}) level {recipe.m_minStationLevel}, enabled {recipe.m_enabled}");
            foreach (var requirement in recipe.m_resources)
                Console.WriteLine($"  {requirement.m_resItem?.name} x{requirement.m_amount} (+{requirement.m_amountPerLevel}/level)");
        }
    }
}

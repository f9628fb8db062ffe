/*
 * Registers English and German names for six item tokens, picks the language from the first
 * argument and loads CreatureLevelControl. It then builds an ObjectDB that holds those items, each
 * named by its token. After the ObjectDB wakes, it looks up each prefab in the plug-in's
 * ItemConfig. It prints the weight, stack and floating settings and the four per-world-level
 * tables, or "no rule" when the prefab has no entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal static partial class Program
{
    /// <summary>
    /// Each row ties a prefab name to the token used as its item name and to that token's English
    /// and German text.
    /// </summary>
    private static readonly (string prefab, string token, string english, string german)[] gameItems =
    {
        ("CopperOre", "$item_copperore", "Copper ore", "Kupfererz"),
        ("Copper", "$item_copper", "Copper", "Kupfer"),
        ("Wood", "$item_wood", "Wood", "Holz"),
        ("SwordIron", "$item_sword_iron", "Iron sword", "Eisenschwert"),
        ("HelmetBronze", "$item_helmet_bronze", "Bronze helmet", "Bronzehelm"),
        ("Coins", "$item_coins", "Coins", "Münzen"),
    };

    /// <summary>
    /// Formats a world-level table sorted by level as "level:value", with "-" for a null value and
    /// a lone "-" for a missing table; {3: 1.5, 1: null} gives "1:- 3:1.5".
    /// </summary>
    private static string Levels<T>(Dictionary<int, T?> map) where T : struct =>
        map == null ? "-" : string.Join(" ", map.OrderBy(l => l.Key).Select(l => $"{l.Key}:{l.Value?.ToString() ?? "-"}"));

    /// <summary>Input: the game's language (English or German).</summary>
    private static void CreatureLevelControl(string[] input)
    {
        // Both languages are registered before SetupLanguage picks one, so either choice finds its
        // words.
        foreach (var item in gameItems)
        {
            Localization.instance.AddWord(item.token, item.english, "English");
            Localization.instance.AddWord(item.token, item.german, "German");
        }
        // With no argument the language is English.
        Localization.instance.SetupLanguage(input.FirstOrDefault() ?? "English");
        Load("CreatureLevelControl");

        var holder = new GameObject("_GameMain");
        // Inactive, so the ObjectDB wakes only at SetActive(true), after all six prefabs are in
        // m_items.
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        foreach (var item in gameItems)
        {
            var prefab = Build(item.prefab, typeof(ItemDrop));
            // The item's name is set to its token, so localizing it gives the word in the chosen
            // language.
            prefab.GetComponent<ItemDrop>().m_itemData.m_shared.m_name = item.token;
            objectDB.m_items.Add(prefab);
        }
        holder.SetActive(true);

        foreach (var item in gameItems)
        {
            // global:: is needed because inside Program the name CreatureLevelControl means this
            // method, not the plug-in's namespace.
            if (!global::CreatureLevelControl.CreatureLevelControl.ItemConfig.TryGetValue(item.prefab, out var c))
            {
                Console.WriteLine($"{item.prefab}: no rule");
                continue;
            }
            Console.WriteLine($"{item.prefab} ({Localization.instance.Localize(item.token)}): weight {c.itemWeight?.ToString() ?? "-"}, weight factor {c.itemWeightFactor?.ToString() ?? "-"}, " +
                $"stack {c.itemStack?.ToString() ?? "-"}, stack factor {c.itemStackFactor?.ToString() ?? "-"}, floating {c.itemFloating?.ToString() ?? "-"}");
            Console.WriteLine($"  amount {Levels(c.worldLevelToLootAmount)} | pickup {Levels(c.worldLevelToLootPickup)} | teleportable {Levels(c.worldLevelToItemTeleportable)} | loss {Levels(c.worldLevelToItemLoss)}");
        }
    }
}

// Stand-in for the Jotunn item library (not served here): only the members 007 calls. Items,
// recipes and name tokens are kept and handed to the game stand-in when ObjectDB wakes, with mock
// references resolved by name to the game's real prefabs.
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Entities;
using Jotunn.Utils;
using UnityEngine;

namespace Jotunn.Configs
{
    /// <summary>Tags a setting for the configuration manager; admin-only settings are the server's.</summary>
    public class ConfigurationManagerAttributes
    {
        public bool? IsAdminOnly;
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public GameObject ItemPrefab { get; }
        public ItemDrop ItemDrop { get; }
        public bool FixReference { get; }

        public CustomItem(GameObject itemPrefab, bool fixReference)
        {
            ItemPrefab = itemPrefab;
            ItemDrop = itemPrefab.GetComponent<ItemDrop>();
            FixReference = fixReference;
        }
    }

    public class CustomRecipe
    {
        public Recipe Recipe { get; }
        public bool FixReference { get; }
        public bool FixRequirementReferences { get; }

        public CustomRecipe(Recipe recipe, bool fixReference, bool fixRequirementReferences)
        {
            Recipe = recipe;
            FixReference = fixReference;
            FixRequirementReferences = fixRequirementReferences;
        }
    }
}

namespace Jotunn.Utils
{
    /// <summary>A placeholder for a game prefab, known by name until it is resolved.</summary>
    public static class Mock<T> where T : Component
    {
        internal const string Prefix = "JVLmock_";

        public static T Create(string name) => new GameObject(Prefix + name).AddComponent<T>();

        /// <summary>The real prefab's component of the mock's name, from ZNetScene or ObjectDB; the mock itself when none is found.</summary>
        internal static T Resolve(T mock, ManualLogSource log)
        {
            if (!mock || !mock.name.StartsWith(Prefix)) return mock;
            string name = mock.name.Substring(Prefix.Length);
            var real = (ZNetScene.instance ? ZNetScene.instance.GetPrefab(name) : null) ?? ObjectDB.instance.GetItemPrefab(name);
            var component = real ? real.GetComponent<T>() : null;
            if (component) return component;
            log.LogWarning($"Mock {typeof(T).Name} {name} could not be resolved");
            return mock;
        }
    }

    public static class MockRequirement
    {
        public static Piece.Requirement Create(string name, int amount, bool recover) =>
            new Piece.Requirement { m_resItem = Mock<ItemDrop>.Create(name), m_amount = amount, m_recover = recover };
    }
}

namespace Jotunn.Managers
{
    public class ItemManager
    {
        private static ItemManager instance;
        private static readonly ManualLogSource log = new ManualLogSource("Jotunn");
        private readonly List<CustomItem> items = new List<CustomItem>();
        private readonly List<CustomRecipe> recipes = new List<CustomRecipe>();

        public static ItemManager Instance => instance ??= new ItemManager();

        private ItemManager() =>
            new Harmony("Jotunn.ItemManager").Patch(AccessTools.Method(typeof(ObjectDB), "Awake"), postfix: new HarmonyMethod(typeof(ItemManager), nameof(RegisterAll)));

        public bool AddItem(CustomItem item)
        {
            items.Add(item);
            return true;
        }

        public bool AddRecipe(CustomRecipe recipe)
        {
            recipes.Add(recipe);
            return true;
        }

        private static void RegisterAll(ObjectDB __instance)
        {
            foreach (var item in Instance.items.Where(i => !__instance.m_items.Contains(i.ItemPrefab)))
            {
                __instance.m_items.Add(item.ItemPrefab);
                if (ZNetScene.instance && !ZNetScene.instance.m_prefabs.Contains(item.ItemPrefab))
                    ZNetScene.instance.m_prefabs.Add(item.ItemPrefab);
            }
            foreach (var custom in Instance.recipes.Where(r => !__instance.m_recipes.Contains(r.Recipe)))
            {
                var recipe = custom.Recipe;
                if (custom.FixReference)
                {
                    recipe.m_craftingStation = Mock<CraftingStation>.Resolve(recipe.m_craftingStation, log);
                    recipe.m_repairStation = Mock<CraftingStation>.Resolve(recipe.m_repairStation, log);
                }
                if (custom.FixRequirementReferences)
                    foreach (var requirement in recipe.m_resources)
                        requirement.m_resItem = Mock<ItemDrop>.Resolve(requirement.m_resItem, log);
                __instance.m_recipes.Add(recipe);
            }
        }
    }

    public class LocalizationManager
    {
        private static LocalizationManager instance;

        public static LocalizationManager Instance => instance ??= new LocalizationManager();

        /// <summary>Adds a token to the game's English table; an existing one is kept unless forceReplace.</summary>
        public void AddToken(string token, string value, bool forceReplace = false)
        {
            var english = new Localization();
            if (forceReplace || !english.TryTranslate(token, out _))
                english.AddWord(token, value);
        }
    }
}

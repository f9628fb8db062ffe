// Stand-in for the game's item and prefab registries and items (ObjectDB, ZNetScene, ItemDrop,
// Recipe, CraftingStation, Localization in assembly_valheim): plain bodies.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();
    public List<Recipe> m_recipes = new List<Recipe>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;

    public GameObject GetItemPrefab(string name) => m_items.FirstOrDefault(item => item && item.name == name);
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;

    public List<GameObject> m_prefabs = new List<GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;

    public GameObject GetPrefab(string name) => m_prefabs.FirstOrDefault(prefab => prefab && prefab.name == name);
}

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        public class SharedData
        {
            public string m_name = "";
            public string m_description = "";
            public float m_weight = 1f;
            public int m_maxStackSize = 1;
            public int m_maxQuality = 1;
            public float m_armor;
            public float m_armorPerLevel;
            public float m_maxDurability = 100f;
            public float m_durabilityPerLevel = 50f;
            public float m_movementModifier;
            public float m_equipDuration = 1f;
            public Material m_armorMaterial;
            public PieceTable m_buildPieces;
        }
    }
}

public class Recipe : ScriptableObject
{
    public ItemDrop m_item;
    public int m_amount = 1;
    public bool m_enabled = true;
    public CraftingStation m_craftingStation;
    public CraftingStation m_repairStation;
    public int m_minStationLevel = 1;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class CraftingStation : MonoBehaviour
{
    public string m_name = "";
}

/// <summary>The game's translations: one table of words a language, shared by every Localization; tokens are written $word in texts.</summary>
public class Localization
{
    private static Localization m_instance;
    private static readonly Dictionary<string, Dictionary<string, string>> m_languages = new Dictionary<string, Dictionary<string, string>>();
    private string m_language = "English";

    public static Localization instance => m_instance ??= new Localization();

    public string GetSelectedLanguage() => m_language;

    public void SetupLanguage(string language) => m_language = language;

    /// <summary>Adds a word (without its $) to a language's table, this one's language when none is named.</summary>
    public void AddWord(string key, string text, string language = null)
    {
        language ??= m_language;
        if (!m_languages.TryGetValue(language, out var table))
            m_languages[language] = table = new Dictionary<string, string>();
        table[key.TrimStart('$')] = text;
    }

    public bool TryTranslate(string word, out string translated)
    {
        translated = null;
        return m_languages.TryGetValue(m_language, out var table) && table.TryGetValue(word.TrimStart('$'), out translated);
    }

    /// <summary>Replaces each $word with its text in this one's language; unknown words stay as they are.</summary>
    public string Localize(string text) => Regex.Replace(text ?? "", @"\$([\w.]+)", match => TryTranslate(match.Value, out var word) ? word : match.Value);
}

/*
 * Defines four armor pieces and their crafting recipes as admin-only configuration entries, then
 * loads the matching prefabs from an embedded asset bundle and registers them with Jotunn.
 * ArmorConfig and RecipeConfig each hold built-in defaults until BindValues creates the config
 * entries, and their ApplyStats and GetRecipe methods read those entries, so binding must happen
 * first. The plugin's Awake builds all eight configs, binds them, and then calls AddArmor, which
 * writes stats onto the prefabs, adds the items and recipes, and registers text tokens. Harmony
 * patches in this assembly are applied later, in Start.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BarbarianArmor
{
    /// <summary>
    /// Holds the defaults for one armor piece and, after BindValues, the config entries that
    /// override them; ApplyStats copies the entry values onto a prefab.
    /// </summary>
    public class ArmorConfig
    {
        /// <summary>
        /// Section name in the config file shared by all ten entries of one piece; two pieces given
        /// the same header would bind to the same entries, because Bind returns the existing entry
        /// for a repeated section and key.
        /// </summary>
        private string configHeader;
        /// <summary>
        /// These entries stay null until BindValues runs, so reading them earlier throws a
        /// NullReferenceException.
        /// </summary>
        public ConfigEntry<string> name;
        public ConfigEntry<string> description;
        public ConfigEntry<int> weight;
        public ConfigEntry<int> armor;
        public ConfigEntry<int> armorPerLevel;
        public ConfigEntry<int> baseDurability;
        public ConfigEntry<int> durabilityPerLevel;
        public ConfigEntry<int> movementSpeedModifier;
        public ConfigEntry<int> maxUpgradeLvl;
        public ConfigEntry<float> equipTime;

        /// <summary>
        /// Defaults passed to Bind; they only take effect when the config file has no value for
        /// that key yet.
        /// </summary>
        private string defName;
        private string defDescription;
        private int defWeight;
        private int defArmor;
        private int defArmorPerLevel;
        private int defBaseDurability;
        private int defDurabilityPerLevel;
        private int defMovementSpeedModifier;
        private int defMaxUpgradeLvl;
        private float defEquipTime;

        /// <summary>
        /// Only records defaults; nothing is read from or written to the config file until
        /// BindValues is called.
        /// </summary>
        public ArmorConfig(
            string _configHeader
            , string _defName
            , string _defDescription
            , int _defWeight
            , int _defArmor
            , int _defArmorPerLevel
            , int _defBaseDurability
            , int _defDurabilityPerLevel
            , int _defMovSpMod
            , float _defEquipTime
            )
        {
            configHeader = _configHeader;
            defName = _defName;
            defDescription = _defDescription;
            defWeight = _defWeight;
            defArmor = _defArmor;
            defArmorPerLevel = _defArmorPerLevel;
            defBaseDurability = _defBaseDurability;
            defDurabilityPerLevel = _defDurabilityPerLevel;
            defMovementSpeedModifier = _defMovSpMod;
            // Every piece upgrades to quality 4 unless the config says otherwise.
            defMaxUpgradeLvl = 4;
            defEquipTime = _defEquipTime;
        }

        /// <summary>
        /// Creates each entry under configHeader with its default when missing, or picks up the
        /// stored value; it depends on BarbarianArmor.configFile having been set by the plugin
        /// constructor.
        /// </summary>
        public void BindValues()
        {
            this.name = BarbarianArmor.configFile.Bind<string>(
                configHeader, "Name", defName, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.description = BarbarianArmor.configFile.Bind<string>(
                configHeader, "Description", defDescription, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.weight = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Weight", defWeight, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.maxUpgradeLvl = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Maximum upgrade level", defMaxUpgradeLvl, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.armor = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Base Armor", defArmor, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.armorPerLevel = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Armor per level", defArmorPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.baseDurability = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Base durability", defBaseDurability, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.durabilityPerLevel = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Durability per level", defDurabilityPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.movementSpeedModifier = BarbarianArmor.configFile.Bind<int>(
                configHeader, "Movement speed modifier", defMovementSpeedModifier, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );

            this.equipTime = BarbarianArmor.configFile.Bind<float>(
                configHeader, "Equip time", defEquipTime, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
            );
        }

        /// <summary>
        /// Overwrites the shared item data of the given prefab, so every item created from it
        /// afterwards gets these stats. Values are read when this runs; later config edits reach
        /// the prefab only if it is called again.
        /// </summary>
        public void ApplyStats(ItemDrop item)
        {
            ItemDrop.ItemData.SharedData shared = item.m_itemData.m_shared;
            shared.m_weight = this.weight.Value;
            shared.m_armor = this.armor.Value;
            shared.m_armorPerLevel = this.armorPerLevel.Value;
            shared.m_maxDurability = this.baseDurability.Value;
            shared.m_durabilityPerLevel = this.durabilityPerLevel.Value;
            // The config stores a whole percentage and dividing by 100 gives a fraction, e.g. the
            // chest default -5 becomes -0.05.
            shared.m_movementModifier = this.movementSpeedModifier.Value / 100f;
            shared.m_equipDuration = this.equipTime.Value;
            shared.m_maxQuality = this.maxUpgradeLvl.Value;
        }
    }
    /// <summary>
    /// BepInEx entry point; the static fields let the config classes reach the config file and let
    /// AddArmor share prefabs between steps.
    /// </summary>
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class BarbarianArmor : BaseUnityPlugin
    {
        public const string MODNAME = "BarbarianArmor";
        public const string AUTHOR = "EvveNix";
        /// <summary>
        /// Joins the two constants above with an underscore; the result is the plugin id and the
        /// Harmony instance id.
        /// </summary>
        public const string GUID = AUTHOR + "_" + MODNAME;
        public const string VERSION = "2.0.0";

        internal readonly ManualLogSource log;
        internal readonly Harmony harmony;

        /// <summary>
        /// Static so the config classes and AddArmor can reach it; assigned in the constructor.
        /// </summary>
        public static Assembly assembly;
        public readonly string modFolder;
        /// <summary>
        /// Set in the constructor from BepInEx's Config; every BindValues call reads it, so it must
        /// be assigned before Awake.
        /// </summary>
        public static ConfigFile configFile;

        public static ArmorConfig helmetConfig, chestConfig, legsConfig, capeConfig;
        public static RecipeConfig helmetRecipeCfg, chestRecipeCfg, legsRecipeCfg, capeRecipeCfg;

        public static GameObject helmetObj, chestObj, legsObj, capeObj;
        public static Recipe helmetRecipe, chestRecipe, legsRecipe, capeRecipe;

        /// <summary>
        /// Runs before Unity calls Awake, so configFile and assembly are ready when Awake binds
        /// entries and loads the bundle.
        /// </summary>
        public BarbarianArmor()
        {
            this.log = Logger;
            this.harmony = new Harmony(GUID);
            assembly = Assembly.GetExecutingAssembly();
            this.modFolder = Path.GetDirectoryName(assembly.Location);
            configFile = Config;
        }

        /// <summary>
        /// Unity calls Start after Awake, so patches from this assembly, including the
        /// ObjectDB.Awake postfix, are installed only after AddArmor has run.
        /// </summary>
        public void Start()
        {
            harmony.PatchAll(assembly);
        }

        /// <summary>
        /// Order matters: all eight configs are constructed, then bound, and only then does
        /// AddArmor read their values.
        /// </summary>
        public void Awake()
        {
            helmetConfig = new ArmorConfig(
                "0 Helmet"
                , "Barbarian's helmet"
                , "A helmet made from a bronze alloy."
                , _defWeight: 3
                , _defArmor: 8
                , _defArmorPerLevel: 2
                , _defBaseDurability: 1000
                , _defDurabilityPerLevel: 200
                , _defMovSpMod: 0
                , _defEquipTime: 1f
                );

            chestConfig = new ArmorConfig(
                "1 Chest"
                , "Barbarian's bronze armor"
                , "A simple piece of metal attached to leather straps, leaves some things to be desired."
                , _defWeight: 5
                , _defArmor: 8
                , _defArmorPerLevel: 2
                , _defBaseDurability: 1000
                , _defDurabilityPerLevel: 200
                , _defMovSpMod: -5
                , _defEquipTime: 1f
                );
            legsConfig = new ArmorConfig(
                "2 Legs"
                , "Barbarian's pants"
                , "Fabric pants and leather boots with a fashionable bronze belt."
                , _defWeight: 5
                , _defArmor: 8
                , _defArmorPerLevel: 2
                , _defBaseDurability: 1000
                , _defDurabilityPerLevel: 200
                , _defMovSpMod: -5
                , _defEquipTime: 1f
                );
            capeConfig = new ArmorConfig(
                "3 Cape"
                , "Barbarian's fur cape"
                , "Thick but short cape made of fur. Covers your back when your drunk raidmates can't."
                , _defWeight: 4
                , _defArmor: 1
                , _defArmorPerLevel: 1
                , _defBaseDurability: 400
                , _defDurabilityPerLevel: 50
                , _defMovSpMod: 0
                , _defEquipTime: 0.5f
                );

            // Each recipe has four requirement slots numbered 1 to 4; GetRecipe skips slots whose
            // item name is empty, so by default the helmet needs Bronze 5 (+3 per level) and
            // DeerHide 2 (+0 per level).
            helmetRecipeCfg = new RecipeConfig(
                "4 Helmet recipe"
                , "forge"
                , 1
                , new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3)
                , new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0)
                , new RecipeConfig.RequirementConfig(3, "", 0, 0)
                , new RecipeConfig.RequirementConfig(4, "", 0, 0)
                );

            chestRecipeCfg = new RecipeConfig(
                "5 Chest recipe"
                , "forge"
                , 1
                , new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3)
                , new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0)
                , new RecipeConfig.RequirementConfig(3, "", 0, 0)
                , new RecipeConfig.RequirementConfig(4, "", 0, 0)
                );

            legsRecipeCfg = new RecipeConfig(
                "6 Legs recipe"
                , "forge"
                , 1
                , new RecipeConfig.RequirementConfig(1, "Bronze", 5, 3)
                , new RecipeConfig.RequirementConfig(2, "DeerHide", 2, 0)
                , new RecipeConfig.RequirementConfig(3, "", 0, 0)
                , new RecipeConfig.RequirementConfig(4, "", 0, 0)
                );

            // Unlike the three forge recipes, the cape uses the workbench, with bone fragments and
            // four deer hide that also grow by four per level.
            capeRecipeCfg = new RecipeConfig(
                "7 Cape recipe"
                , "piece_workbench"
                , 1
                , new RecipeConfig.RequirementConfig(1, "BoneFragments", 5, 3)
                , new RecipeConfig.RequirementConfig(2, "DeerHide", 4, 4)
                , new RecipeConfig.RequirementConfig(3, "", 0, 0)
                , new RecipeConfig.RequirementConfig(4, "", 0, 0)
                );


            // Must precede AddArmor, which reads .Value on every entry these calls create.
            helmetConfig.BindValues();
            chestConfig.BindValues();
            legsConfig.BindValues();
            capeConfig.BindValues();

            helmetRecipeCfg.BindValues();
            chestRecipeCfg.BindValues();
            legsRecipeCfg.BindValues();
            capeRecipeCfg.BindValues();

            AddArmor();
        }

        /// <summary>
        /// Each step relies on the one before: stats are written before the prefabs are wrapped as
        /// CustomItems, and the recipes point at the same ItemDrop components.
        /// </summary>
        public void AddArmor()
        {
            // Manifest resource names are the assembly name followed by the dotted folder path; a
            // name that does not match makes GetManifestResourceStream return null.
            var resourceName = assembly.GetName().Name + ".Resources.barbarianarmor";
            var armorbundle = AssetBundle.LoadFromStream(assembly.GetManifestResourceStream(resourceName));

            // Asset names must match the prefab names inside the bundle; LoadAsset returns null
            // for a missing name, and the GetComponent calls below would then throw.
            helmetObj = armorbundle.LoadAsset<GameObject>("ArmorBarbarianBronzeHelmetJD");
            chestObj = armorbundle.LoadAsset<GameObject>("ArmorBarbarianBronzeChestJD");
            legsObj = armorbundle.LoadAsset<GameObject>("ArmorBarbarianBronzeLegsJD");
            capeObj = armorbundle.LoadAsset<GameObject>("ArmorBarbarianCapeJD");


            helmetConfig.ApplyStats(helmetObj.GetComponent<ItemDrop>());
            chestConfig.ApplyStats(chestObj.GetComponent<ItemDrop>());
            legsConfig.ApplyStats(legsObj.GetComponent<ItemDrop>());
            capeConfig.ApplyStats(capeObj.GetComponent<ItemDrop>());

            // The false argument tells Jotunn not to resolve mock references inside these prefabs.
            var helmet = new CustomItem(helmetObj, false);
            var chest = new CustomItem(chestObj, false);
            var legs = new CustomItem(legsObj, false);
            var cape = new CustomItem(capeObj, false);


            ItemManager.Instance.AddItem(helmet);
            ItemManager.Instance.AddItem(chest);
            ItemManager.Instance.AddItem(legs);
            ItemManager.Instance.AddItem(cape);

            // GetRecipe builds a Recipe with mock station and requirement references; the two true
            // flags ask Jotunn to replace the mock crafting station and the mock requirement items
            // with the real prefabs of those names.
            ItemManager.Instance.AddRecipe(new CustomRecipe(helmetRecipeCfg.GetRecipe(helmetObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(chestRecipeCfg.GetRecipe(chestObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(legsRecipeCfg.GetRecipe(legsObj.GetComponent<ItemDrop>()), true, true));
            ItemManager.Instance.AddRecipe(new CustomRecipe(capeRecipeCfg.GetRecipe(capeObj.GetComponent<ItemDrop>()), true, true));


            // Token keys follow the prefab names, with a _desc suffix for descriptions; the values
            // are the configured Name and Description read once here, and true lets an existing
            // token be replaced.
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeHelmetJD", helmetConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeHelmetJD_desc", helmetConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeChestJD", chestConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeChestJD_desc", chestConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeLegsJD", legsConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianBronzeLegsJD_desc", legsConfig.description.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianCapeJD", capeConfig.name.Value, true);
            LocalizationManager.Instance.AddToken("$ArmorBarbarianCapeJD_desc", capeConfig.description.Value, true);
        }
    }

    /// <summary>
    /// Holds defaults for one recipe's station, minimum station level and four ingredient slots;
    /// after BindValues, GetRecipe turns the bound entries into a game Recipe.
    /// </summary>
    public class RecipeConfig
    {
        private string configHeader;
        public ConfigEntry<string> station;
        public ConfigEntry<int> minStationLvl;
        public ConfigEntry<bool> enabled;
        /// <summary>
        /// Each slot binds its entries under this recipe's header, told apart by its number.
        /// </summary>
        public RequirementConfig req1, req2, req3, req4;

        private string defStation;
        private int defMinStationLvl;

        public RecipeConfig(
            string _configHeader
            , string _defStation
            , int _defMinStationLvl
            , RequirementConfig _req1
            , RequirementConfig _req2
            , RequirementConfig _req3
            , RequirementConfig _req4
            )
        {
            configHeader = _configHeader;
            defStation = _defStation;
            defMinStationLvl = _defMinStationLvl;
            req1 = _req1;
            req2 = _req2;
            req3 = _req3;
            req4 = _req4;
        }

        /// <summary>
        /// Binds three recipe-level entries, then each slot's three, all in one section; Recipe
        /// enabled has no constructor default and starts as true.
        /// </summary>
        public void BindValues()
        {
            this.station = BarbarianArmor.configFile.Bind<string>(
                              configHeader, "Crafting station", defStation, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );

            this.minStationLvl = BarbarianArmor.configFile.Bind<int>(
                              configHeader, "Minimum crafting station lvl", defMinStationLvl, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );
            this.enabled = BarbarianArmor.configFile.Bind<bool>(
                              configHeader, "Recipe enabled", true, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );
            req1.BindValues(configHeader);
            req2.BindValues(configHeader);
            req3.BindValues(configHeader);
            req4.BindValues(configHeader);
        }

        /// <summary>
        /// Requires BindValues to have run. Builds a new ScriptableObject on each call, so calling
        /// it twice yields two separate recipes.
        /// </summary>
        public Recipe GetRecipe(ItemDrop item)
        {
            Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
            // For example, the cape prefab ArmorBarbarianCapeJD yields
            // ArmorBarbarianCapeJD_Recipe.
            recipe.name = item.gameObject.name + "_Recipe";
            recipe.m_item = item;
            // The station is only a name at this point; the mock stands in until Jotunn resolves
            // it at registration. Repair uses the same station as crafting.
            recipe.m_craftingStation = Mock<CraftingStation>.Create(this.station.Value);
            recipe.m_repairStation = Mock<CraftingStation>.Create(this.station.Value);
            recipe.m_minStationLevel = minStationLvl.Value;
            recipe.m_enabled = this.enabled.Value;
           
            // Slots are added in order 1 to 4 and only when the item name is non-empty, so
            // clearing a name removes that slot; the helmet defaults give two entries, Bronze then
            // DeerHide. A named slot with amount 0 is still added.
            List<Piece.Requirement> Req = new List<Piece.Requirement>();
            if (this.req1.item.Value != "" )
            {
                Piece.Requirement requirement1 = MockRequirement.Create(this.req1.item.Value, req1.amount.Value, true);
                requirement1.m_amountPerLevel = req1.amountPerLevel.Value;
                Req.Add(requirement1);
            }
            if (this.req2.item.Value != "")
            {
                Piece.Requirement requirement2 = MockRequirement.Create(this.req2.item.Value, req2.amount.Value, true);
                requirement2.m_amountPerLevel = req2.amountPerLevel.Value;
                Req.Add(requirement2);
            }
            if (this.req3.item.Value != "")
            {
                Piece.Requirement requirement3 = MockRequirement.Create(this.req3.item.Value, req3.amount.Value, true);
                requirement3.m_amountPerLevel = req3.amountPerLevel.Value;
                Req.Add(requirement3);
            }
            if (this.req4.item.Value != "")
            {
                Piece.Requirement requirement4 = MockRequirement.Create(this.req4.item.Value, req4.amount.Value, true);
                requirement4.m_amountPerLevel = req4.amountPerLevel.Value;
                Req.Add(requirement4);
            }
            recipe.m_resources = Req.ToArray();
            return recipe;
        }

        /// <summary>
        /// One ingredient slot; reqNo forms the key names, e.g. slot 2 binds Recipe item 2, Recipe
        /// item 2 amount and Recipe item 2 amount per level.
        /// </summary>
        public class RequirementConfig
        {
            private int reqNo;
            public ConfigEntry<string> item;
            public ConfigEntry<int> amount;
            public ConfigEntry<int> amountPerLevel;

            private string defItem;
            private int defAmount;
            private int defAmountPerLevel;
            public RequirementConfig(
                int _reqNo
                , string _defItem
                , int _defAmount
                , int _defAmPerLvl
                )
            {
                reqNo = _reqNo;
                defItem = _defItem;
                defAmount = _defAmount;
                defAmountPerLevel = _defAmPerLvl;
            }
            /// <summary>
            /// Takes the parent's header so all slots of a recipe share its section; two slots with
            /// the same number would bind the same three entries.
            /// </summary>
            public void BindValues(string configHeader)
            {
                this.item = BarbarianArmor.configFile.Bind<string>(
                              configHeader, "Recipe item " + reqNo, defItem, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );

                this.amount = BarbarianArmor.configFile.Bind<int>(
                              configHeader, "Recipe item " + reqNo + " amount", defAmount, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );

                this.amountPerLevel = BarbarianArmor.configFile.Bind<int>(
                              configHeader, "Recipe item " + reqNo + " amount per level", defAmountPerLevel, new ConfigDescription("", null, new ConfigurationManagerAttributes { IsAdminOnly = true })
                          );
            }
        }
    }
}

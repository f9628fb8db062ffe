/*
 * Builds per-item settings from YAML item sections and matches them to every item prefab in the
 * game's object database. ParsePrimarySection stores each section's values under its lowercased
 * key. Process then gives each prefab a list of candidate names: its prefab name, its raw and
 * localized display names, any predefined group names, names added by resolveGroupsForName, and
 * finally "all". Every section whose key is on that list is merged into one ItemConfig per prefab,
 * keyed by the prefab name. The nested Loader lets the shared config machinery create the file
 * object, run Process, and publish the result on CreatureLevelControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CreatureLevelControl
{
    /// <summary>
    /// Holds the optional per-item settings. In a freshly created instance every field is null, and
    /// the same type serves both as one parsed section and as the merged result for one prefab.
    /// </summary>
    public class ItemConfig
    {
        /// <summary>
        /// Parses item sections and resolves them against live prefabs. It assumes every section
        /// has been parsed before Process runs, because Process reads only the configs dictionary.
        /// </summary>
        public class ConfigFile : global::CreatureLevelControl.ConfigFile
        {
            /// <summary>
            /// Returns four lowercased names the prefab can be matched by: the prefab object name,
            /// the raw shared name token, that token localized in the current language, and the
            /// same token localized in English. Lowercasing makes them comparable with the
            /// lowercased section keys. The list can hold duplicates, for example when the English
            /// text equals the prefab name. A duplicate name makes Process visit the same section
            /// twice.
            /// </summary>
            private static List<string> prefabLocalizations(ItemDrop prefab)
            {
                return new List<string> {
                    prefab.name.ToLower(),
                    prefab.m_itemData.m_shared.m_name.ToLower(), 
                    Localization.instance.Localize(prefab.m_itemData.m_shared.m_name).ToLower(),
                    CreatureLevelControl.englishLocalization.Localize(prefab.m_itemData.m_shared.m_name).ToLower()
                };
            }
            
            /// <summary>
            /// Parsed sections keyed by lowercased section key. Two sections whose keys differ only
            /// by case share one entry here.
            /// </summary>
            private readonly Dictionary<string, ItemConfig> configs = new Dictionary<string, ItemConfig>();

            /// <summary>
            /// Returns prefab name mapped to its merged settings. A prefab gets an entry only when
            /// at least one section matches one of its candidate names, so unmatched prefabs are
            /// absent from the result rather than mapped to an empty config.
            /// </summary>
            public Dictionary<string, ItemConfig> Process()
            {
                Dictionary<string, ItemConfig> applied = new Dictionary<string, ItemConfig>();
                // Only database objects that carry an ItemDrop component are considered. Anything
                // else in the item list is filtered out before matching.
                foreach (ItemDrop prefab in ObjectDB.instance.m_items.Select(p =>
                             p.GetComponent<ItemDrop>()).Where(c => c != null))
                {
                    List<string> possibleMatches = prefabLocalizations(prefab);
                    // The lookup uses the exact-case prefab name, because this dictionary uses the
                    // default case-sensitive comparer. For example, "CopperOre" adds "ore" and
                    // "stackable", so a section titled "Ore" is parsed as "ore" and matches it.
                    if (predefinedGroups.TryGetValue(prefab.name, out var groups))
                    {
                        possibleMatches.AddRange(groups);
                    }

                    // Iterates over a snapshot because resolveGroupsForName receives the list
                    // itself. Enumerating the live list while it changes would make the enumerator
                    // throw.
                    foreach (string name in possibleMatches.ToArray())
                    {
                        resolveGroupsForName(possibleMatches, name);
                    }

                    // "all" is appended after every specific name and group, so a section named
                    // "all" is visited last for every prefab.
                    possibleMatches.Add("all");

                    // Sections are merged in list order: the prefab's own names first, then
                    // predefined groups, then resolved names, then "all". Any precedence between a
                    // specific section and a broader one comes from this order combined with how
                    // AssignConfig treats an already set target.
                    foreach (string name in possibleMatches)
                    {
                        // Names with no matching section are skipped, so an item needs no section
                        // under each of its names.
                        if(!configs.TryGetValue(name, out ItemConfig config)) { continue; }

                        // The result entry is created lazily on the first matching section and
                        // reused for every later one. All matching sections therefore feed the
                        // same object.
                        if (!applied.TryGetValue(prefab.name, out ItemConfig prefabConfig))
                        {
                            prefabConfig = applied[prefab.name] = new ItemConfig();
                        }
                        
                        // Each setting is merged field by field from the matching section into the
                        // prefab's accumulated config. Fields are handled independently, so one
                        // section can supply the weight while another supplies the stack size.
                        this.AssignConfig(ref prefabConfig.itemWeight, config.itemWeight);
                        this.AssignConfig(ref prefabConfig.itemWeightFactor, config.itemWeightFactor);
                        this.AssignConfig(ref prefabConfig.worldLevelToLootAmount, config.worldLevelToLootAmount!);
                        this.AssignConfig(ref prefabConfig.itemStack, config.itemStack);
                        this.AssignConfig(ref prefabConfig.itemStackFactor, config.itemStackFactor);
                        this.AssignConfig(ref prefabConfig.worldLevelToLootPickup, config.worldLevelToLootPickup!);
                        this.AssignConfig(ref prefabConfig.worldLevelToItemTeleportable, config.worldLevelToItemTeleportable!);
                        this.AssignConfig(ref prefabConfig.itemFloating, config.itemFloating);
                        this.AssignConfig(ref prefabConfig.worldLevelToItemLoss, config.worldLevelToItemLoss!);
                    }

                    // Only prefabs that received at least one match reach this point. The
                    // world-level tables are completed only after every matching section has been
                    // merged into them.
                    if (applied.TryGetValue(prefab.name, out ItemConfig applyingConfig))
                    {
                        fillWorldLevels(applyingConfig.worldLevelToLootAmount);
                        fillWorldLevels(applyingConfig.worldLevelToLootPickup);
                        fillWorldLevels(applyingConfig.worldLevelToItemTeleportable);
                        fillWorldLevels(applyingConfig.worldLevelToItemLoss);
                    }
                }

                return applied;
            }

            /// <summary>
            /// Called once per primary YAML section. Settings land under the lowercased key, so
            /// "Ore", "ore" and "ORE" all parse into the same ItemConfig and match the same
            /// prefabs.
            /// </summary>
            protected override void ParsePrimarySection(Section creatureSection)
            {
                string key = creatureSection.dictKey.ToLower();
                
                // Reusing an existing entry means a second section with an equivalent key is
                // parsed onto the first one's object instead of replacing it.
                if(!configs.TryGetValue(key, out var config))
                {
                    config = configs[key] = new ItemConfig();
                }
                // The key strings passed here are the YAML field names read from the section:
                // "weight", "weight factor", "amount", "stack", "stack factor", "pickup",
                // "teleportable", "floating" and "loss". Renaming one changes what users must
                // write in their files.
                ParseScalarFromObject(ref config.itemWeight, creatureSection, "weight");
                ParseScalarFromObject(ref config.itemWeightFactor, creatureSection, "weight factor");
                // The four world-level settings are read through ParseWorldlevelToSingleScalar
                // rather than ParseScalarFromObject. They are stored as dictionaries keyed by an
                // integer world level instead of a single value.
                ParseWorldlevelToSingleScalar(ref config.worldLevelToLootAmount!, creatureSection, "amount");
                ParseScalarFromObject(ref config.itemStack, creatureSection, "stack");
                ParseScalarFromObject(ref config.itemStackFactor, creatureSection, "stack factor");
                ParseWorldlevelToSingleScalar(ref config.worldLevelToLootPickup!, creatureSection, "pickup");
                ParseWorldlevelToSingleScalar(ref config.worldLevelToItemTeleportable!, creatureSection, "teleportable");
                ParseScalarFromObject(ref config.itemFloating, creatureSection, "floating");
                ParseWorldlevelToSingleScalar(ref config.worldLevelToItemLoss!, creatureSection, "loss");
            }
        }

        /// <summary>
        /// Item weight, read from the section's "weight" field.
        /// </summary>
        public float? itemWeight;
        /// <summary>
        /// Weight factor, read from the section's "weight factor" field.
        /// </summary>
        public float? itemWeightFactor;
        /// <summary>
        /// Loot amount per world level, read from the section's "amount" field.
        /// </summary>
        public Dictionary<int, float?>? worldLevelToLootAmount;
        /// <summary>
        /// Stack size, the only integer scalar setting.
        /// </summary>
        public int? itemStack;
        /// <summary>
        /// Stack factor, read from the section's "stack factor" field.
        /// </summary>
        public float? itemStackFactor;
        /// <summary>
        /// Pickup flag per world level, read from the section's "pickup" field.
        /// </summary>
        public Dictionary<int, bool?>? worldLevelToLootPickup;
        /// <summary>
        /// Teleportable flag per world level, read from the section's "teleportable" field.
        /// </summary>
        public Dictionary<int, bool?>? worldLevelToItemTeleportable;
        /// <summary>
        /// Floating flag, a single value rather than a per-level table.
        /// </summary>
        public bool? itemFloating;
        /// <summary>
        /// Item loss flag per world level, read from the section's "loss" field.
        /// </summary>
        public Dictionary<int, bool?>? worldLevelToItemLoss;

        /// <summary>
        /// Extra match names for known prefabs, keyed by exact-case prefab name. Every group name
        /// is lowercase, so it can equal a lowercased section key. For example, a "Weapon" section
        /// reaches every prefab listed with "weapon", and "HelmetDverger" also belongs to
        /// "special". A prefab missing from this table is matched only by its own names, by what
        /// resolveGroupsForName adds, and by "all".
        /// </summary>
        private static readonly Dictionary<string, string[]> predefinedGroups =
            new Dictionary<string, string[]>
            {
                { "CopperOre", new[] { "ore", "stackable" } },
                { "TinOre", new[] { "ore", "stackable" } },
                { "IronScrap", new[] { "ore", "stackable" } },
                { "SilverOre", new[] { "ore", "stackable" } },
                { "BlackMetalScrap", new[] { "ore", "stackable" } },
                { "FlametalOre", new[] { "ore", "stackable" } },

                { "Copper", new[] { "metal", "stackable" } },
                { "Tin", new[] { "metal", "stackable" } },
                { "Bronze", new[] { "metal", "stackable" } },
                { "Iron", new[] { "metal", "stackable" } },
                { "Silver", new[] { "metal", "stackable" } },
                { "BlackMetal", new[] { "metal", "stackable" } },
                { "Flametal", new[] { "metal", "stackable" } },

                { "Wood", new[] { "woods", "stackable" } },
                { "FineWood", new[] { "woods", "stackable" } },
                { "RoundLog", new[] { "woods", "stackable" } },
                { "ElderBark", new[] { "woods", "stackable" } },

                { "BloodPudding", new[] { "food", "stackable" } },
                { "Blueberries", new[] { "food", "stackable" } },
                { "Bread", new[] { "food", "stackable" } },
                { "Carrot", new[] { "food", "stackable" } },
                { "CarrotSoup", new[] { "food", "stackable" } },
                { "Cloudberry", new[] { "food", "stackable" } },
                { "FishCooked", new[] { "food", "stackable" } },
                { "CookedLoxMeat", new[] { "food", "stackable" } },
                { "CookedMeat", new[] { "food", "stackable" } },
                { "SerpentMeatCooked", new[] { "food", "stackable" } },
                { "FishWraps", new[] { "food", "stackable" } },
                { "NeckTailGrilled", new[] { "food", "stackable" } },
                { "Honey", new[] { "food", "stackable" } },
                { "LoxPie", new[] { "food", "stackable" } },
                { "Mushroom", new[] { "food", "stackable" } },
                { "QueensJam", new[] { "food", "stackable" } },
                { "Raspberry", new[] { "food", "stackable" } },
                { "Sausages", new[] { "food", "stackable" } },
                { "SerpentStew", new[] { "food", "stackable" } },
                { "TurnipStew", new[] { "food", "stackable" } },
                { "MushroomYellow", new[] { "food", "stackable" } },

                { "MeadFrostResist", new[] { "potions", "stackable" } },
                { "MeadHealthMedium", new[] { "potions", "stackable" } },
                { "MeadHealthMinor", new[] { "potions", "stackable" } },
                { "MeadPoisonResist", new[] { "potions", "stackable" } },
                { "MeadStaminaMedium", new[] { "potions", "stackable" } },
                { "MeadStaminaMinor", new[] { "potions", "stackable" } },
                { "MeadTasty", new[] { "potions", "stackable" } },
                { "BarleyWine", new[] { "potions", "stackable" } },

                { "TrophyBlob", new[] { "trophy", "stackable" } },
                { "TrophyBoar", new[] { "trophy", "stackable" } },
                { "TrophyDeathsquito", new[] { "trophy", "stackable" } },
                { "TrophyDeer", new[] { "trophy", "stackable" } },
                { "TrophyHatchling", new[] { "trophy", "stackable" } },
                { "TrophyDraugrElite", new[] { "trophy", "stackable" } },
                { "TrophyDraugr", new[] { "trophy", "stackable" } },
                { "TrophyDraugrFem", new[] { "trophy", "stackable" } },
                { "TrophyFenring", new[] { "trophy", "stackable" } },
                { "TrophyGoblinBrute", new[] { "trophy", "stackable" } },
                { "TrophyGoblinShaman", new[] { "trophy", "stackable" } },
                { "TrophyGoblin", new[] { "trophy", "stackable" } },
                { "TrophyGreydwarfBrute", new[] { "trophy", "stackable" } },
                { "TrophyGreydwarfShaman", new[] { "trophy", "stackable" } },
                { "TrophyGreydwarf", new[] { "trophy", "stackable" } },
                { "TrophyLeech", new[] { "trophy", "stackable" } },
                { "TrophyLox", new[] { "trophy", "stackable" } },
                { "TrophyNeck", new[] { "trophy", "stackable" } },
                { "TrophySkeletonPoison", new[] { "trophy", "stackable" } },
                { "TrophySerpent", new[] { "trophy", "stackable" } },
                { "TrophySkeleton", new[] { "trophy", "stackable" } },
                { "TrophySGolem", new[] { "trophy", "stackable" } },
                { "TrophySurtling", new[] { "trophy", "stackable" } },
                { "TrophyForestTroll", new[] { "trophy", "stackable" } },
                { "TrophyFrostTroll", new[] { "trophy", "stackable" } },
                { "TrophyWolf", new[] { "trophy", "stackable" } },
                { "TrophyWraith", new[] { "trophy", "stackable" } },

                { "TrophyEikthyr", new[] { "boss trophy", "stackable" } },
                { "TrophyTheElder", new[] { "boss trophy", "stackable" } },
                { "TrophyBonemass", new[] { "boss trophy", "stackable" } },
                { "TrophyDragonQueen", new[] { "boss trophy", "stackable" } },
                { "TrophyGoblinKing", new[] { "boss trophy", "stackable" } },

                { "BeechSeeds", new[] { "seed", "stackable" } },
                { "CarrotSeeds", new[] { "seed", "stackable" } },
                { "FirCone", new[] { "seed", "stackable" } },
                { "PineCone", new[] { "seed", "stackable" } },
                { "TurnipSeeds", new[] { "seed", "stackable" } },

                { "Amber", new[] { "valuable", "stackable" } },
                { "AmberPearl", new[] { "valuable", "stackable" } },
                { "Coins", new[] { "valuable", "stackable" } },
                { "Ruby", new[] { "valuable", "stackable" } },
                { "SilverNecklace", new[] { "valuable", "stackable" } },

                { "ArmorRagsLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorLeatherLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorTrollLeatherLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorBronzeLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorIronLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorWolfLegs", new[] { "pants", "armor", "equipment" } },
                { "ArmorPaddedGreaves", new[] { "pants", "armor", "equipment" } },

                { "ArmorRagsChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorLeatherChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorTrollLeatherChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorBronzeChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorIronChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorWolfChest", new[] { "chest", "armor", "equipment" } },
                { "ArmorPaddedCuirass", new[] { "chest", "armor", "equipment" } },

                { "HelmetLeather", new[] { "helmet", "armor", "equipment" } },
                { "HelmetTrollLeather", new[] { "helmet", "armor", "equipment" } },
                { "HelmetBronze", new[] { "helmet", "armor", "equipment" } },
                { "HelmetIron", new[] { "helmet", "armor", "equipment" } },
                { "HelmetDrake", new[] { "helmet", "armor", "equipment" } },
                { "HelmetPadded", new[] { "helmet", "armor", "equipment" } },
                { "HelmetDverger", new[] { "helmet", "armor", "special", "equipment" } },
                { "HelmetYule", new[] { "helmet", "armor", "equipment" } },
                { "HelmetOdin", new[] { "helmet", "armor", "equipment" } },

                { "CapeDeerHide", new[] { "cape", "armor", "equipment" } },
                { "CapeTrollHide", new[] { "cape", "armor", "equipment" } },
                { "CapeWolf", new[] { "cape", "armor", "equipment" } },
                { "CapeLinen", new[] { "cape", "armor", "equipment" } },
                { "CapeLox", new[] { "cape", "armor", "equipment" } },

                { "AxeStone", new[] { "axes", "weapon", "equipment" } },
                { "AxeFlint", new[] { "axes", "weapon", "equipment" } },
                { "AxeBronze", new[] { "axes", "weapon", "equipment" } },
                { "AxeIron", new[] { "axes", "weapon", "equipment" } },
                { "AxeBlackMetal", new[] { "axes", "weapon", "equipment" } },
                { "Battleaxe", new[] { "axes", "weapon", "equipment" } },

                { "Club", new[] { "clubs", "weapon", "equipment" } },
                { "Torch", new[] { "clubs", "weapon", "equipment" } },
                { "MaceBronze", new[] { "clubs", "weapon", "equipment" } },
                { "MaceIron", new[] { "clubs", "weapon", "equipment" } },
                { "MaceSilver", new[] { "clubs", "weapon", "equipment" } },
                { "MaceNeedle", new[] { "clubs", "weapon", "equipment" } },
                { "SledgeStagbreaker", new[] { "clubs", "weapon", "equipment" } },
                { "SledgeIron", new[] { "clubs", "weapon", "equipment" } },

                { "KnifeFlint", new[] { "knives", "weapon", "equipment" } },
                { "KnifeCopper", new[] { "knives", "weapon", "equipment" } },
                { "KnifeChitin", new[] { "knives", "weapon", "equipment" } },
                { "KnifeBlackMetal", new[] { "knives", "weapon", "equipment" } },

                { "PickaxeAntler", new[] { "pickaxes", "weapon", "equipment" } },
                { "PickaxeBronze", new[] { "pickaxes", "weapon", "equipment" } },
                { "PickaxeIron", new[] { "pickaxes", "weapon", "equipment" } },

                { "AtgeirBronze", new[] { "polearms", "weapon", "equipment" } },
                { "AtgeirIron", new[] { "polearms", "weapon", "equipment" } },
                { "AtgeirBlackmetal", new[] { "polearms", "weapon", "equipment" } },

                { "SpearFlint", new[] { "spears", "weapon", "equipment" } },
                { "SpearBronze", new[] { "spears", "weapon", "equipment" } },
                { "SpearElderbark", new[] { "spears", "weapon", "equipment" } },
                { "SpearWolfFang", new[] { "spears", "weapon", "equipment" } },
                { "SpearChitin", new[] { "spears", "weapon", "equipment" } },

                { "SwordBronze", new[] { "swords", "weapon", "equipment" } },
                { "SwordIron", new[] { "swords", "weapon", "equipment" } },
                { "SwordSilver", new[] { "swords", "weapon", "equipment" } },
                { "SwordBlackmetal", new[] { "swords", "weapon", "equipment" } },

                { "Bow", new[] { "bows", "weapon", "equipment" } },
                { "BowFineWood", new[] { "bows", "weapon", "equipment" } },
                { "BowHuntsman", new[] { "bows", "weapon", "equipment" } },
                { "BowDraugrFang", new[] { "bows", "weapon", "equipment" } },
                { "ArrowWood", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowFire", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowFlint", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowBronze", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowIron", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowSilver", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowObsidian", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowPoison", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowFrost", new[] { "arrows", "weapon", "equipment" } },
                { "ArrowNeedle", new[] { "arrows", "weapon", "equipment" } },

                { "ShieldWood", new[] { "round shield", "shield", "equipment" } },
                { "ShieldBronzeBuckler", new[] { "round shield", "shield", "equipment" } },
                { "ShieldBanded", new[] { "round shield", "shield", "equipment" } },
                { "ShieldSilver", new[] { "round shield", "shield", "equipment" } },
                { "ShieldBlackmetal", new[] { "round shield", "shield", "equipment" } },

                { "ShieldWoodTower", new[] { "tower shield", "shield", "equipment" } },
                { "ShieldIronTower", new[] { "tower shield", "shield", "equipment" } },
                { "ShieldSerpentscale", new[] { "tower shield", "shield", "equipment" } },
                { "ShieldBlackmetalTower", new[] { "tower shield", "shield", "equipment" } },

                { "BeltStrength", new[] { "special", "equipment" } },
                { "FishingRod", new[] { "special", "equipment" } },

                { "Hammer", new[] { "tool", "equipment" } },
                { "Hoe", new[] { "tool", "equipment" } },
                { "Cultivator", new[] { "tool", "equipment" } }
            };

        /// <summary>
        /// Adapter through which the generic config loading code handles the item YAML files. State
        /// is kept in static members of CreatureLevelControl, not in the loader instance.
        /// </summary>
        public class Loader : global::CreatureLevelControl.ConfigFile.Loader
        {
            /// <summary>
            /// Produces a new, empty ItemConfig.ConfigFile for the loader to fill with sections.
            /// </summary>
            public global::CreatureLevelControl.ConfigFile InstantiateConfig()
            {
                return new ItemConfig.ConfigFile();
            }

            /// <summary>
            /// Must run after ConfigFile has been set to a parsed file. It reads
            /// CreatureLevelControl.itemConfigFile and replaces the published prefab-to-config map
            /// wholesale.
            /// </summary>
            public void ProcessConfig()
            {
                CreatureLevelControl.ItemConfig = CreatureLevelControl.itemConfigFile.Process();
            }
            
            /// <summary>
            /// The setter casts to ItemConfig.ConfigFile. Assigning another ConfigFile subtype
            /// throws InvalidCastException, while null passes the cast and is stored.
            /// </summary>
            public global::CreatureLevelControl.ConfigFile? ConfigFile
            {
                get => CreatureLevelControl.itemConfigFile;
                set => CreatureLevelControl.itemConfigFile = (ItemConfig.ConfigFile)value!;
            }

            /// <summary>
            /// Filename pattern for item config files. It matches both "ItemConfig.yml" and
            /// suffixed names such as "ItemConfig_extra.yml".
            /// </summary>
            public string FilePattern => "ItemConfig*.yml";

            /// <summary>
            /// Label for the edit button, run through LocalizationWrapper so it appears in the
            /// player's language.
            /// </summary>
            public string EditButtonName => LocalizationWrapper.getTranslation("Edit Item YAML config");

            /// <summary>
            /// Server-synced list of strings that carries the item file contents for this config
            /// type.
            /// </summary>
            public ServerSync.CustomSyncedValue<List<string>> FileData => CreatureLevelControl.itemConfigFileData;

            /// <summary>
            /// Reads the current state of the item-config toggle each time it is queried, so a
            /// changed setting takes effect without rebuilding the loader.
            /// </summary>
            public bool Enabled => Utils.GetToggle(CreatureLevelControl.itemConfigFileActive);
        }
    }
}

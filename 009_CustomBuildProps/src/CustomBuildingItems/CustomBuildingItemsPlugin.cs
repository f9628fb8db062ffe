/*
 * Reads a JSON list of building pieces from the config folder at startup, registers each piece's
 * display string, and then, after each ObjectDB init, builds every listed piece and adds it to the
 * hammer's build list. Awake loads the shared jsonTable and hooks AddPieceToTool. AddPieceToTool
 * applies the Harmony patches once, snapshots the loaded materials, turns each entry's string
 * fields into requirement tuples and enum values, and calls CreateItem. CreateItem loads the
 * prefab and icon from an asset bundle, adds Piece and ZNetView components only where missing,
 * copies materials and effects from an existing game prefab, and registers the object on the
 * network.
 */
using BepInEx;
using CustomBuildProps.AssetManager;
using HarmonyLib;
using System.IO;
using System.Reflection;
using UnityEngine;
using fastJSON;
using System.Collections.Generic;
using ValheimLib.ODB;
using ValheimLib;
using System;
using BepInEx.Logging;

namespace CustomBuildingItems {
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [HarmonyPatch]
    internal class CustomBuildingItemsPlugin : BaseUnityPlugin {
        private const string PluginGUID = "pelsara.mods.custombuildingitems";
        private const string PluginName = "Custom Building Items";
        private const string PluginVersion = "2.0.0";

        private static ManualLogSource logger;
        static private CustomBuildingItemsJson.Main jsonTable;
        static AssetBundle assetBundle;
        static Harmony harmony;

        public static void CreateItem(string prefabExtension, string assetLocation, string prefabName,
                        string iconName, string itemName, 
                        Dictionary<string, Tuple<int, bool>> requirements, Piece.PieceCategory category,
                        string replacementEffectsItem, string craftingStation,
                        bool noInWater, bool clipGround, bool randomTarget, bool primaryTarget, bool ceilingOnly, bool waterPiece, bool clipEverything, bool noClipping, 
                        Piece.ComfortGroup comfortGroup, int comfort) {

            // A new bundle is opened only when none is held or the held bundle's name lacks "."
            // plus the extension.
            if(assetBundle == null || !assetBundle.name.Contains("." + prefabExtension)) {
                assetBundle = AssetBundleHelper.GetAssetBundleFromResources(prefabExtension);
            }
            var icon = assetBundle.LoadAsset<Sprite>(assetLocation + iconName + ".png");
            var pieceObj = assetBundle.LoadAsset<GameObject>(assetLocation + prefabName + ".prefab");
            // Unload(false) releases the bundle's file data but leaves the icon and prefab already
            // loaded from it usable.
            assetBundle.Unload(false);
            // The object name becomes itemName, and the duplicate check against the hammer list at
            // the end of this method compares on it.
            pieceObj.name = itemName;

            List<Piece.Requirement> resources = new List<Piece.Requirement>();
            // In each tuple, Item1 is the amount and Item2 the recover flag.
            foreach (var entry in requirements) {
                var req = new Piece.Requirement {
                    m_resItem = ObjectDB.instance.GetItemPrefab(entry.Key).GetComponent<ItemDrop>(),
                    m_amount = entry.Value.Item1,
                    m_recover = entry.Value.Item2
                };
                resources.Add(req);
            }

            // JSON settings are applied only when the prefab ships without its own Piece; a prefab
            // that already has one keeps its own icon, name, category and requirements.
            if(pieceObj.GetComponent<Piece>() == null) {
                var piece = pieceObj.AddComponent<Piece>();
                piece.m_icon = icon;
                piece.m_name = itemName;
                piece.m_category = category;
                piece.m_resources = resources.ToArray();
                piece.m_craftingStation = Mock<CraftingStation>.Create(craftingStation);

                piece.m_canBeRemoved = true;
                piece.m_enabled = true;
                piece.m_clipGround = clipGround;
                piece.m_randomTarget = randomTarget;
                piece.m_primaryTarget = primaryTarget;
                piece.m_comfortGroup = comfortGroup;
                piece.m_comfort = comfort;
                piece.m_noInWater = noInWater;
                piece.m_inCeilingOnly = ceilingOnly;
                piece.m_waterPiece = waterPiece;
                piece.m_clipEverything = clipEverything;
                piece.m_noClipping = noClipping;
                piece.FixReferences();
            }
            // A ZNetView is added only when missing, making the placed piece persistent with the
            // Solid object type.
            if(pieceObj.GetComponent<ZNetView>() == null) {
                var znetView = pieceObj.AddComponent<ZNetView>();
                znetView.m_persistent = true;
                znetView.m_type = ZDO.ObjectType.Solid;
                znetView.FixReferences();
            }

            // This runs after the Piece is ensured because it writes the place effect into it; the
            // prefab must already carry a WearNTear, which this method never adds.
            AssetBundleHelper.FixMaterialsEffects(pieceObj, replacementEffectsItem, prefabName);
            pieceObj.NetworkRegister();

            var hammerComponent = Prefab.Cache.GetPrefab<GameObject>("Hammer").GetComponent<ItemDrop>();
            // Adding to the hammer's piece list is what makes the piece appear in the build menu; a
            // piece listed by an earlier ObjectDB init is not listed again.
            var buildPieces = hammerComponent.m_itemData.m_shared.m_buildPieces.m_pieces;
            if (!buildPieces.Exists(piece => piece.name == pieceObj.name)) buildPieces.Add(pieceObj.gameObject);
        }
        /// <summary>
        /// JSON category values must be exactly one of these four keys; any other value makes the
        /// lookup in AddPieceToTool throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Piece.PieceCategory> pieceCategory = new Dictionary<string, Piece.PieceCategory>() {
            {"Furniture", Piece.PieceCategory.Furniture},
            {"Misc", Piece.PieceCategory.Misc},
            {"Crafting", Piece.PieceCategory.Crafting},
            {"Building", Piece.PieceCategory.Building},
        };
        /// <summary>
        /// JSON comfortGroup values must match one of these five keys exactly, or the lookup in
        /// AddPieceToTool throws.
        /// </summary>
        private static Dictionary<string, Piece.ComfortGroup> pieceComfortGroup = new Dictionary<string, Piece.ComfortGroup>() {
            {"None", Piece.ComfortGroup.None },
            {"Banner", Piece.ComfortGroup.Banner },
            {"Bed", Piece.ComfortGroup.Bed },
            {"Chair", Piece.ComfortGroup.Chair},
            {"Fire", Piece.ComfortGroup.Fire},
        };
        public static void AddPieceToTool() {
            // Patching runs once, on the first ObjectDB init that reaches this method.
            harmony ??= Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());
            // The material snapshot is retaken on every init, so pieces created afterwards map
            // onto the materials loaded at that time.
            AssetBundleHelper.GetAllMaterials();
            foreach (var item in jsonTable.items) {
                Dictionary<string, Tuple<int, bool>> requirements = new Dictionary<string, Tuple<int, bool>>();
                // Each requirement is a three-element list of strings: item name, amount and
                // recover flag; ["Wood","5","true"] becomes Wood, amount 5, recovered. A repeated
                // item name within one entry makes Add throw.
                foreach (List<object> requirement in item.requirements) {
                    requirements.Add((string)requirement[0],new Tuple<int, bool>(int.Parse((string)requirement[1]), bool.Parse((string)requirement[2])));
                }

                CreateItem( item.bundleExtension, item.assetLocation, item.prefabName, item.iconName, item.itemName,
                            requirements, pieceCategory[item.category], item.replacementEffectsItem, item.craftingStation, 
                            item.noInWater, item.clipGround, item.randomTarget, item.primaryTarget, item.ceilingOnly, item.waterPiece, item.clipEverything, item.noClipping, 
                            pieceComfortGroup[item.comfortGroup], item.comfort);
            }
        }
        void Awake() {
            logger = Logger;
            // The config file is read once here; if it is missing or cannot be parsed, Awake
            // throws and no pieces are hooked.
            jsonTable = JSON.ToObject<CustomBuildingItemsJson.Main>(File.ReadAllText(Path.Combine(Paths.ConfigPath, "CustomBuildingItems.json")));
            foreach (var item in jsonTable.items){
                // The token key is itemName, which CreateItem also uses as the piece's m_name, so
                // the piece shows itemString in English.
                Language.AddToken(item.itemName, item.itemString, "English", true);
            }
            // Building waits for ObjectDB init because CreateItem needs ObjectDB, ZNetScene and
            // the hammer prefab to exist.
            ObjectDBHelper.OnAfterInit += AddPieceToTool;
        }
    }

    /// <summary>
    /// The shape fastJSON fills from the config file; property names must match the JSON keys
    /// exactly.
    /// </summary>
    [Serializable]
    public class CustomBuildingItemsJson
    {
        public class Item
        {
            public string bundleExtension { get; set; }
            public string assetLocation { get; set; }
            public string prefabName { get; set; }
            public string iconName { get; set; }
            public string itemName { get; set; }
            public string itemString { get; set; }
            /// <summary>
            /// The elements are plain objects, but AddPieceToTool casts each one to string, so
            /// amounts and flags must be written as JSON strings.
            /// </summary>
            public List<List<object>> requirements { get; set; }
            public string category { get; set; }
            public string replacementEffectsItem { get; set; }
            public string craftingStation { get; set; }
            public bool noInWater { get; set; }
            public bool clipGround { get; set; }
            public bool randomTarget { get; set; }
            public bool primaryTarget { get; set; }
            public bool ceilingOnly { get; set; }
            public bool waterPiece { get; set; }
            public bool clipEverything { get; set; }
            public bool noClipping { get; set; }
            public string comfortGroup { get; set; }
            /// <summary>
            /// This value is copied unchanged into the piece's m_comfort.
            /// </summary>
            public int comfort { get; set; }
        }
        public class Main
        {
            public List<Item> items { get; set; }
        }
    }
}

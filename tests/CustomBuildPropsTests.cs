/*
 * Builds the JSON file that the CustomBuildingItems plug-in reads and loads the plug-in. It then
 * wakes a ZNetScene and an ObjectDB holding the Hammer and the game prefabs whose effects and
 * station the new pieces borrow, and checks the pieces added to the Hammer. The last test runs the
 * host on a missing, a cut-off and a wrong file and checks the errors.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomBuildPropsTests
{
    /// <summary>
    /// The doubled braces print literal JSON braces inside the interpolated string. The bundle name
    /// comes from the prefab's first part: "chair_oak" gives "chairs" and anything else, such as
    /// "bone_pile", gives "bones". Each requirement is a string triple of item, amount and recover.
    /// </summary>
    private static string Item(string prefab, string category, string effects, string comfortGroup) => $@"{{
      ""bundleExtension"": ""{prefab.Split('_')[0] switch { "chair" => "chairs", _ => "bones" }}"", ""assetLocation"": ""Assets/CustomItems/"",
      ""prefabName"": ""{prefab}"", ""iconName"": ""{prefab}_icon"", ""itemName"": ""$test_{prefab}"", ""itemString"": ""Test {prefab}"",
      ""requirements"": [[""Wood"", ""4"", ""true""], [""Resin"", ""2"", ""false""]], ""category"": ""{category}"",
      ""replacementEffectsItem"": ""{effects}"", ""craftingStation"": ""piece_workbench"",
      ""noInWater"": true, ""clipGround"": false, ""randomTarget"": true, ""primaryTarget"": false, ""ceilingOnly"": true,
      ""waterPiece"": false, ""clipEverything"": true, ""noClipping"": false, ""comfortGroup"": ""{comfortGroup}"", ""comfort"": 2 }}";

    private static string Json(params string[] items) => $"{{ \"items\": [{string.Join(",", items)}] }}";

    /// <summary>
    /// An EffectList with one effect, whose prefab name lets the asserts tell where an effect was
    /// copied from.
    /// </summary>
    private static EffectList Effects(string prefab) =>
        new EffectList { m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = new GameObject(prefab) } } };


    /// <summary>Wakes ObjectDB with the Hammer, after ZNetScene with the effect sources and the game's wood_mat; returns the Hammer's pieces.</summary>
    private static List<GameObject> WakeObjectDB(Material gameMaterial)
    {
        var scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
        // woodwall supplies a place effect and three wear effects. Skeleton supplies death and hit
        // effects, so a piece that borrows from Skeleton can be told apart.
        var woodwall = TestGame.Build("woodwall", typeof(Piece), typeof(WearNTear));
        woodwall.GetComponent<Piece>().m_placeEffect = Effects("sfx_build_wood");
        var wall = woodwall.GetComponent<WearNTear>();
        (wall.m_destroyedEffect, wall.m_hitEffect, wall.m_switchEffect) = (Effects("wood_destroyed"), Effects("wood_hit"), Effects("wood_switch"));
        var skeleton = TestGame.Build("Skeleton", typeof(Humanoid)).GetComponent<Humanoid>();
        (skeleton.m_deathEffects, skeleton.m_hitEffects) = (Effects("skeleton_death"), Effects("skeleton_hit"));
        scene.m_prefabs.AddRange(new[] { woodwall, skeleton.gameObject, TestGame.Build("piece_workbench", typeof(CraftingStation)) });
        // This material is created by name before the wake. The chair's last renderer is later
        // expected to carry a material named "surtlingcore_ (Instance)".
        new Material("surtlingcore_");

        var holder = new GameObject("_GameMain");
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        var hammer = TestGame.Build("Hammer", typeof(ItemDrop));
        // The method returns the piece list of the Hammer's PieceTable, so the caller sees pieces
        // added during this wake and any later one.
        var pieces = hammer.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = TestGame.Build("_HammerPieceTable", typeof(PieceTable)).GetComponent<PieceTable>();
        objectDB.m_items.AddRange(new[] { hammer, TestGame.Build("Wood", typeof(ItemDrop)), TestGame.Build("Resin", typeof(ItemDrop)) });
        holder.SetActive(true);
        return pieces.m_pieces;
    }

    [Fact]
    public void Json_items_become_hammer_pieces_built_from_their_bundles()
    {
        // The chair borrows woodwall's effects and the Chair comfort group. The bone pile borrows
        // Skeleton's effects and the Bed comfort group.
        TestGame.Write("BepInEx/config/CustomBuildingItems.json", Json(Item("chair_oak", "Furniture", "woodwall", "Chair"), Item("bone_pile", "Misc", "Skeleton", "Bed")));
        TestGame.Load("CustomBuildingItems");
        // The item strings are translated as soon as the plug-in loads, before any ObjectDB wakes.
        Assert.Equal("Test chair_oak", Localization.instance.Localize("$test_chair_oak"));

        // The test expects the chair's first renderer to use this exact Material object.
        var woodMaterial = new Material("wood_mat");
        var pieces = WakeObjectDB(woodMaterial);
        // Another world wakes ObjectDB again: the Hammer still lists each piece once.
        var again = new GameObject("_GameMain");
        again.SetActive(false);
        again.AddComponent<ObjectDB>().m_items.AddRange(ObjectDB.instance.m_items);
        again.SetActive(true);
        // The plug-in builds its pieces after every ObjectDB wake; the other parts' tests wake theirs without the Hammer.
        ValheimLib.ODB.ObjectDBHelper.OnAfterInit -= (System.Action)System.Delegate.CreateDelegate(typeof(System.Action),
            System.Type.GetType("CustomBuildingItems.CustomBuildingItemsPlugin, CustomBuildingItems").GetMethod("AddPieceToTool"));
        // Two wakes still give two pieces, in the file's order, and each is named by its item
        // token.
        Assert.Equal(new[] { "$test_chair_oak", "$test_bone_pile" }, pieces.Select(p => p.name));
        // The same piece object is registered in ZNetScene under its token.
        Assert.Same(pieces[0], ZNetScene.instance.GetPrefab("$test_chair_oak"));

        var chair = pieces[0].GetComponent<Piece>();
        Assert.Equal(("$test_chair_oak", Piece.PieceCategory.Furniture, Piece.ComfortGroup.Chair, 2), (chair.m_name, chair.m_category, chair.m_comfortGroup, chair.m_comfort));
        // Requirement strings such as "4" and "true" become an int and a bool, and each resource
        // is resolved to the game's prefab.
        Assert.Equal(new[] { ("Wood", 4, true), ("Resin", 2, false) }, chair.m_resources.Select(r => (r.m_resItem.name, r.m_amount, r.m_recover)));
        Assert.Same(ZNetScene.instance.GetPrefab("piece_workbench").GetComponent<CraftingStation>(), chair.m_craftingStation);
        // The icon's name is the asset location joined with the icon name and ".png".
        Assert.Equal("Assets/CustomItems/chair_oak_icon.png", chair.m_icon.name);
        // Each flag matches the JSON. m_canBeRemoved is true although the JSON does not set it.
        Assert.True(chair.m_noInWater && chair.m_randomTarget && chair.m_inCeilingOnly && chair.m_clipEverything && chair.m_canBeRemoved);
        Assert.False(chair.m_clipGround || chair.m_primaryTarget || chair.m_waterPiece || chair.m_noClipping);
        var view = pieces[0].GetComponent<ZNetView>();
        Assert.True(view.m_persistent);
        Assert.Equal(ZDO.ObjectType.Solid, view.m_type);
        var wnt = pieces[0].GetComponent<WearNTear>();
        Assert.Equal(new[] { "sfx_build_wood", "wood_destroyed", "wood_hit", "wood_switch" },
            new[] { chair.m_placeEffect, wnt.m_destroyedEffect, wnt.m_hitEffect, wnt.m_switchEffect }.Select(e => e.m_effectPrefabs[0].m_prefab.name));
        // Passing true includes renderers on inactive children, so the material list covers the
        // whole prefab.
        var materials = pieces[0].GetComponentsInChildren<Renderer>(true).Select(r => r.sharedMaterial).ToArray();
        Assert.Same(woodMaterial, materials[0]);
        Assert.Equal(new[] { "chair_cushion_mat (Instance)", "surtlingcore_ (Instance)" }, materials.Skip(1).Select(m => m.name));

        // The bones' prefab has a Piece of its own, which keeps its values; Skeleton's effects are mixed with woodwall's.
        var bones = pieces[1].GetComponent<Piece>();
        // The bones keep an empty name, Misc, no comfort and no resources, so none of their JSON
        // values reached this Piece.
        Assert.Equal(("", Piece.PieceCategory.Misc, 0, 0), (bones.m_name, bones.m_category, bones.m_comfort, bones.m_resources.Length));
        wnt = pieces[1].GetComponent<WearNTear>();
        // Place and switch effects come from woodwall. Destroyed and hit effects come from
        // Skeleton, which has them as death and hit effects.
        Assert.Equal(new[] { "sfx_build_wood", "skeleton_death", "skeleton_hit", "wood_switch" },
            new[] { bones.m_placeEffect, wnt.m_destroyedEffect, wnt.m_hitEffect, wnt.m_switchEffect }.Select(e => e.m_effectPrefabs[0].m_prefab.name));
    }

    [Fact]
    public void Unknown_names_and_a_missing_or_malformed_file_fail()
    {
        // The empty temporary folder has no config directory, so loading fails with
        // DirectoryNotFoundException and the path names the JSON file.
        string game = Directory.CreateTempSubdirectory("buildprops-").FullName;
        string output = TestGame.RunHost(game, new[] { "009_CustomBuildProps" });
        Assert.Contains("Error loading [Custom Building Items 2.0.0]: System.IO.DirectoryNotFoundException", output);
        Assert.Contains("CustomBuildingItems.json", output);

        string json = Path.Combine(game, "BepInEx/config/CustomBuildingItems.json");
        Directory.CreateDirectory(Path.GetDirectoryName(json));
        // A cut-off JSON file fails in Newtonsoft.Json, and no piece with a $test name is logged.
        File.WriteAllText(json, "{ \"items\": [ ");
        output = TestGame.RunHost(game, new[] { "009_CustomBuildProps" });
        Assert.Contains("Error loading [Custom Building Items 2.0.0]: Newtonsoft.Json", output);
        Assert.DoesNotContain("$test", output);

        // "Chairs" is not a piece category and "Sofa" is not a comfort group. Each name fails with
        // KeyNotFoundException, and the bad name appears in the output.
        File.WriteAllText(json, Json(Item("chair_oak", "Chairs", "woodwall", "Chair")));
        Assert.Contains("KeyNotFoundException", TestGame.RunHost(game, new[] { "009_CustomBuildProps" }));
        File.WriteAllText(json, Json(Item("chair_oak", "Furniture", "woodwall", "Sofa")));
        output = TestGame.RunHost(game, new[] { "009_CustomBuildProps" });
        Assert.Contains("KeyNotFoundException", output);
        Assert.Contains("Sofa", output);
    }
}

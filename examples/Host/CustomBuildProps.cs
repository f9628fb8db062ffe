/*
 * Builds the game objects a build-piece plug-in can draw on, then prints every piece the Hammer's
 * piece table holds after Load("CustomBuildingItems") and the ObjectDB's wake. HammerWorld gives a
 * wood wall and a Skeleton distinctly named effects and registers them with a workbench in
 * ZNetScene. It makes three materials tagged with _Game = 1 and builds an inactive ObjectDB with
 * the Hammer and three requirement items. For each piece, the listing shows its name, category,
 * comfort, station, icon and requirements. It also shows the placement and network flags, where
 * each effect came from and whether each renderer's material carries the game's tag.
 */
using System;
using System.Linq;
using UnityEngine;

internal static partial class Program
{
    /// <summary>
    /// Wraps one new GameObject named after the source in an EffectList, so Source can later name
    /// where a piece's effect came from.
    /// </summary>
    private static EffectList Effects(string prefab) =>
        new EffectList { m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = new GameObject(prefab) } } };

    /// <summary>
    /// Joins the names of every effect prefab with "+"; a list made by Effects gives its single
    /// name, and two prefabs "a" and "b" give "a+b".
    /// </summary>
    private static string Source(EffectList effects) => string.Join("+", effects.m_effectPrefabs.Select(e => e.m_prefab.name));

    /// <summary>The game's side of the hammer: ZNetScene with the effect sources and the workbench, the game's materials, and an ObjectDB with the Hammer and the requirement items.</summary>
    private static ObjectDB HammerWorld()
    {
        var scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
        var woodwall = Build("woodwall", typeof(Piece), typeof(WearNTear));
        woodwall.GetComponent<Piece>().m_placeEffect = Effects("sfx_build_hammer_wood");
        // The wall's three effects and the Skeleton's two each have their own name, so the listing
        // shows which source each of a piece's effects matches.
        var wall = woodwall.GetComponent<WearNTear>();
        (wall.m_destroyedEffect, wall.m_hitEffect, wall.m_switchEffect) = (Effects("vfx_destroyed_wood"), Effects("vfx_hit_wood"), Effects("fx_switch_wood"));
        var skeleton = Build("Skeleton", typeof(Humanoid)).GetComponent<Humanoid>();
        (skeleton.m_deathEffects, skeleton.m_hitEffects) = (Effects("vfx_skeleton_death"), Effects("vfx_skeleton_hit"));
        scene.m_prefabs.AddRange(new[] { woodwall, skeleton.gameObject, Build("piece_workbench", typeof(CraftingStation)) });
        // These materials are not kept in a variable; the _Game float set to 1 is what the listing
        // checks to tell the game's materials from a piece's own.
        foreach (var material in new[] { "wood_mat", "bone_mat", "surtlingcore_" })
            new Material(material).SetFloat("_Game", 1);

        var holder = new GameObject("_GameMain");
        // Inactive, so the ObjectDB wakes only when CustomBuildProps activates it, with the Hammer
        // and items already listed.
        holder.SetActive(false);
        var objectDB = holder.AddComponent<ObjectDB>();
        var hammer = Build("Hammer", typeof(ItemDrop));
        // The Hammer gets its own PieceTable object, and the listing later reads its m_pieces back
        // through this same path.
        hammer.GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces = Build("_HammerPieceTable", typeof(PieceTable)).GetComponent<PieceTable>();
        objectDB.m_items.Add(hammer);
        foreach (var item in new[] { "Wood", "Resin", "BoneFragments" })
            objectDB.m_items.Add(Build(item, typeof(ItemDrop)));
        return objectDB;
    }

    private static void CustomBuildProps(string[] input)
    {
        Load("CustomBuildingItems");
        var objectDB = HammerWorld();
        // The ObjectDB wakes here, after Load, so the listing shows the table as it stands after
        // that wake.
        objectDB.gameObject.SetActive(true);
        Console.WriteLine("The Hammer's build pieces:");
        foreach (var pieceObject in objectDB.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces.m_pieces)
        {
            // Every listed piece must carry Piece, WearNTear and ZNetView, since their fields are
            // read below without null checks.
            var piece = pieceObject.GetComponent<Piece>();
            var wnt = pieceObject.GetComponent<WearNTear>();
            var view = pieceObject.GetComponent<ZNetView>();
            // Station and icon print "none" when unset.
            Console.WriteLine($"{pieceObject.name}: \"{Localization.instance.Localize(piece.m_name)}\", {piece.m_category}, comfort {piece.m_comfortGroup} {piece.m_comfort}, station {piece.m_craftingStation?.name ?? "none"}, icon {piece.m_icon?.name ?? "none"}");
            // A requirement with m_recover set is marked " (recovered)".
            Console.WriteLine($"  requirements: {string.Join(", ", piece.m_resources.Select(r => $"{r.m_resItem.name} x{r.m_amount}{(r.m_recover ? " (recovered)" : "")}"))}");
            Console.WriteLine($"  flags: noInWater {piece.m_noInWater}, clipGround {piece.m_clipGround}, randomTarget {piece.m_randomTarget}, primaryTarget {piece.m_primaryTarget}, ceilingOnly {piece.m_inCeilingOnly}, waterPiece {piece.m_waterPiece}, clipEverything {piece.m_clipEverything}, noClipping {piece.m_noClipping}; network: persistent {view.m_persistent}, {view.m_type}");
            Console.WriteLine($"  effects: place {Source(piece.m_placeEffect)}, destroyed {Source(wnt.m_destroyedEffect)}, hit {Source(wnt.m_hitEffect)}, switch {Source(wnt.m_switchEffect)}");
            // The true argument also searches inactive children; a material whose _Game is 1 is
            // reported as the game's, any other as the piece's own.
            Console.WriteLine($"  materials: {string.Join(", ", pieceObject.GetComponentsInChildren<Renderer>(true).Select(r => r.sharedMaterial.name + (r.sharedMaterial.GetFloat("_Game") == 1 ? " (the game's)" : " (own)")))}");
        }
    }
}

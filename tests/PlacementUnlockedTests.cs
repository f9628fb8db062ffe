using System;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;

public class PlacementUnlockedTests
{

    [Theory]
    [InlineData(typeof(Fireplace))]
    [InlineData(typeof(Smelter))]
    [InlineData(typeof(Windmill))]
    public void Stations_lose_their_placement_limits(Type kind)
    {
        TestGame.Load("PlacementUnlocked");
        var built = TestGame.Build(kind.Name, typeof(Piece), typeof(WearNTear));
        var piece = built.GetComponent<Piece>();
        piece.m_notOnFloor = piece.m_groundOnly = piece.m_notOnWood = true;
        built.GetComponent<WearNTear>().m_materialType = WearNTear.MaterialType.Iron;

        built.AddComponent(kind);
        EngineLoop.Frame();

        Assert.False(piece.m_notOnFloor || piece.m_groundOnly || piece.m_notOnWood);
        Assert.Equal(WearNTear.MaterialType.Wood, built.GetComponent<WearNTear>().m_materialType);
    }

    [Fact]
    public void Ray_test_loses_only_its_rigidbody_check()
    {
        TestGame.Load("PlacementUnlocked");
        var method = AccessTools.Method(typeof(Player), nameof(Player.PieceRayTest));
        var original = PatchProcessor.GetOriginalInstructions(method);
        var patched = PatchProcessor.GetCurrentInstructions(method);

        Assert.Contains(original.Skip(23).Take(5), i => i.operand is System.Reflection.MethodInfo m && m.Name == "get_attachedRigidbody");
        Assert.Equal(original.Take(23).Concat(original.Skip(28)).Select(i => $"{i.opcode} {i.operand}"), patched.Select(i => $"{i.opcode} {i.operand}"));
    }

    [Fact]
    public void Pieces_built_on_a_ship_follow_it_and_keep_their_network_position()
    {
        TestGame.Load("PlacementUnlocked");
        var ship = TestGame.Build("Karve", typeof(Rigidbody));
        var deck = TestGame.Build("karve_deck", typeof(Piece), typeof(Collider), typeof(WearNTear), typeof(ZNetView));
        deck.transform.SetParent(ship.transform);
        var player = TestGame.Build("Player", typeof(Player)).GetComponent<Player>();
        var floor = TestGame.Build("wood_floor", typeof(Piece), typeof(WearNTear), typeof(ZNetView)).GetComponent<Piece>();
        Physics.target = new RaycastHit { collider = deck.GetComponent<Collider>(), point = new Vector3(1, 2, 0) };
        Assert.True(player.PieceRayTest(out var point, out _, out var hitPiece, out _, out _, false));
        Assert.Equal(deck.GetComponent<Piece>(), hitPiece);

        // Placing without hovering a piece parents nothing.
        Assert.True(player.PlacePiece(floor));
        var loose = Piece.m_allPieces.Last();
        Assert.Null(loose.transform.parent);
        Assert.True(loose.GetComponent<WearNTear>().m_noSupportWear);

        player.m_hoveringPiece = deck.GetComponent<Piece>();
        Assert.True(player.PlacePiece(floor));
        var placed = Piece.m_allPieces.Last();
        Assert.Equal(deck.transform, placed.transform.parent);
        Assert.False(placed.GetComponent<WearNTear>().m_noSupportWear);

        Assert.True(player.PlacePiece(floor));
        var destroyed = Piece.m_allPieces.Last();
        UnityEngine.Object.Destroy(destroyed.gameObject);

        // A failed placement changes nothing.
        Physics.target = null;
        int count = Piece.m_allPieces.Count;
        Assert.False(player.PlacePiece(floor));
        Assert.Equal(count, Piece.m_allPieces.Count);

        ship.transform.position = new Vector3(10, 0, 5);
        EngineLoop.Run(3f);
        Assert.Equal(new Vector3(11, 2, 5), placed.transform.position);
        Assert.Equal(new Vector3(11, 2, 5), placed.GetComponent<ZNetView>().GetZDO().GetPosition());
        Assert.Equal(new Vector3(1, 2, 0), loose.GetComponent<ZNetView>().GetZDO().GetPosition());
    }
}

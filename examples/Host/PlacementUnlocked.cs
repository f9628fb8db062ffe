/*
 * Holds Build, the helper that every demo uses to make a named GameObject with components, and the
 * PlacementUnlocked demo. The demo sets every placement limit on a Fireplace, a Smelter and a
 * Windmill and prints the limits before and after the component wakes. Then it aims a piece ray
 * test at a ship's deck and places a floor while hovering over that deck. Last it moves the ship
 * and compares the placed piece's world position with its ZDO position.
 */
using System;
using UnityEngine;

internal static partial class Program
{
    /// <summary>
    /// Components are added in the given order on an active object, so each one wakes as it is
    /// added.
    /// </summary>
    private static GameObject Build(string name, params Type[] components)
    {
        var built = new GameObject(name);
        foreach (var type in components)
            built.AddComponent(type);
        return built;
    }

    /// <summary>
    /// Reads Piece's three placement flags and the WearNTear material; built must carry both
    /// components.
    /// </summary>
    private static string Limits(GameObject built)
    {
        var piece = built.GetComponent<Piece>();
        return $"notOnFloor={piece.m_notOnFloor} groundOnly={piece.m_groundOnly} notOnWood={piece.m_notOnWood} material={built.GetComponent<WearNTear>().m_materialType}";
    }

    private static void PlacementUnlocked(string[] input)
    {
        Load("PlacementUnlocked");
        foreach (var kind in new[] { typeof(Fireplace), typeof(Smelter), typeof(Windmill) })
        {
            var built = Build(kind.Name, typeof(Piece), typeof(WearNTear));
            var piece = built.GetComponent<Piece>();
            // All three limits start true and the material starts as Stone, so any false flag or
            // other material in the second print was changed on waking.
            piece.m_notOnFloor = piece.m_groundOnly = piece.m_notOnWood = true;
            built.GetComponent<WearNTear>().m_materialType = WearNTear.MaterialType.Stone;
            Console.WriteLine($"{kind.Name} before it wakes: {Limits(built)}");
            // The component named by kind is added last, after the limits are set, so whatever it
            // does on waking sees them.
            built.AddComponent(kind);
            // One frame runs before the second print, so work done on the first update also shows.
            EngineLoop.Frame();
            Console.WriteLine($"{kind.Name} after it wakes:  {Limits(built)}");
        }

        var ship = Build("Karve", typeof(Rigidbody));
        var deck = Build("karve_deck", typeof(Piece), typeof(Collider), typeof(WearNTear), typeof(ZNetView));
        // The deck becomes a child of the ship, which has a Rigidbody; the hit set below lands on
        // the deck's collider at (1, 2, 0).
        deck.transform.SetParent(ship.transform);
        var player = Player.m_localPlayer = Build("Player", typeof(Player)).GetComponent<Player>();
        Physics.target = new RaycastHit { collider = deck.GetComponent<Collider>(), point = new Vector3(1, 2, 0) };
        bool hit = player.PieceRayTest(out var point, out _, out var hitPiece, out _, out _, false);
        Console.WriteLine($"Ray test on the ship's deck: {(hit ? $"accepted at {point} on {hitPiece.name}" : "refused")}");

        player.m_hoveringPiece = deck.GetComponent<Piece>();
        var floor = Build("wood_floor", typeof(Piece), typeof(WearNTear), typeof(ZNetView));
        Console.WriteLine($"Placing wood_floor while hovering the deck: {player.PlacePiece(floor.GetComponent<Piece>())}");
        // Takes the newest entry of Piece.m_allPieces as the placed floor; this holds only if
        // PlacePiece added a piece there.
        var placed = Piece.m_allPieces[Piece.m_allPieces.Count - 1];
        Console.WriteLine($"{placed.name}: parent {placed.transform.parent?.name ?? "none"}, no support wear {placed.GetComponent<WearNTear>().m_noSupportWear}");

        // The ship moves after the placement, and 3 s of frames pass before the world and ZDO
        // positions are compared.
        ship.transform.position = new Vector3(10, 0, 5);
        Console.WriteLine($"The ship moves to {ship.transform.position}; 3 s of frames pass");
        EngineLoop.Run(3f);
        Console.WriteLine($"{placed.name}: world position {placed.transform.position}, ZDO position {placed.GetComponent<ZNetView>().GetZDO().GetPosition()}");
    }
}

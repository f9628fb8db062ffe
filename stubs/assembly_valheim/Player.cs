// Stand-in for the game's characters and their skills (Character, Humanoid, Player, Skills,
// MessageHud in assembly_valheim): plain bodies for the members the parts use.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Character : MonoBehaviour
{
    /// <summary>The character dies: it is removed from the world.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDeath()
    {
        Console.WriteLine($"{name} died");
        Destroy(gameObject);
    }
}

public class Humanoid : Character
{
    public EffectList m_deathEffects = new EffectList();
    public EffectList m_hitEffects = new EffectList();
}

public class Player : Humanoid
{
    public static Player m_localPlayer;

    public float m_maxCarryWeight = 300f;
    public float m_maxPlaceDistance = 5f;
    public Piece m_hoveringPiece;
    /// <summary>How many base pieces stand near the player; raids come only to a base (3 or more).</summary>
    public int m_baseValue;
    public Heightmap.Biome m_currentBiome = Heightmap.Biome.Meadows;
    private Skills m_skills = new Skills();

    public Skills GetSkills() => m_skills;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetMaxCarryWeight() => m_maxCarryWeight;

    /// <summary>
    /// The placement ray test; a hit on a collider with an attached Rigidbody (a ship) is refused.
    /// That check is IL instructions 23 to 27.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool PieceRayTest(out Vector3 point, out Vector3 normal, out Piece piece, out Heightmap heightmap, out Collider waterSurface, bool water)
    {
        int layerMask = water ? 2 : 1;
        waterSurface = null;
        if (Physics.Raycast(transform.position, Vector3.forward, out RaycastHit hit, m_maxPlaceDistance, layerMask) && hit.collider && !hit.collider.attachedRigidbody)
        {
            point = hit.point;
            normal = hit.normal;
            piece = hit.collider.GetComponentInParent<Piece>();
            heightmap = hit.collider.GetComponent<Heightmap>();
            return true;
        }
        point = Vector3.zero;
        normal = Vector3.zero;
        piece = null;
        heightmap = null;
        return false;
    }

    /// <summary>Places a copy of the piece where the ray test hits; false when it hits nothing placeable.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool PlacePiece(Piece piece)
    {
        if (!PieceRayTest(out Vector3 point, out _, out _, out _, out _, false))
            return false;
        Instantiate(piece.gameObject, point);
        return true;
    }

    /// <summary>Shows a message on the HUD; here it is printed as the HUD would show it.</summary>
    public void Message(MessageHud.MessageType type, string msg) => Console.WriteLine($"HUD {type}: {msg}");
}

public class Skills
{
    public enum SkillType { None, Jump, Sneak, Run, Swim }

    private readonly Dictionary<SkillType, float> levels = new Dictionary<SkillType, float>();

    public void SetLevel(SkillType skill, float level) => levels[skill] = level;

    /// <summary>The skill's level as a factor from 0 to 1.</summary>
    public float GetSkillFactor(SkillType skill) => levels.TryGetValue(skill, out var level) ? level / 100f : 0f;
}

public class MessageHud : MonoBehaviour
{
    public enum MessageType { TopLeft = 1, Center = 2 }
}

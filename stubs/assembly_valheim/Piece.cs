// Stand-in for the game's building pieces and their network objects (Piece, WearNTear, Fireplace,
// Smelter, Windmill, ZNetView, ZDO, Heightmap in assembly_valheim): plain bodies.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public static List<Piece> m_allPieces = new List<Piece>();

    public bool m_notOnFloor;
    public bool m_groundOnly;
    public bool m_notOnWood;

    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1;
        public int m_amountPerLevel = 1;
        public bool m_recover = true;
    }

    private void Awake() => m_allPieces.Add(this);

    private void OnDestroy() => m_allPieces.Remove(this);
}

public class WearNTear : MonoBehaviour
{
    public enum MaterialType { Wood, Stone, Iron, HardWood }

    public MaterialType m_materialType;
    public bool m_noSupportWear = true;
}

public class Fireplace : MonoBehaviour
{
    private Piece m_piece;
    private ZNetView m_nview;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        m_piece = GetComponent<Piece>();
        m_nview = GetComponent<ZNetView>();
    }
}

public class Smelter : MonoBehaviour
{
    private Piece m_piece;
    private WearNTear m_wnt;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        m_piece = GetComponent<Piece>();
        m_wnt = GetComponent<WearNTear>();
    }
}

public class Windmill : MonoBehaviour
{
    private Piece m_piece;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start() => m_piece = GetComponent<Piece>();
}

public class ZNetView : MonoBehaviour
{
    private ZDO m_zdo;

    private void Awake() => m_zdo = new ZDO { m_position = transform.position };

    public ZDO GetZDO() => m_zdo;
}

/// <summary>The network copy of an object's state.</summary>
public class ZDO
{
    internal Vector3 m_position;

    public void SetPosition(Vector3 pos) => m_position = pos;

    public Vector3 GetPosition() => m_position;
}

public class Heightmap : MonoBehaviour
{
}

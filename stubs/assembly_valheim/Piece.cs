// Stand-in for the game's building pieces and their network objects (Piece, WearNTear, Fireplace,
// Smelter, Windmill, EffectList, PieceTable, ZNetView, ZDO, Heightmap in assembly_valheim): plain
// bodies.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public enum PieceCategory { Misc, Crafting, Building, Furniture }

    public enum ComfortGroup { None, Fire, Bed, Banner, Chair }

    public static List<Piece> m_allPieces = new List<Piece>();

    public Sprite m_icon;
    public string m_name = "";
    public PieceCategory m_category;
    public Requirement[] m_resources = new Requirement[0];
    public CraftingStation m_craftingStation;
    public bool m_canBeRemoved = true;
    public bool m_enabled = true;
    public bool m_clipGround;
    public bool m_clipEverything;
    public bool m_noClipping;
    public bool m_noInWater;
    public bool m_inCeilingOnly;
    public bool m_waterPiece;
    public bool m_randomTarget;
    public bool m_primaryTarget;
    public ComfortGroup m_comfortGroup;
    public int m_comfort;
    public EffectList m_placeEffect = new EffectList();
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
    public EffectList m_destroyedEffect = new EffectList();
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_switchEffect = new EffectList();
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

/// <summary>Effects played together, each a prefab.</summary>
public class EffectList
{
    public EffectData[] m_effectPrefabs = new EffectData[0];

    public class EffectData
    {
        public GameObject m_prefab;
    }
}

public class ZNetView : MonoBehaviour
{
    public bool m_persistent;
    public ZDO.ObjectType m_type;
    private ZDO m_zdo;

    /// <summary>
    /// Every view here makes its own new ZDO at the object's position, so GetZDO never returns
    /// null; the game's views take theirs from the network and can be left without one.
    /// </summary>
    private void Awake() => m_zdo = new ZDO { m_position = transform.position };

    public ZDO GetZDO() => m_zdo;
}

/// <summary>The network copy of an object's state.</summary>
public class ZDO
{
    public enum ObjectType { Default, Prioritized, Solid, Terrain }

    internal Vector3 m_position;

    public void SetPosition(Vector3 pos) => m_position = pos;

    public Vector3 GetPosition() => m_position;
}

public class Heightmap : MonoBehaviour
{
    [System.Flags]
    public enum Biome
    {
        None = 0,
        Meadows = 1,
        Swamp = 2,
        Mountain = 4,
        BlackForest = 8,
        Plains = 16,
        AshLands = 32,
        DeepNorth = 64,
        Ocean = 256,
        Mistlands = 512
    }
}

/// <summary>The pieces a building tool offers.</summary>
public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new List<GameObject>();
}

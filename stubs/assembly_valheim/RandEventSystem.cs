// Stand-in for the game's random events and what they drive (RandEventSystem, RandomEvent,
// SpawnSystem, BaseAI, MonsterAI, Minimap, ZoneSystem, ZRoutedRpc in assembly_valheim): plain
// bodies. Time comes from the engine's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class RandEventSystem : MonoBehaviour
{
    public static RandEventSystem instance;

    public List<RandomEvent> m_events = new List<RandomEvent>();
    public float m_eventIntervalMin = 46f;
    public float m_eventChance = 20f;
    public float m_eventTimer;
    public RandomEvent m_randomEvent;
    private float m_sendTimer;

    private void Awake() => instance = this;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() => ZRoutedRpc.instance.Register<string, float, Vector3>("SetEvent", RPC_SetEvent);

    /// <summary>Rolls for an event every interval, runs the active one, and tells the clients about it each second.</summary>
    private void Update()
    {
        float dt = Time.deltaTime;
        m_eventTimer += dt;
        if (m_eventTimer > m_eventIntervalMin * 60f)
        {
            m_eventTimer = 0f;
            if (UnityEngine.Random.Range(0f, 100f) <= m_eventChance)
                StartRandomEvent();
        }
        if (m_randomEvent == null) return;
        m_randomEvent.m_time += dt;
        if (m_randomEvent.m_time > m_randomEvent.m_duration)
        {
            Console.WriteLine($"RandEventSystem: {m_randomEvent.m_name} ended ({m_randomEvent.m_endMessage})");
            m_randomEvent = null;
            return;
        }
        m_sendTimer += dt;
        if (m_sendTimer >= 1f)
        {
            m_sendTimer = 0f;
            // The handler this reaches, RPC_SetEvent, has an empty body here, so nothing changes
            // when it arrives; in the game it hands clients the server's event, time and position.
            ZRoutedRpc.instance.InvokeRoutedRPC(ZRoutedRpc.Everybody, "SetEvent", m_randomEvent.m_name, m_randomEvent.m_time, m_randomEvent.m_pos);
        }
    }

    /// <summary>Starts one of the possible events, if any is.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartRandomEvent()
    {
        var possible = GetPossibleRandomEvents();
        if (possible.Count == 0) return;
        var chosen = possible[UnityEngine.Random.Range(0, possible.Count)];
        SetRandomEvent(chosen.Key, chosen.Value);
    }

    /// <summary>The enabled events whose global keys are met, each at a player's base in its biome.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private List<KeyValuePair<RandomEvent, Vector3>> GetPossibleRandomEvents()
    {
        var bases = UnityEngine.Object.FindObjectsOfType<Player>().Where(p => p.m_baseValue >= 3).ToList();
        return m_events.Where(e => e.m_enabled && HaveGlobalKeys(e))
            .SelectMany(e => bases.Where(p => (e.m_biome & p.m_currentBiome) != 0).Take(1).Select(p => new KeyValuePair<RandomEvent, Vector3>(e, p.transform.position)))
            .ToList();
    }

    private static bool HaveGlobalKeys(RandomEvent ev) =>
        ev.m_requiredGlobalKeys.All(ZoneSystem.instance.GetGlobalKey) && !ev.m_notRequiredGlobalKeys.Any(ZoneSystem.instance.GetGlobalKey);

    public void SetRandomEventByName(string name, Vector3 pos) => SetRandomEvent(m_events.First(e => e.m_name == name), pos);

    private void SetRandomEvent(RandomEvent ev, Vector3 pos)
    {
        m_randomEvent = ev.Clone();
        m_randomEvent.m_pos = pos;
        m_randomEvent.OnActivate();
        Console.WriteLine($"RandEventSystem: {ev.m_name} started ({ev.m_startMessage})");
    }

    public RandomEvent GetCurrentRandomEvent() => m_randomEvent;

    public static bool HaveActiveEvent() => instance && instance.m_randomEvent != null;

    /// <summary>A client hears of the server's event.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_SetEvent(long sender, string eventName, float time, Vector3 pos)
    {
    }

    public bool IsInsideRandomEventArea(RandomEvent re, Vector3 position) =>
        re != null && (position - re.m_pos).magnitude < re.m_eventRange;
}

public class RandomEvent
{
    public string m_name = "";
    public bool m_enabled = true;
    public float m_duration = 60f;
    public float m_eventRange = 96f;
    public Heightmap.Biome m_biome;
    public List<SpawnSystem.SpawnData> m_spawn = new List<SpawnSystem.SpawnData>();
    public List<string> m_requiredGlobalKeys = new List<string>();
    public List<string> m_notRequiredGlobalKeys = new List<string>();
    public string m_startMessage = "";
    public string m_endMessage = "";
    public string m_forceEnvironment = "";
    public float m_time;
    public Vector3 m_pos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnActivate() => m_time = 0f;

    public float GetTime() => m_time;

    /// <summary>Whether the local player is in the event's biome, where its environment applies.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool InEventBiome() => Player.m_localPlayer && (m_biome & Player.m_localPlayer.m_currentBiome) != 0;

    /// <summary>A copy that shares no lists with this one.</summary>
    public RandomEvent Clone()
    {
        var copy = (RandomEvent)MemberwiseClone();
        copy.m_spawn = m_spawn.Select(s => s.Clone()).ToList();
        copy.m_requiredGlobalKeys = new List<string>(m_requiredGlobalKeys);
        copy.m_notRequiredGlobalKeys = new List<string>(m_notRequiredGlobalKeys);
        return copy;
    }
}

public class SpawnSystem : MonoBehaviour
{
    public class SpawnData
    {
        public string m_name = "";
        public bool m_enabled = true;
        public GameObject m_prefab;
        public Heightmap.Biome m_biome;
        public bool m_huntPlayer;
        public float m_minAltitude = -1000f;
        public int m_maxSpawned = 1;
        public int m_minLevel = 1;
        public int m_maxLevel = 1;
        public float m_spawnInterval = 4f;
        public float m_spawnChance = 100f;
        public int m_groupSizeMin = 1;
        public int m_groupSizeMax = 1;

        public SpawnData Clone() => (SpawnData)MemberwiseClone();
    }

    /// <summary>While an event runs, its spawns are kept up.</summary>
    private void Update()
    {
        var ev = RandEventSystem.instance ? RandEventSystem.instance.GetCurrentRandomEvent() : null;
        if (ev != null) UpdateSpawnList(ev.m_spawn, DateTime.UtcNow, true);
    }

    /// <summary>Spawns one more of each spawn that has fewer than its maximum alive; event spawns near the event, as event creatures.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSpawnList(List<SpawnData> spawners, DateTime currentTime, bool eventSpawners)
    {
        // Each call spawns one more at once whenever fewer than m_maxSpawned are alive, and spawn
        // interval, chance, group sizes, levels, biome and altitude go unused; the game's spawn
        // system weighs those before spawning.
        foreach (var spawn in spawners.Where(s => s.m_enabled && s.m_prefab))
        {
            var alive = BaseAI.GetAllInstances().Count(ai => ai.name.StartsWith(spawn.m_prefab.name) && ai.IsEventCreature() == eventSpawners);
            if (alive >= spawn.m_maxSpawned) continue;
            var position = (eventSpawners ? RandEventSystem.instance.m_randomEvent.m_pos : transform.position) + new Vector3(alive * 2, 0, 0);
            var spawned = Instantiate(spawn.m_prefab, position);
            spawned.GetComponent<BaseAI>()?.SetEventCreature(eventSpawners);
            Console.WriteLine($"SpawnSystem: {spawned.name} spawned at {position}");
        }
    }
}

public class BaseAI : MonoBehaviour
{
    private static readonly List<BaseAI> m_instances = new List<BaseAI>();

    private bool m_eventCreature;
    protected bool m_alerted;
    private float m_alertedTime;
    public float m_alertTimeout = 3f;

    private void Awake() => m_instances.Add(this);

    private void OnDestroy() => m_instances.Remove(this);

    private void Update() => UpdateAI(Time.deltaTime);

    public static List<BaseAI> GetAllInstances() => m_instances;

    public bool IsEventCreature() => m_eventCreature;

    public void SetEventCreature(bool set) => m_eventCreature = set;

    public bool IsAlerted() => m_alerted;

    public void Alert()
    {
        m_alerted = true;
        m_alertedTime = 0f;
    }

    /// <summary>Without anything to fight, an alerted creature calms down after a while.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool UpdateAI(float dt)
    {
        if (m_alerted && (m_alertedTime += dt) > m_alertTimeout) m_alerted = false;
        return true;
    }
}

public class MonsterAI : BaseAI
{
    public float m_fleeIfLowHealth = 0.2f;
    public bool m_fleeIfNotAlerted = true;
    public bool m_fleeIfHurtWhenTargetCantBeReached = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
    }

    /// <summary>Raiders leave once no event is running.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool UpdateAI(float dt)
    {
        if (IsEventCreature() && !RandEventSystem.HaveActiveEvent())
        {
            Console.WriteLine($"{name} despawned with the event");
            Destroy(gameObject);
            return false;
        }
        return base.UpdateAI(dt);
    }
}

public class Minimap : MonoBehaviour
{
    public enum PinType { Icon0, Death, Bed, Boss, Player, RandomEvent, Ping, EventArea }

    public class PinData
    {
        public string m_name;
        public PinType m_type;
        public Vector3 m_pos;
        public bool m_save;
        public bool m_checked;
    }

    public static Minimap instance;

    public List<PinData> m_pins = new List<PinData>();
    private PinData m_randomEventPin;

    private void Awake() => instance = this;

    private void Update() => UpdateEventPin();

    /// <summary>The map's own pin on the active event.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateEventPin()
    {
        var ev = RandEventSystem.instance ? RandEventSystem.instance.GetCurrentRandomEvent() : null;
        if (ev != null && m_randomEventPin == null)
            m_randomEventPin = AddPin(ev.m_pos, PinType.EventArea, "", false, false);
        else if (ev == null && m_randomEventPin != null)
        {
            RemovePin(m_randomEventPin);
            m_randomEventPin = null;
        }
    }

    public PinData AddPin(Vector3 pos, PinType type, string name, bool save, bool isChecked)
    {
        var pin = new PinData { m_pos = pos, m_type = type, m_name = name, m_save = save, m_checked = isChecked };
        m_pins.Add(pin);
        return pin;
    }

    public void RemovePin(PinData pin) => m_pins.Remove(pin);
}

public class ZoneSystem : MonoBehaviour
{
    public static ZoneSystem instance;

    private readonly HashSet<string> m_globalKeys = new HashSet<string>();

    private void Awake() => instance = this;

    public void SetGlobalKey(string name)
    {
        m_globalKeys.Add(name);
        Console.WriteLine($"ZoneSystem: global key {name} set");
    }

    public bool GetGlobalKey(string name) => m_globalKeys.Contains(name);
}

/// <summary>Remote calls routed between peers; here the only peer is this machine, so every call reaches the handlers registered here.</summary>
public class ZRoutedRpc
{
    public const long Everybody = 0L;

    public static ZRoutedRpc instance { get; } = new ZRoutedRpc();

    private readonly Dictionary<string, Delegate> m_functions = new Dictionary<string, Delegate>();

    public void Register(string name, Action<long> f) => m_functions[name] = f;

    public void Register<T, U, V>(string name, Action<long, T, U, V> f) => m_functions[name] = f;

    public void InvokeRoutedRPC(long targetPeerID, string methodName, params object[] parameters)
    {
        if (m_functions.TryGetValue(methodName, out var function))
            function.DynamicInvoke(new object[] { 0L }.Concat(parameters).ToArray());
    }
}

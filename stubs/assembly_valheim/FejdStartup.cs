// Stand-in for the game's start menu and what it starts (FejdStartup, PlayerProfile, Game,
// MusicMan, ServerData, ZSteamMatchmaking in assembly_valheim): plain bodies that print what the
// menu does, so a run shows the path taken. Characters are files characters_local/<name>.fch in
// the game folder whose first line is the character's name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FejdStartup : MonoBehaviour
{
    public static FejdStartup instance;

    public GameObject m_startGamePanel;
    public GameObject m_characterSelectScreen;
    internal ServerData m_queuedJoinServer;
    private ServerData m_joinServer;
    private List<PlayerProfile> m_profiles = new List<PlayerProfile>();
    private int m_profileIndex;

    private static void Say(string what) => Console.WriteLine("FejdStartup: " + what);

    private void Awake()
    {
        instance = this;
        m_startGamePanel = new GameObject("StartGame");
        m_startGamePanel.SetActive(false);
        m_characterSelectScreen = new GameObject("CharacterSelection");
        m_characterSelectScreen.SetActive(false);
    }

    /// <summary>The menu's start: builds the character list and selects the last character used.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Start()
    {
        Say("menu started");
        m_profiles = PlayerProfile.GetAllPlayerProfiles();
        UpdateCharacterList();
        SetSelectedProfile(PlayerPrefs.GetString("profile"));
    }

    /// <summary>A queued server join shows character selection on the next frame.</summary>
    private void Update()
    {
        if (m_queuedJoinServer != null && !m_characterSelectScreen.activeSelf)
            ShowCharacterSelection();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCharacterList()
    {
        m_profiles = PlayerProfile.GetAllPlayerProfiles();
        Say($"character list built ({string.Join(", ", m_profiles.Select(p => p.GetName()))})");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSelectedProfile(string filename)
    {
        m_profileIndex = Math.Max(0, m_profiles.FindIndex(p => p.GetFilename() == filename));
        if (m_profiles.Count > 0) Say($"character {m_profiles[m_profileIndex].GetName()} selected");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HideAll()
    {
        m_startGamePanel.SetActive(false);
        m_characterSelectScreen.SetActive(false);
        Say("all panels hidden");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowCharacterSelection()
    {
        m_characterSelectScreen.SetActive(true);
        Say("character selection shown");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowStartGame()
    {
        m_startGamePanel.SetActive(true);
        Say("start-game panel (world selection) shown");
    }

    /// <summary>A character was picked: a queued server is joined, otherwise the world is asked for.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCharacterStart()
    {
        Say("character picked");
        if (m_profiles.Count > 0) Game.SetProfile(m_profiles[m_profileIndex].GetFilename());
        m_characterSelectScreen.SetActive(false);
        if (m_queuedJoinServer != null)
        {
            m_joinServer = m_queuedJoinServer;
            m_queuedJoinServer = null;
            JoinServer();
        }
        else
            ShowStartGame();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnStartGame()
    {
        Say("start game pressed");
        ShowCharacterSelection();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAbort()
    {
        Say("quit pressed");
        Application.Quit();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void TransitionToMainScene()
    {
        Say("fading out to the main scene");
        LoadMainScene();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMainScene()
    {
        Say("loading the main scene");
        SceneManager.LoadScene("main");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void JoinServer()
    {
        Say($"joining server {m_joinServer}");
        ZNet.SetServerHost(m_joinServer.m_host, m_joinServer.m_port);
        TransitionToMainScene();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSelelectCharacterBack()
    {
        m_characterSelectScreen.SetActive(false);
        Say("back from character selection to the main menu");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnButtonNDAAccept() => Say("NDA accepted, main menu shown");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCreditsBack() => Say("back from the credits to the main menu");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnStartGameBack()
    {
        m_startGamePanel.SetActive(false);
        Say("back from world selection");
        ShowCharacterSelection();
    }
}

public class PlayerProfile
{
    private readonly string m_filename;
    private string m_playerName = "";

    public PlayerProfile(string filename) => m_filename = filename;

    private static string Folder => Path.Combine(Application.persistentDataPath, "characters_local");

    private static string PathOf(string filename) => Path.Combine(Folder, filename + ".fch");

    public static bool HaveProfile(string name) => File.Exists(PathOf(name));

    /// <summary>Every character that loads, by file name.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<PlayerProfile> GetAllPlayerProfiles() => !Directory.Exists(Folder) ? new List<PlayerProfile>() :
        Directory.GetFiles(Folder, "*.fch").OrderBy(f => f, StringComparer.Ordinal)
            .Select(f => new PlayerProfile(Path.GetFileNameWithoutExtension(f))).Where(p => p.Load()).ToList();

    /// <summary>False when the file can't be read or holds no name.</summary>
    public bool Load()
    {
        // Only the first text line is read as the name; the game's .fch profiles are binary, so a
        // real character file can't be read by this stub.
        try { m_playerName = File.ReadLines(PathOf(m_filename)).FirstOrDefault()?.Trim() ?? ""; }
        catch (Exception) { return false; }
        return m_playerName != "";
    }

    public string GetName() => m_playerName;

    public string GetFilename() => m_filename;
}

public static class Game
{
    /// <summary>
    /// Only prints the file name; the game's Game.SetProfile keeps it as the profile to load.
    /// </summary>
    public static void SetProfile(string filename) => Console.WriteLine($"Game: playing as {filename}");
}

public class MusicMan
{
    public static MusicMan instance { get; } = new MusicMan();

    public void Reset() => Console.WriteLine("MusicMan: music stopped");

    public void TriggerMusic(string name) => Console.WriteLine($"MusicMan: playing {name} music");
}

public class ServerData
{
    public string m_host;
    public int m_port;

    public override string ToString() => $"{m_host}:{m_port}";
}

public class ZSteamMatchmaking
{
    public static ZSteamMatchmaking instance { get; } = new ZSteamMatchmaking();

    /// <summary>Queues a join of "host:port" on the menu.</summary>
    public void QueueServerJoin(string addr)
    {
        int colon = addr.LastIndexOf(':');
        FejdStartup.instance.m_queuedJoinServer = new ServerData { m_host = addr.Substring(0, colon), m_port = int.Parse(addr.Substring(colon + 1)) };
        Console.WriteLine($"ZSteamMatchmaking: join of {addr} queued");
    }
}

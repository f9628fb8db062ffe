// Stand-in for the game's worlds (World in assembly_valheim): plain bodies on the game folder's
// files. A world is a meta file <name>.fwl in worlds_local/ (worlds/ for the legacy source,
// cloud/worlds/ for the cloud) holding three lines: the world version, the name and the seed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class World
{
    public const int m_worldVersion = 34;

    public string m_name = "";
    public string m_seedName = "";
    public int m_seed;
    public bool m_menu;
    public bool m_loadError;
    public bool m_versionError;
    public FileHelpers.FileSource m_fileSource = FileHelpers.FileSource.Local;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public World()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public World(string name, bool loadError, bool versionError, FileHelpers.FileSource fileSource)
    {
        m_name = name;
        m_loadError = loadError;
        m_versionError = versionError;
        m_fileSource = fileSource;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public World(string name, string seed)
    {
        m_name = name;
        m_seedName = seed;
        // This stub hashes the seed name with its own 17-and-31 fold over the characters, so a
        // seed name need not give the seed the game derives from it with its stable string hash.
        m_seed = seed.Aggregate(17, (hash, c) => hash * 31 + c);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetWorldSavePath(FileHelpers.FileSource fileSource = FileHelpers.FileSource.Local) => fileSource switch
    {
        FileHelpers.FileSource.Legacy => Path.Combine(Application.persistentDataPath, "worlds"),
        FileHelpers.FileSource.Cloud => Path.Combine(Application.persistentDataPath, "cloud", "worlds"),
        _ => Path.Combine(Application.persistentDataPath, "worlds_local")
    };

    private static readonly FileHelpers.FileSource[] sources = { FileHelpers.FileSource.Local, FileHelpers.FileSource.Legacy, FileHelpers.FileSource.Cloud };

    /// <summary>Every world of every source, by name.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<World> GetWorldList() => sources
        .SelectMany(source => FileHelpers.GetFiles(GetWorldSavePath(source), "*.fwl", source)
            .Select(file => LoadWorld(Path.GetFileNameWithoutExtension(file), source)))
        .OrderBy(world => world.m_name, StringComparer.Ordinal).ToList();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveWorld(string name, FileHelpers.FileSource fileSource)
    {
        FileHelpers.Delete(GetMetaPath(name, fileSource), fileSource);
        FileHelpers.Delete(Path.ChangeExtension(GetMetaPath(name, fileSource), ".db"), fileSource);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetDBPath() => GetDBPath(m_fileSource);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetDBPath(FileHelpers.FileSource fileSource) => Path.Combine(GetWorldSavePath(fileSource), m_name + ".db");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetMetaPath() => GetMetaPath(m_fileSource);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetMetaPath(FileHelpers.FileSource fileSource) => GetMetaPath(m_name, fileSource);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMetaPath(string name, FileHelpers.FileSource fileSource) => Path.Combine(GetWorldSavePath(fileSource), name + ".fwl");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HaveWorld(string name) => sources.Any(source => FileHelpers.Exists(GetMetaPath(name, source), source));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static World GetMenuWorld() => new World("menu", "menu") { m_menu = true };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static World GetEditorWorld() => new World("editorworld", "");

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GenerateSeed()
    {
        const string chars = "abcdefghijklmnpqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ023456789";
        return new string(Enumerable.Range(0, 10).Select(_ => chars[UnityEngine.Random.Range(0, chars.Length)]).ToArray());
    }

    /// <summary>The world of that name, or a new one with a fresh seed, saved.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static World GetCreateWorld(string name, FileHelpers.FileSource source)
    {
        if (HaveWorld(name)) return LoadWorld(name, source);
        var world = new World(name, GenerateSeed()) { m_fileSource = source };
        world.SaveWorldMetaData();
        return world;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static World GetDevWorld() => new World("DevWorld", "") { m_fileSource = FileHelpers.FileSource.Local };

    /// <summary>Moves the world's files to another source.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MoveFiles(FileHelpers.FileSource target)
    {
        foreach (var (from, to) in new[] { (GetMetaPath(), GetMetaPath(target)), (GetDBPath(), GetDBPath(target)) })
        {
            if (!File.Exists(from)) continue;
            FileHelpers.EnsureDirectoryExists(to);
            File.Move(from, to, true);
        }
        m_fileSource = target;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveWorldMetaData()
    {
        FileHelpers.EnsureDirectoryExists(GetMetaPath());
        File.WriteAllLines(GetMetaPath(), new[] { m_worldVersion.ToString(), m_name, m_seedName });
    }

    /// <summary>A world that can't be read loads with m_loadError, one of another version with m_versionError.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static World LoadWorld(string name, FileHelpers.FileSource fileSource = FileHelpers.FileSource.Local)
    {
        string[] lines;
        // This stub reads the meta file as three text lines, and SaveWorldMetaData writes it the
        // same way. The game stores .fwl files as a binary package instead.
        try { lines = File.ReadAllLines(GetMetaPath(name, fileSource)); }
        catch (Exception) { return new World(name, true, false, fileSource); }
        if (lines.Length < 3 || !int.TryParse(lines[0], out int version))
            return new World(name, true, false, fileSource);
        if (version != m_worldVersion)
            return new World(name, false, true, fileSource);
        return new World(lines[1], lines[2]) { m_fileSource = fileSource };
    }
}

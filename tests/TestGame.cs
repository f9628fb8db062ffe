// Test helper: one temporary game folder for the whole run, and each plug-in started once through
// the Chainloader stand-in, as the host does (Harmony patches are process-wide).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestGame
{
    private static readonly HashSet<string> loaded = new HashSet<string>();

    public static readonly string Folder = Directory.CreateTempSubdirectory("mods-game-").FullName;

    static TestGame()
    {
        Directory.SetCurrentDirectory(Folder);
        Paths.GameRootPath = Folder;
        Directory.CreateDirectory(Paths.ConfigPath);
    }

    /// <summary>Writes a file of the game folder, for example BepInEx/config/x.cfg.</summary>
    public static string Write(string relativePath, string text)
    {
        var path = Path.Combine(Folder, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>Starts the plug-ins of these assemblies the first time it is asked, optionally playing the first frame.</summary>
    public static void Load(string assembly, bool frame = true)
    {
        if (!loaded.Add(assembly)) return;
        Chainloader.LoadPlugins(Assembly.Load(assembly));
        if (frame) EngineLoop.Frame();
    }

    /// <summary>A GameObject with these components, each woken as it is added.</summary>
    public static GameObject Build(string name, params Type[] components)
    {
        var built = new GameObject(name);
        foreach (var type in components) built.AddComponent(type);
        return built;
    }

    public static BaseUnityPlugin Plugin(string guid) => Chainloader.PluginInfos[guid].Instance;

    /// <summary>
    /// Runs examples/Host in its own process from a game folder, for parts whose plug-in reads the
    /// command line or must start fresh each run; returns what it prints, errors included.
    /// </summary>
    public static string RunHost(string gameFolder, System.Collections.Generic.IEnumerable<string> args)
    {
        var start = new System.Diagnostics.ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            WorkingDirectory = gameFolder,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        using var process = System.Diagnostics.Process.Start(start);
        var errors = process.StandardError.ReadToEndAsync();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000), "the host did not stop");
        return output + errors.Result;
    }

    /// <summary>What the action prints to the console.</summary>
    public static string Output(Action action)
    {
        var previous = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(previous); }
        return text.ToString();
    }
}

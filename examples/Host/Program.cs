// The host plays the mod loader and the game around one part:
//   dotnet run --project examples/Host -- <part folder> [input]
// run from a game folder (the current directory, which holds BepInEx/config). It starts the part's
// plug-in through the Chainloader stand-in, plays the engine's first frame, then makes the game
// calls that reach the part's jobs and prints what a player would see.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using UnityEngine;

internal static partial class Program
{
    private static int Main(string[] args)
    {
        Action<string[]> part = args.FirstOrDefault()?.TrimEnd('/') switch
        {
            "001_ExtendedDaytime" => ExtendedDaytime,
            "002_SkillBasedCarryweight" => SkillBasedCarryweight,
            "008_TeleporterTitle" => TeleporterTitle,
            "011_PlacementUnlocked" => PlacementUnlocked,
            "005_On" => OnWorld,
            "010_On" => OnFileHelpers,
            "007_BarbarianArmor" => BarbarianArmor,
            "003_SkipMenu" => SkipMenu,
            "006_CreatureLevelControl" => CreatureLevelControl,
            "009_CustomBuildProps" => CustomBuildProps,
            "004_RRRBetterRaids" => RRRBetterRaids,
            _ => null
        };
        if (part == null)
        {
            Console.Error.WriteLine("usage: Host <part folder> [input]");
            return 2;
        }
        part(args.Skip(1).ToArray());
        return 0;
    }

    /// <summary>Starts the plug-ins of these assemblies as the loader does, then plays the first frame.</summary>
    private static void Load(params string[] assemblies)
    {
        Chainloader.LoadPlugins(assemblies.Select(Assembly.Load).ToArray());
        EngineLoop.Frame();
    }

    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void ExtendedDaytime(string[] input)
    {
        Load("ExtendedDaytime");
        var envMan = new GameObject("_GameMain").AddComponent<EnvMan>();
        envMan.m_smoothDayFraction = Number(input[0]);
        int ticks = int.Parse(input[1]);
        for (int tick = 1; tick <= ticks; tick++)
        {
            envMan.FixedUpdate();
            Console.WriteLine($"tick {tick}: day fraction {envMan.m_smoothDayFraction.ToString("F5", CultureInfo.InvariantCulture)}");
        }
    }

    private static void SkillBasedCarryweight(string[] input)
    {
        Load("SkillBasedCarryweight");
        var player = Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        foreach (var skill in input.Select(i => i.Split('=')))
            player.GetSkills().SetLevel(Enum.Parse<Skills.SkillType>(skill[0], true), Number(skill[1]));
        Console.WriteLine($"Max carry weight: {player.GetMaxCarryWeight()}");
    }

    private static void TeleporterTitle(string[] input)
    {
        Load("TeleporterTitle");
        Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        var portal = new GameObject("portal_wood").AddComponent<TeleportWorld>();
        portal.SetText(string.Join(" ", input));
        Console.WriteLine("Hovering the portal:");
        Console.WriteLine(portal.GetHoverText());
    }
}

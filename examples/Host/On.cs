/*
 * Shows On hooks on World and FileHelpers taking effect and coming off again. Each demo prints the
 * same calls three times: before the hooks are added, while they are attached and after they are
 * removed. Each hook calls through orig, so it can change the arguments or the result of the call
 * it wraps.
 */
using System;
using System.IO;
using System.Linq;

internal static partial class Program
{
    private static void OnWorld(string[] input)
    {
        // Ensures a local world named Meadows exists, so the list has an entry before any hook
        // adds one.
        World.GetCreateWorld("Meadows", FileHelpers.FileSource.Local);
        string Names() => string.Join(", ", World.GetWorldList().Select(w => w.m_name));
        // Calls the real GetWorldList and appends one extra World to the list it returns.
        On.World.hook_GetWorldList addWorld = orig =>
        {
            var worlds = orig();
            worlds.Add(new World("Added by a hook", "seed"));
            return worlds;
        };
        // Passes the seed on with "hooked-" in front, so new World("Forest", "abc") gets the seed
        // "hooked-abc".
        On.World.hook_ctor_string_string changeSeed = (orig, self, name, seed) => orig(self, name, "hooked-" + seed);

        Console.WriteLine($"GetWorldList: {Names()}; new World(\"Forest\", \"abc\") has seed {new World("Forest", "abc").m_seedName}");
        // The hooks are kept in variables because -= must be given the same delegate instances
        // that += added.
        On.World.GetWorldList += addWorld;
        On.World.ctor_string_string += changeSeed;
        Console.WriteLine($"Hooked: GetWorldList: {Names()}; new World(\"Forest\", \"abc\") has seed {new World("Forest", "abc").m_seedName}");
        On.World.GetWorldList -= addWorld;
        On.World.ctor_string_string -= changeSeed;
        Console.WriteLine($"Unhooked: GetWorldList: {Names()}; new World(\"Forest\", \"abc\") has seed {new World("Forest", "abc").m_seedName}");
    }

    private static void OnFileHelpers(string[] input)
    {
        Directory.CreateDirectory("saves");
        File.WriteAllText("saves/a.txt", "a");
        // The source is reset to Cloud on every call, so each row starts CheckMove from the same
        // value.
        void Show(string title)
        {
            var source = FileHelpers.FileSource.Cloud;
            bool moved = FileHelpers.CheckMove(ref source, "saves/a.txt");
            Console.WriteLine($"{title}: Exists(saves/a.txt) = {FileHelpers.Exists("saves/a.txt", FileHelpers.FileSource.Local)}; " +
                $"CheckMove(ref Cloud, saves/a.txt) = {moved}, source now {source}; GetFiles(saves) = {string.Join(", ", FileHelpers.GetFiles("saves", "*.txt", FileHelpers.FileSource.Local))}");
        }
        On.FileHelpers.hook_Exists logExists = (orig, path, source) =>
        {
            Console.WriteLine($"  hook: Exists({path}, {source}) called");
            return orig(path, source);
        };
        // Lets CheckMove run, then overwrites the caller's source with Legacy whatever orig set it
        // to, while keeping orig's return value.
        On.FileHelpers.hook_CheckMove toLegacy = (On.FileHelpers.orig_CheckMove orig, ref FileHelpers.FileSource source, string path) =>
        {
            bool moved = orig(ref source, path);
            source = FileHelpers.FileSource.Legacy;
            return moved;
        };
        // Upper-cases every normalized path, so only results that pass through normalizePath
        // change.
        On.FileHelpers.hook_normalizePath upper = (orig, path) => orig(path).ToUpperInvariant();

        Show("Plain");
        On.FileHelpers.Exists += logExists;
        On.FileHelpers.CheckMove += toLegacy;
        On.FileHelpers.normalizePath += upper;
        Show("Hooked");
        On.FileHelpers.Exists -= logExists;
        On.FileHelpers.CheckMove -= toLegacy;
        On.FileHelpers.normalizePath -= upper;
        Show("Unhooked");
    }
}

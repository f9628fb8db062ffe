// Stand-in for the game's save-file helpers (FileHelpers in assembly_valheim): plain bodies on the
// game folder's files. The cloud store is a plain folder, cloud/, beside the local saves.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class FileHelpers
{
    public enum FileSource { Auto, Local, Legacy, Cloud }

    /// <summary>A file asked for from the cloud that only the local saves hold moves to the local source.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CheckMove(ref FileSource source, string filePath)
    {
        if (source != FileSource.Cloud || FileExistsSteam(filePath) || !File.Exists(filePath)) return false;
        source = FileSource.Local;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void MoveToBackup(string filePath) => File.Move(filePath, filePath + ".old", true);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ReplaceOldFile(string saveFile, string newFile, string oldFile, FileSource fileSource)
    {
        if (File.Exists(saveFile)) File.Move(saveFile, oldFile, true);
        File.Move(newFile, saveFile, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool FileExistsSteam(string steamFilePath) => File.Exists(CloudPath(steamFilePath));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SteamFileWriteInChunks(string pchFile, byte[] data)
    {
        EnsureDirectoryExists(CloudPath(pchFile));
        File.WriteAllBytes(CloudPath(pchFile), data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FileCopyIntoSteam(string source, string target) => SteamFileWriteInChunks(target, File.ReadAllBytes(source));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FileCopyOutFromSteam(string steamFilePath, string target, bool deleteOnCloud)
    {
        EnsureDirectoryExists(target);
        File.Copy(CloudPath(steamFilePath), target, true);
        if (deleteOnCloud) File.Delete(CloudPath(steamFilePath));
    }

    private static string CloudRoot => Path.Combine(Application.persistentDataPath, "cloud");

    private static string CloudPath(string steamFilePath) => Path.Combine(CloudRoot, steamFilePath);

    /// <summary>The files of a folder matching the pattern, with forward slashes.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string[] GetFiles(string path, string searchPattern, FileSource fileSource)
    {
        if (!Directory.Exists(path)) return Array.Empty<string>();
        var files = Directory.GetFiles(path, searchPattern).Select(normalizePath).ToArray();
        Array.Sort(files, StringComparer.Ordinal);
        return files;

        static string normalizePath(string str) => str.Replace('\\', '/');
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SteamMove(string source, string dest)
    {
        EnsureDirectoryExists(CloudPath(dest));
        File.Move(CloudPath(source), CloudPath(dest), true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetSourceString(FileSource source) => source.ToString().ToLowerInvariant();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void EnsureDirectoryExists(string path) => Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));

    /// <summary>
    /// Exists, GetLastWriteTime and Delete here ignore fileSource and look only at the given local
    /// path, so a Cloud source never reaches the cloud/ folder; the game's helpers go to cloud
    /// storage for that source.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Exists(string path, FileSource fileSource) => File.Exists(path);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DateTime GetLastWriteTime(string path, FileSource fileSource) => File.GetLastWriteTime(path);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Delete(string path, FileSource fileSource)
    {
        if (!File.Exists(path)) return false;
        File.Delete(path);
        return true;
    }

}

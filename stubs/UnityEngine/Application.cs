// Stand-in for the Unity engine's application, player prefs and scene loading (Application,
// PlayerPrefs, SceneManager): not the engine, a plain stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Where the game keeps its saves: here the game folder, the current directory.</summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();

        /// <summary>True once Quit was called: the engine plays no more frames.</summary>
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            Console.WriteLine("Application: quitting");
            isQuitting = true;
        }
    }

    /// <summary>Kept in the game folder's playerprefs.txt, one key=value a line, so the next start sees them.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene asked for and not loaded yet; the host loads it.</summary>
        public static string pendingScene;

        public static void LoadScene(string sceneName) => pendingScene = sceneName;
    }
}

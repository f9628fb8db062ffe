using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace CreatureLevelControl
{
    [BepInPlugin(GUID, nameof(CreatureLevelControl), VERSION)]
    public class CreatureLevelControl : BaseUnityPlugin
    {
        public const string GUID = "org.bepinex.plugins.creaturelevelcontrol";
        public const string VERSION = "1.0.0";

        public enum Toggle
        {
            Off,
            On
        }

        /// <summary>The game's translations in English, beside the current language's.</summary>
        public static Localization englishLocalization;

        /// <summary>The merged settings per item prefab name; empty until the rules are processed.</summary>
        public static Dictionary<string, ItemConfig> ItemConfig = new Dictionary<string, ItemConfig>();
        public static ItemConfig.ConfigFile itemConfigFile;
        public static ServerSync.CustomSyncedValue<List<string>> itemConfigFileData;
        public static ConfigEntry<Toggle> itemConfigFileActive;

        private static readonly List<ConfigFile.Loader> loaders = new List<ConfigFile.Loader>();

        public void Awake()
        {
            englishLocalization = new Localization();
            englishLocalization.SetupLanguage("English");

            itemConfigFileActive = Config.Bind("1 - General", "Use ItemConfig YAML files", Toggle.On, "If on, the ItemConfig*.yml files in the config folder are loaded.");
            itemConfigFileData = new ServerSync.CustomSyncedValue<List<string>>(new ServerSync.ConfigSync(GUID), "item config", new List<string>());

            Start(new ItemConfig.Loader());
            Harmony.CreateAndPatchAll(typeof(CreatureLevelControl), GUID);
        }

        /// <summary>
        /// Each new text of the loader's files makes a fresh config, parses every file into it and
        /// processes it once ObjectDB exists; the files are read when the loader is enabled.
        /// </summary>
        private static void Start(ConfigFile.Loader loader)
        {
            loaders.Add(loader);
            loader.FileData.ValueChanged += () =>
            {
                var config = loader.InstantiateConfig();
                loader.ConfigFile = config;
                foreach (var text in loader.FileData.Value)
                    config.Parse(text);
                if (ObjectDB.instance)
                    loader.ProcessConfig();
            };
            if (loader.Enabled)
                loader.FileData.Value = Directory.GetFiles(Paths.ConfigPath, loader.FilePattern)
                    .OrderBy(file => file, System.StringComparer.Ordinal).Select(File.ReadAllText).ToList();
        }

        [HarmonyPatch(typeof(ObjectDB), "Awake"), HarmonyPostfix]
        private static void ProcessAfterObjectDBAwake()
        {
            foreach (var loader in loaders.Where(l => l.ConfigFile != null))
                loader.ProcessConfig();
        }
    }

    public static class LocalizationWrapper
    {
        /// <summary>The text in the game's current language where the game translates it, else the text itself.</summary>
        public static string getTranslation(string text) => Localization.instance.TryTranslate(text, out var translated) ? translated : text;
    }

    public static class Utils
    {
        public static bool GetToggle(ConfigEntry<CreatureLevelControl.Toggle> toggle) => toggle.Value == CreatureLevelControl.Toggle.On;
    }
}

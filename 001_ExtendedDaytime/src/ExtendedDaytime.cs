/*
 * Sets up a BepInEx plugin: the constructor creates the logger, a Harmony instance and the mod
 * folder path, and applies the patches in Patches. Awake then binds the DayFactor setting, default
 * 2, which the patch reads on every call.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System.IO;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;


namespace ExtendedDaytime
{
    [BepInPlugin(GUID, MODNAME, VERSION)]
    public class ExtendedDaytime : BaseUnityPlugin
    {
        #region Info
        public const string MODNAME = "ExtendedDaytime";
        public const string AUTHOR = "soldelor";
        public const string GUID = AUTHOR + "_" + MODNAME;
        public const string VERSION = "1.0.3";
        #endregion
        internal readonly ManualLogSource log;
        internal readonly Harmony harmony;
        internal readonly Assembly assembly;

        public readonly string modFolder;
        public static ConfigEntry<float> dayFactor;

        public ExtendedDaytime()
        {
            log = Logger;
            harmony = new Harmony(GUID);
            assembly = Assembly.GetExecutingAssembly();
            modFolder = Path.GetDirectoryName(assembly.Location);
            // This uses the static CreateAndPatchAll, which makes its own Harmony instance, so the
            // harmony field is not the one holding these patches.
            Harmony.CreateAndPatchAll(typeof(Patches));
        }

        public void Awake()
        {
            // The setting is stored under section General, key DayFactor, in the plugin's config
            // file.
            dayFactor = Config.Bind<float>("General", "DayFactor", 2f, "Day Factor");
        }
    }
}

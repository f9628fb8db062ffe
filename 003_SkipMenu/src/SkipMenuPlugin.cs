using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using BepInEx.Logging;

namespace SkipMenu;

[BepInPlugin(Metadata.Guid, Metadata.Name, Metadata.Version)]
public class SkipMenuPlugin : BaseUnityPlugin
{
    public static ConfigEntry<string> StartCharacter;
    public static ConfigEntry<string> StartWorld;
    public static ConfigEntry<string> StartServer;
    public static ConfigEntry<string> StartServerPass;
    public static ConfigEntry<bool> DefaultsOk;
    public static ConfigEntry<bool> StrictMode;
    public static bool CharacterSpecified;
    public static bool WorldSpecified;
    public static bool ServerSpecified;

    public static ManualLogSource logger;
    public static Harmony harmony;

    public void InitializeSettings()
    {
        StartCharacter = Config.Bind("General", "StartCharacter", "", "Character to choose on start");
        StartWorld = Config.Bind("General", "StartWorld", "", "World to choose on start (ignored if server is set!)");
        StartServer = Config.Bind("General", "StartServer", "", "Server to choose on start (overrides StartWorld)");
        StartServerPass = Config.Bind("General", "StartServerPass", "", "Password for StartServer");
        DefaultsOk = Config.Bind("Modes", "DefaultsOk", false, "Select default character or world if they are not specified or could not be loaded.");
        StrictMode = Config.Bind("Modes", "StrictMode", false, "Enforce Start* selections anytime the game would enter the start menu. If loading character or world fails and DefaultsOk is false, exits the game.");
    }

    public void Awake()
    {
        logger = Logger;
        InitializeSettings();
        
        // Save config only when manually instructed
        Config.SaveOnConfigSet = false;
        
        // Read commandline arguments on client
        ReadArguments();

        // A server given without a port gets ":2456" appended, so "example:2456" and "example"
        // queue the same join; any colon counts as a port already.
        if (StartServer.Value != "" && !StartServer.Value.Contains(":"))
            StartServer.Value += ":2456";

        // These flags are computed once after arguments are read, so later config changes do not
        // alter the startup path.
        ServerSpecified = StartServer.Value != "";
        // With DefaultsOk set, a character counts as specified even when StartCharacter is empty,
        // because LoadChar can fall back to a default.
        CharacterSpecified = StartCharacter.Value != "" || DefaultsOk.Value;
        // A server always wins: when StartServer is set, no world is loaded even if StartWorld
        // names one.
        WorldSpecified = !ServerSpecified && (StartWorld.Value != "" || DefaultsOk.Value);
        
        harmony = new Harmony(Metadata.Guid);

        {
            // Always apply the menu skipping patches
            harmony.PatchAll(typeof(FejdStartup_SkipMenu_Patches));
        }

        if (StrictMode.Value)
        {
            // Apply strict patches before starting the game
            harmony.PatchAll(typeof(FejdStartup_SkipMenu_Strict_Patches));
        }
    }

    public void ReadArguments()
    {
        // Each string switch consumes the next argument as its value; "-char" and "-pass" are
        // aliases writing the same entries as their long forms.
        Dictionary<string, Action<string>> stringMap = new()
        {
            {"-world", StartWorld.SetSerializedValue},
            {"-character", StartCharacter.SetSerializedValue},
            {"-char", StartCharacter.SetSerializedValue},
            {"-server", StartServer.SetSerializedValue},
            {"-password", StartServerPass.SetSerializedValue},
            {"-pass", StartServerPass.SetSerializedValue},
        };
        // Boolean switches take an optional "true"/"false" after them; a bare switch means true.
        Dictionary<string, Action<bool>> boolMap = new()
        {
            {"-defaults", v => DefaultsOk.Value = v},
            {"-strict", v => StrictMode.Value = v},
        };

        string[] args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            string arg = args[i];
            // A string switch as the last argument has no value and is ignored rather than reading
            // past the array.
            if (i < args.Length - 1 && stringMap.TryGetValue(arg, out Action<string> strAct))
            {
                strAct(args[i + 1]);
                logger.LogDebug($"Read {arg} from command line: {args[i + 1]}");
                i++;
                continue;
            }

            if (boolMap.TryGetValue(arg, out Action<bool> boolAct))
            {
                bool v;
                // A following word that is not a boolean is left for the next iteration, so
                // "-strict -world X" still reads the world.
                if (i < args.Length - 1 && bool.TryParse(args[i + 1], out v))
                    i++;
                else
                    v = true;
                
                logger.LogDebug($"Read {arg} from command line: {v}");
                boolAct(v);
                continue;
            }
        }
    }

    /// <summary>
    /// Without strict mode, all patches are removed after the first load and only the basic quick
    /// start is reapplied, so returning to the menu still skips straight into OnStartGame.
    /// </summary>
    public static void Unpatch()
    {
        if (!StrictMode.Value)
        {
            logger.LogInfo($"Unpatching all SkipMenu patches after first load (strict mode disabled)...");
            harmony.UnpatchSelf();
            harmony.PatchAll(typeof(FejdStartup_SkipMenu_Basic_Patches));
        }
    }

    public static World LoadSingleWorld(string name)
    {
        logger.LogDebug($"Attempting to load world {name}...");
        // Null, empty, or unknown names return null so the caller can try the next fallback.
        if (name is null or "" || !World.HaveWorld(name))
            return null;

        World loaded = World.LoadWorld(name);
        // Worlds that fail to load or have a version mismatch are treated as absent.
        if (loaded.m_loadError || loaded.m_versionError)
            return null;
        
        logger.LogInfo($"Loaded world {loaded.m_name}");
        return loaded;
    }

    public static World LoadWorld()
    {
        World loaded = LoadSingleWorld(StartWorld.Value);
        // Fallback order: configured world, then the last world saved in PlayerPrefs, then the
        // first world in the list; with DefaultsOk false only the configured world is tried.
        if (loaded is null && DefaultsOk.Value)
        {
            loaded = LoadSingleWorld(PlayerPrefs.GetString("world"));
            if (loaded is null)
            {
                List<World> allWorlds = World.GetWorldList();
                if (allWorlds.Count > 0)
                    loaded = allWorlds[0];
            }
        }

        if (loaded is not null)
        {
            // Remembering the choice makes it the PlayerPrefs fallback on the next start.
            PlayerPrefs.SetString("world", loaded.m_name);
            ZNet.SetServer(true, false, false, loaded.m_name, "", loaded);
            ZNet.ResetServerHost();
        }

        return loaded;
    }

    public static PlayerProfile LoadChar()
    {
        PlayerProfile loaded = LoadSingleChar(StartCharacter.Value);
        // Same fallback order as LoadWorld: configured profile, last used profile, then the first
        // profile found.
        if (loaded is null && DefaultsOk.Value)
        {
            loaded = LoadSingleChar(PlayerPrefs.GetString("profile"));
            if (loaded is null)
            {
                List<PlayerProfile> allProfiles = PlayerProfile.GetAllPlayerProfiles();
                if (allProfiles.Count > 0)
                    loaded = allProfiles[0];
            }
        }

        if (loaded is not null)
        {
            PlayerPrefs.SetString("profile", loaded.GetFilename());
            Game.SetProfile(loaded.GetFilename());
        }

        return loaded;
    }

    public static PlayerProfile LoadSingleChar(string name)
    {
        logger.LogDebug($"Attempting to load character {name}...");
        if (name is null or "" || !PlayerProfile.HaveProfile(name))
            return null;

        PlayerProfile loaded = new PlayerProfile(name);
        if (!loaded.Load())
            return null;
        
        logger.LogInfo($"Loaded character {loaded.GetName()}");
        return loaded;
    }

    public static class FejdStartup_SkipMenu_Basic_Patches
    {
        [HarmonyPostfix, HarmonyPatch(typeof(FejdStartup), "Start")]
        public static void QuickStart(FejdStartup __instance)
        {
            __instance.OnStartGame();
        }
    }

    // Patches relating to cancelling menu navigation.
    //
    // Since all data is loaded from settings in the above patches.
    // There should never be a need to traverise the menu anyway,
    // unless the user is on strict mode or the start phase failed.
    public static class FejdStartup_SkipMenu_Strict_Patches
    {
        /// <summary>
        /// Returning false skips the original handler, so these back buttons do nothing in strict
        /// mode.
        /// </summary>
        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "OnSelelectCharacterBack")]
        public static bool DisableMenuFromCharSelect()
        {
            return false;
        }

        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "OnButtonNDAAccept")]
        public static bool DisableMenuFromNDA()
        {
            return false;
        }

        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "OnCreditsBack")]
        public static bool DisableMenuFromCredits()
        {
            return false;
        }

        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "OnStartGameBack")]
        public static bool DisableCharSelectFromWorldSelect()
        {
            // Going back from world select to character select is blocked only when a character
            // was going to be picked automatically.
            return !CharacterSpecified;
        }
    }

    public static class FejdStartup_SkipMenu_Patches
    {
        static World loadedWorld;
        static PlayerProfile loadedChar;

        // stand-in for FejdStartup.SetSelectedProfile
        static void SetSelectedProfile_Stub(FejdStartup __instance, string filename) { }

        // stand-in for FejdStartup.UpdateCharacterList
        static void UpdateCharacterList_Stub(FejdStartup __instance) { }

        // stand-in for PlayerProfile.GetAllPlayerProfiles
        static List<PlayerProfile> GetAllPlayerProfiles_Stub()
        {
            // return empty list
            return new List<PlayerProfile>();
        }

        /// <summary>
        /// The stubs below take the place of calls inside FejdStartup.Start that would refresh the
        /// profile list and select some other character.
        /// </summary>
        [HarmonyTranspiler, HarmonyPatch(typeof(FejdStartup), "Start")]
        public static IEnumerable<CodeInstruction> AvoidLoadingAllPlayersInStart(IEnumerable<CodeInstruction> instructions)
        {
            // Replace methods in FejdStartup.Start which refresh all player profiles
            // because we want to select our profile as FAST as possible WITHOUT FETCHING all profiles
            // and that does not work IF the method is called a second time and the selected profile or character's
            // cached `m_playerName` are invalidated!
            // 
            // Basically we are making sure that the game does NOT
            // 1. refresh character list
            // 2. select some random character
            instructions = Transpilers.MethodReplacer(instructions, 
                AccessTools.Method(typeof(FejdStartup), nameof(FejdStartup.SetSelectedProfile)),
                AccessTools.Method(typeof(FejdStartup_SkipMenu_Patches), nameof(SetSelectedProfile_Stub))
            );
            instructions = Transpilers.MethodReplacer(instructions, 
                AccessTools.Method(typeof(PlayerProfile), nameof(PlayerProfile.GetAllPlayerProfiles)),
                AccessTools.Method(typeof(FejdStartup_SkipMenu_Patches), nameof(GetAllPlayerProfiles_Stub))
            );
            instructions = Transpilers.MethodReplacer(instructions, 
                AccessTools.Method(typeof(FejdStartup), nameof(FejdStartup.UpdateCharacterList)),
                AccessTools.Method(typeof(FejdStartup_SkipMenu_Patches), nameof(UpdateCharacterList_Stub))
            );

            // Force the game to call the above stubs instead of the actual methods in the code.
            return instructions;
        }

        /// <summary>
        /// Priority.First makes this postfix run before other Start postfixes, so the selection
        /// happens before anything else reacts to the menu.
        /// </summary>
        [HarmonyPostfix, HarmonyPatch(typeof(FejdStartup), "Start"), HarmonyPriority(Priority.First)]
        public static void QuickStart(FejdStartup __instance)
        {
            // Initialize
            loadedChar = null;
            loadedWorld = null;

            // Hide everything, mute music
            logger.LogDebug($"Hiding everything and muting music...");
            AccessTools.DeclaredMethod(typeof(FejdStartup), "HideAll").Invoke(__instance, null);
            MusicMan.instance.Reset();

            // Load character, exit on failure if strict and no defaults are permissable
            if (CharacterSpecified)
            {
                loadedChar = LoadChar();
                // OnAbort runs only in strict mode; otherwise a failed load falls through to the
                // menus below.
                if (loadedChar is null && StrictMode.Value)
                    __instance.OnAbort();
            }

            // Load server or world, exit on failure if strict and no defaults are permissable
            if (ServerSpecified)
            {
                logger.LogDebug($"Queue server join: {StartServer.Value}");
                // Only the join is queued here; the actual join happens in SkipCharacterSelect
                // once the game has a queued server and shows character selection.
                ZSteamMatchmaking.instance.QueueServerJoin(StartServer.Value);
            }
            else if (WorldSpecified)
            {
                loadedWorld = LoadWorld();
                if (loadedWorld is null && StrictMode.Value)
                    __instance.OnAbort();
            }

            // If both a world and a character were loaded successfully, launch straight away!
            if (loadedChar is not null && loadedWorld is not null)
            {
                // The transition needs both a character and a world; a server join never reaches
                // here because loadedWorld stays null.
                AccessTools.Method(typeof(FejdStartup), "TransitionToMainScene").Invoke(__instance, null);
                return;
            }

            // Otherwise go back to the menu for more selection/input
            MusicMan.instance.TriggerMusic("menu");
            // The character list was stubbed out of Start, so it is rebuilt here before the menu
            // is shown.
            AccessTools.DeclaredMethod(typeof(FejdStartup), "UpdateCharacterList").Invoke(__instance, null);
            if (loadedChar is not null)
                AccessTools.DeclaredMethod(typeof(FejdStartup), "SetSelectedProfile").Invoke(__instance, new object[] { loadedChar.GetFilename() });

            // If a character was not selected, show the character select menu
            if (loadedChar is null)
            {
                AccessTools.DeclaredMethod(typeof(FejdStartup), "ShowCharacterSelection").Invoke(__instance, null);
                return;
            }

            // Otherwise, if a server was not queued to enter and a world is not selected, show the world select menu
            if (!ServerSpecified && loadedWorld is null)
            {
                AccessTools.DeclaredMethod(typeof(FejdStartup), "ShowStartGame").Invoke(__instance, null);
                return;
            }
        }

        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "ShowCharacterSelection")]
        public static bool SkipCharacterSelect(FejdStartup __instance, ref ServerData ___m_queuedJoinServer, ref ServerData ___m_joinServer)
        {
            // If a server login is queued and a character was selected, we can skip the menu and join the server straight away!
            if (ServerSpecified && ___m_queuedJoinServer is not null && loadedChar is not null)
            {
                logger.LogDebug($"Got steam host! Joining server...");
                ___m_joinServer = ___m_queuedJoinServer;
                ___m_queuedJoinServer = null;
                AccessTools.DeclaredMethod(typeof(FejdStartup), "JoinServer").Invoke(__instance, null);
                return false;
            }

            return true;
        }

        [HarmonyPostfix, HarmonyPatch(typeof(FejdStartup), "OnCharacterStart")]
        public static void SkipWorldSelect(FejdStartup __instance)
        {
            // If a world is selected, start the game without asking for a world again!
            if (loadedWorld is not null)
            {
                // The start panel is hidden before the transition and stays hidden while the main
                // scene loads.
                __instance.m_startGamePanel.SetActive(false);
                AccessTools.Method(typeof(FejdStartup), "TransitionToMainScene").Invoke(__instance, null);
            }
        }

        [HarmonyPrefix, HarmonyPatch(typeof(FejdStartup), "TransitionToMainScene")]
        static bool QuickTransitionToMain(FejdStartup __instance)
        {
            // Only go running if a world and character were selected for sure
            if (loadedChar is null || (loadedWorld is null && !ServerSpecified))
                return true;
            
            logger.LogDebug($"Accelerating transition...");
            AccessTools.DeclaredMethod(typeof(FejdStartup), "LoadMainScene").Invoke(__instance, null);
            __instance.m_startGamePanel.SetActive(false);
            return false;
        }

        [HarmonyPostfix, HarmonyPatch(typeof(ZNet), "Awake")]
        static void OnZNetAwake()
        {
            // Without a password to enter, no handshake patch is needed, so patches are dropped as
            // soon as ZNet starts.
            if (!ServerSpecified || StartServerPass.Value == "")
                Unpatch();
        }

        [HarmonyPostfix, HarmonyPatch(typeof(ZNet), "RPC_ClientHandshake")]
        static void EnterPasswordAfterHandshake(ZNet __instance, bool needPassword)
        {
            logger.LogDebug($"Handshaking - password needed: {needPassword}");
            // The password is entered only when the server asks for one and a password is
            // configured.
            if (ServerSpecified && needPassword && StartServerPass.Value != "")
                AccessTools.DeclaredMethod(typeof(ZNet), "OnPasswordEnter").Invoke(__instance, new object[] { StartServerPass.Value });

            // After a server handshake the patches are no longer needed and are dropped; strict
            // mode keeps them.
            if (ServerSpecified)
                Unpatch();
        }
    }
}

using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

internal static partial class Program
{
    /// <summary>
    /// The part reads its switches from the command line. Host switches: --server-needs-password
    /// (the server asks for a password in its handshake) and --back (the back buttons are pressed
    /// when the menu waits for the player).
    /// </summary>
    private static void SkipMenu(string[] input)
    {
        Load("SkipMenu");
        for (int start = 1; start <= 2; start++)
        {
            Console.WriteLine(start == 1 ? "--- the game starts at the main menu ---" : "--- back at the main menu ---");
            var menu = new GameObject("FejdStartup").AddComponent<FejdStartup>();
            for (int frame = 0; frame < 3 && !Application.isQuitting && SceneManager.pendingScene == null; frame++)
                EngineLoop.Frame();
            if (Application.isQuitting) return;
            if (SceneManager.pendingScene != "main")
            {
                Console.WriteLine("--- the menu waits for the player ---");
                if (input.Contains("--back"))
                    foreach (var back in new Action[] { menu.OnSelelectCharacterBack, menu.OnButtonNDAAccept, menu.OnCreditsBack, menu.OnStartGameBack })
                    {
                        Console.WriteLine($"Pressing {back.Method.Name}:");
                        back();
                    }
                return;
            }
            SceneManager.pendingScene = null;
            UnityEngine.Object.Destroy(menu.gameObject);
            Console.WriteLine("--- main scene ---");
            var network = new GameObject("_NetworkManager").AddComponent<ZNet>();
            if (!network.IsServer())
                network.RPC_ClientHandshake(input.Contains("--server-needs-password"));
            UnityEngine.Object.Destroy(network.gameObject);
            ZNet.ResetServerHost();
        }
    }
}

using BepInEx;
using HarmonyLib;
using System;
using System.Reflection;

namespace TeleporterTitle
{
    [BepInPlugin("TeleporterTitle", "Teleporter Title", "0.1.0.0")]
    internal class ValheimTeleporterTitle : BaseUnityPlugin
    {
        private String Author = "ModMaker";
        private String Discord = "[XYZ] ModMaker#0000";

        /*
         * Cet appel est nécessaire pour que le mod soit lu par l'ordinateur
         */
        private void Awake()
        {
            // Applies every Harmony patch class in this assembly, including the nested
            // ShowTeleportTitle; a patch class left without a HarmonyPatch attribute would never
            // be applied.
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());
        }

        /*
         * HarmonyPatch = correspond à la methode appelée avec le paterne :
         * nomClasse.nomMethode()
         */
        [HarmonyPatch(typeof(TeleportWorld), "GetHoverText")]
        public static class ShowTeleportTitle
        {
            /// <summary>
            /// Runs before each GetHoverText call, so the centre message repeats on every hover
            /// query while the teleporter stays targeted.
            /// </summary>
            static void Prefix(ref TeleportWorld __instance)
            {
                /*
                 * Affiche un message au centre de l'interface
                 */
                Player.m_localPlayer.Message(MessageHud.MessageType.Center, __instance.GetText());
            }
        }
    }
}

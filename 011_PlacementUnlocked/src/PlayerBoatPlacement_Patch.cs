/*
 * Changes placement on the player. It strips part of PieceRayTest, and after a successful
 * PlacePiece it parents the new piece to the piece being hovered. That piece is also registered
 * for periodic ZDO position updates.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;

namespace PlacementUnlocked
{
    [HarmonyPatch]
    public class PlayerBoatPlacement_Patch
    {
        [HarmonyPatch(typeof(Player), nameof(Player.PieceRayTest))]
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var l = new List<CodeInstruction>(instructions);
            // Removes the five instructions at indices 23 through 27. This matches the intended
            // code only while PieceRayTest's IL keeps that exact layout.
            l.RemoveRange(23, 5);
            return l.AsEnumerable();
        }


        [HarmonyPatch(typeof(Player), nameof(Player.PlacePiece))]
        private static void Postfix(Player __instance, bool __result)
        {
            if (__result)
            {
                // Both fields are read by reflection. m_allPieces is static, hence the null
                // instance.
                Piece lastPlayerHoverPiece = AccessTools.Field(typeof(Player), "m_hoveringPiece").GetValue(__instance) as Piece;
                List<Piece> allPieces = AccessTools.Field(typeof(Piece), "m_allPieces").GetValue(null) as List<Piece>;

                if (lastPlayerHoverPiece && allPieces != null && allPieces.Count > 0)
                {
                    // The last entry in the static list is taken as the piece just placed.
                    // Parenting makes it follow the hovered piece's transform, and the plugin's
                    // timer then syncs its changing position.
                    var lastPlacedPiece = allPieces[allPieces.Count - 1];
                    var wnt = lastPlacedPiece.GetComponent<WearNTear>();

                    Debug.Log("LastPlayerHoverObject [" + lastPlayerHoverPiece?.name + "] / LastPlacedPiece [" + lastPlacedPiece.gameObject.name + "]");

                    lastPlacedPiece.transform.SetParent(lastPlayerHoverPiece.transform);
                    wnt.m_noSupportWear = false;
                    PlacementUnlocked.BoatObjects.Add(lastPlacedPiece);
                }
            }
        }
    }
}

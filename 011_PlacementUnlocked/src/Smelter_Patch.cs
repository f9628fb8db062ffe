/*
 * Prepends IL to the smelter's Awake. The added code clears the Piece flags m_notOnFloor,
 * m_groundOnly and m_notOnWood and sets WearNTear's m_materialType to enum value 0. The original
 * instructions follow unchanged, so the smelter's own setup runs after these values are written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace PlacementUnlocked
{
    [HarmonyPatch(typeof(Smelter), "Awake")]
    public class Smelter_Patch
    {
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // The inserted block pushes and pops in balance. Its stack is empty at the end, so the
            // original first instruction starts from the same state as before.
            var l = new List<CodeInstruction>(instructions);
            // Stfld takes the target object and the value together. The two Dup instructions copy
            // the one Piece reference returned by GetComponent so that three consecutive stores
            // can use it. WearNTear gets its own fresh GetComponent call.
            l.InsertRange(0, new[]
            {
                new CodeInstruction(OpCodes.Ldarg_0),                                       // this
                new CodeInstruction(OpCodes.Call, PlacementUnlocked.getComponentPiece),     // x.GetComponent<Piece>()
                new CodeInstruction(OpCodes.Dup),
                new CodeInstruction(OpCodes.Ldc_I4_0),                                      // 0
                new CodeInstruction(OpCodes.Stfld, PlacementUnlocked.notOnFloorField),      // x.m_notOnFloor = 0
                new CodeInstruction(OpCodes.Dup),
                new CodeInstruction(OpCodes.Ldc_I4_0),                                      // 0
                new CodeInstruction(OpCodes.Stfld, PlacementUnlocked.groundOnlyField),      // x.m_groundOnly = 0
                new CodeInstruction(OpCodes.Ldc_I4_0),                                      // 0
                new CodeInstruction(OpCodes.Stfld, PlacementUnlocked.notOnWoodField),       // x.m_notOnWood = 0
                new CodeInstruction(OpCodes.Ldarg_0),                                       // this
                new CodeInstruction(OpCodes.Call, PlacementUnlocked.getComponentWearNTear), // x.GetComponent<WearNTear>()
                new CodeInstruction(OpCodes.Ldc_I4_0),                                      // 0
                new CodeInstruction(OpCodes.Stfld, PlacementUnlocked.materialTypeField),    // x.m_materialType = 0
            });
            return l.AsEnumerable();

        }
    }
}

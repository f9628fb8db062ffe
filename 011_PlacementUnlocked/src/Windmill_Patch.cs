/*
 * Injects instructions at the very start of the windmill's Start. They zero three placement
 * restriction flags on the attached Piece and set the WearNTear material type to enum value 0. The
 * rest of Start then runs exactly as before, using the modified component values.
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
    [HarmonyPatch(typeof(Windmill), "Start")]
    public class Windmill_Patch
    {
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // After the insert, the original instructions follow the prologue. The prologue leaves
            // nothing on the evaluation stack, so Start's own code sees an empty stack as usual.
            var l = new List<CodeInstruction>(instructions);
            // A single GetComponent<Piece> result is duplicated twice so that all three flag
            // stores can consume it; each Stfld pops the reference and the zero. The last block
            // fetches WearNTear separately and writes 0 to its material type.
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

/*
 * Rewrites the fireplace's Awake so that the object's Piece restrictions and WearNTear material
 * type are reset before any original code runs. The method body is otherwise kept as it is. The
 * emitted instructions use the method and field handles cached as statics on the plugin class.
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
    [HarmonyPatch(typeof(Fireplace), "Awake")]
    public class Fireplace_Patch
    {
        
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // The prepended instructions leave the evaluation stack empty. Because of that,
            // placing them at index 0 leaves the original body's stack state as it was.
            var l = new List<CodeInstruction>(instructions);
            // Each Stfld pops both the object and the value, so each Dup keeps one Piece reference
            // from a single GetComponent call for the next store. The third store consumes the
            // last copy, and WearNTear's material type gets the enum value 0.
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

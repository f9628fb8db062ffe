/*
 * Adds a carry-weight bonus to the game's computed maximum, scaled by a weighted blend of jump,
 * sneak, run and swim skill factors.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace SkillBasedCarryweight
{
    [BepInPlugin("valheim.zaldeza.plugin.skillbasedcarryweight", "技能影响负重", "1.0")]
    public class SkillBasedCarryweight : BaseUnityPlugin
    {
        /// <summary>
        /// Applies the postfix below when the plugin starts.
        /// </summary>
        private void Start() { Harmony.CreateAndPatchAll(typeof(SkillBasedCarryweight)); }

        [HarmonyPatch(typeof(Player), "GetMaxCarryWeight")]
        [HarmonyPostfix]
        private static void PlayerGetMaxCarryWeightHook(Player __instance, ref float __result)
        {
            Skills skills = Traverse.Create(__instance).Field("m_skills").GetValue<Skills>();
            float skillfactor = skills.GetSkillFactor(Skills.SkillType.Jump) * 0.3f + skills.GetSkillFactor(Skills.SkillType.Sneak) * 0.2f +
                skills.GetSkillFactor(Skills.SkillType.Run) * 0.4f + skills.GetSkillFactor(Skills.SkillType.Swim) * 0.1f;
            // Weights sum to 1.0; only Run at 0.5 gives 0.2, so +40, floored to whole units.
            __result += Mathf.Floor(200f* skillfactor);
        }
    }
}

/*
 * Pulls the smoothed day fraction back on each EnvMan.FixedUpdate while it lies between 0.45 and
 * 0.75.
 */
using HarmonyLib;
using UnityEngine;

namespace ExtendedDaytime
{
    public static class Patches
    {
        [HarmonyPatch(typeof(EnvMan), nameof(EnvMan.FixedUpdate))]
        [HarmonyPostfix]
        private static void Postfix(EnvMan __instance)
        {
            if (__instance.m_smoothDayFraction >= .45 && __instance.m_smoothDayFraction <= .75)
            {
                // The default DayFactor of 2 gives 0.001 per call, and any value at or below 2
                // also gives 0.001.
                __instance.m_smoothDayFraction -= Mathf.Clamp(ExtendedDaytime.dayFactor.Value - 1, 1, 100) / 1000;
            }
        }
    }
}

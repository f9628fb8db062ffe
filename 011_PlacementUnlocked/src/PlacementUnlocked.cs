/*
 * Plugin entry point that applies every Harmony patch in this assembly. It caches reflection
 * handles for the transpilers and, every three seconds, copies the world position of each
 * registered piece into its network ZDO.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


namespace PlacementUnlocked
{
    [BepInPlugin("Welrelin.bepinex.plugins.PlacementUnlocked", "PlacementUnlocked", "1.0.0.0")]
    public class PlacementUnlocked : BaseUnityPlugin
    {
        /// <summary>
        /// With an empty parameter list this lookup selects the parameterless GetComponent
        /// overload. MakeGenericMethod then closes it for Piece and for WearNTear so the
        /// transpilers can emit direct calls.
        /// </summary>
        public static MethodInfo getComponentMethodInfo = typeof(Component).GetMethod("GetComponent", new Type[] { });
        public static MethodInfo getComponentPiece = getComponentMethodInfo.MakeGenericMethod(new Type[] { typeof(Piece) });
        public static MethodInfo getComponentWearNTear = getComponentMethodInfo.MakeGenericMethod(new Type[] { typeof(WearNTear) });

        public static FieldInfo notOnFloorField = typeof(Piece).GetField("m_notOnFloor");
        public static FieldInfo groundOnlyField = typeof(Piece).GetField("m_groundOnly");
        public static FieldInfo notOnWoodField = typeof(Piece).GetField("m_notOnWood");
        public static FieldInfo materialTypeField = typeof(WearNTear).GetField("m_materialType");

        /// <summary>
        /// Filled by the PlacePiece postfix with pieces parented to another piece.
        /// </summary>
        public static List<Piece> BoatObjects { get; private set; } = new List<Piece>();

        private void Awake()
        {
            Harmony.CreateAndPatchAll(Assembly.GetExecutingAssembly());

            // The method is invoked by its string name, starting immediately and repeating every 3
            // seconds. Renaming UpdateBoatObjectsZDO would stop the calls without a compile error.
            InvokeRepeating("UpdateBoatObjectsZDO", 0.0f, 3.0f);
        }

        void UpdateBoatObjectsZDO()
        {
            foreach (var e in BoatObjects)
            {
                // Unity's bool conversion is false for destroyed objects, so those are skipped,
                // though they stay in the list.
                if (e)
                {
                    e.GetComponent<ZNetView>().GetZDO().SetPosition(e.transform.position);
                }
            }
        }
    }
}

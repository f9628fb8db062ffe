using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;


namespace CustomBuildProps.AssetManager {
    class AssetBundleHelper {
        static Dictionary<string, Material> originalMaterials;

        public static AssetBundle GetAssetBundleFromResources(string fileName) {
            // Exactly one file in the assets folder must end with the given name; none or several
            // make Single throw. The bundle reads its assets from the stream, so it is left open.
            var stream = new FileStream(Directory.EnumerateFiles(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "assets")).Single(str => str.EndsWith(fileName)), FileMode.Open, FileAccess.Read);
            return AssetBundle.LoadFromStream(stream);
        }
        // Mat entries from all prefabs should be named the same as the model/material texture.
        public static void GetAllMaterials()
        {
            Material[] allMaterials = Resources.FindObjectsOfTypeAll<Material>();
            originalMaterials = new Dictionary<string, Material>();
            foreach (Material material in allMaterials) {
                // When names repeat, the last material found wins.
                originalMaterials[material.name] = material;
            }
        }

        // Most models have their meshes and material references in different prefabs
        // so extracting the mesh and replacing the mats with the orignal shadered material is needed.
        public static void ReplaceAllMaterialsWithOriginal(GameObject go)
        {
            // These materials keep the prefab's own copy and are never swapped for the game's.
            var matException = new List<string> { "fireplace_ash_quad_glow_surtling", "surtlingcore_" };
            if(originalMaterials == null) {
                GetAllMaterials();
            }
            foreach (var rend in go.GetComponentsInChildren<Renderer>(true)) {
                // Reading rend.material creates a per-renderer instance whose name ends in "
                // (Instance)", so the suffix is removed before the lookup.
                var matName = rend.material.name.Replace(" (Instance)", string.Empty);
                if(!matException.Contains(matName)){
                    if (originalMaterials.ContainsKey(matName)) {
                        rend.material = originalMaterials[matName];
                    } else {
                        // Unknown materials are recorded so later pieces using the same name share
                        // this one.
                        originalMaterials[matName] = rend.material;
                    }
                }
            }
        }
        public static void FixMaterialsEffects(GameObject go, string item, string prefabName) {
            ReplaceAllMaterialsWithOriginal(go);
            var piece = go.GetComponent<Piece>();
            var wnt = go.GetComponent<WearNTear>();
            // The named prefab must exist in ZNetScene and carry Piece and WearNTear, as must this
            // piece, or the effect copy fails.
            var copiedPiece = ZNetScene.instance.GetPrefab(item);
            var pieceComponent = copiedPiece.GetComponent<Piece>();
            var wntComponent = copiedPiece.GetComponent<WearNTear>();

            // Skeleton is a creature with no Piece or WearNTear, so placement and switch effects
            // come from woodwall and hit and destroy effects from its Humanoid.
            if (item != "Skeleton") {
                piece.m_placeEffect = pieceComponent.m_placeEffect;
                wnt.m_destroyedEffect = wntComponent.m_destroyedEffect;
                wnt.m_hitEffect = wntComponent.m_hitEffect;
                wnt.m_switchEffect = wntComponent.m_switchEffect;
            } else {
                var copiedWoodPiece = ZNetScene.instance.GetPrefab("woodwall");
                var copiedHumanoid = ZNetScene.instance.GetPrefab(item).GetComponent<Humanoid>();
                piece.m_placeEffect = copiedWoodPiece.GetComponent<Piece>().m_placeEffect;
                wnt.m_destroyedEffect = copiedHumanoid.m_deathEffects;
                wnt.m_hitEffect = copiedHumanoid.m_hitEffects;
                wnt.m_switchEffect = copiedWoodPiece.GetComponent<WearNTear>().m_switchEffect;
            }
        }
    }
}

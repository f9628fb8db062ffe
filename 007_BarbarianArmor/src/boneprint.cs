/*
 * Harmony postfix on ObjectDB.Awake that looks up the ArmorIronChest prefab, logs its armor
 * material's two glossiness values as warnings and sets both to zero; it returns early when the
 * prefab is not registered.
 */
using HarmonyLib;
using UnityEngine;


namespace barbarianArmor
{
    [HarmonyPatch]
    static class boneprint
    {
        [HarmonyPatch(typeof(ObjectDB), "Awake")]
        [HarmonyPostfix]
        static void RemoveIronChestGloss(ObjectDB __instance)
        {
            var item = __instance.GetItemPrefab("ArmorIronChest");
            if (item == null)
            {
                return;
            }
            var mat = item.GetComponent<ItemDrop>().m_itemData.m_shared.m_armorMaterial;
            
            UnityEngine.Debug.LogWarning("_MetalGlossiness " + mat.GetFloat("_MetalGlossiness"));
            UnityEngine.Debug.LogWarning("_Glossiness " + mat.GetFloat("_Glossiness"));
            // The material is changed in place, so every object sharing it is affected.
            mat.SetFloat("_MetalGlossiness",0f);
            mat.SetFloat("_Glossiness", 0);
        }
    }

}

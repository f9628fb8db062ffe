// Stand-in for HarmonyX's additions to Harmony, which the mod loader ships and no registry serves
// here. Each member hands the work on to Lib.Harmony.
using System;
using System.Reflection;

namespace HarmonyLib
{
    public static class HarmonyXExtensions
    {
        extension(Harmony harmony)
        {
            /// <summary>A new Harmony with an automatic id, with the patches of one class applied.</summary>
            public static Harmony CreateAndPatchAll(Type type, string harmonyInstanceId = null)
            {
                var created = new Harmony(harmonyInstanceId ?? $"harmony-auto-{Guid.NewGuid()}");
                created.PatchAll(type);
                return created;
            }

            /// <summary>A new Harmony with an automatic id, with every patch class of an assembly applied.</summary>
            public static Harmony CreateAndPatchAll(Assembly assembly, string harmonyInstanceId = null)
            {
                var created = new Harmony(harmonyInstanceId ?? $"harmony-auto-{Guid.NewGuid()}");
                created.PatchAll(assembly);
                return created;
            }

            /// <summary>Applies the patches of that one class.</summary>
            public void PatchAll(Type type) => harmony.CreateClassProcessor(type).Patch();

            /// <summary>Removes every patch this instance applied.</summary>
            public void UnpatchSelf() => harmony.UnpatchAll(harmony.Id);
        }
    }
}

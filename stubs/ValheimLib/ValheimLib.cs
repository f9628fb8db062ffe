// Stand-in for the ValheimLib helper library (not served here): only the members 009 calls, doing
// the work on the game stand-in. Mocks are placeholders for game prefabs, known by name until
// FixReferences puts the real prefab in their place.
using System;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace ValheimLib
{
    public static class Mock<T> where T : Component
    {
        internal const string Prefix = "VLmock_";

        public static T Create(string name) => new GameObject(Prefix + name).AddComponent<T>();
    }

    public static class Prefab
    {
        public static class Cache
        {
            /// <summary>A loaded object of that type and name, or null.</summary>
            public static T GetPrefab<T>(string name) where T : UnityEngine.Object =>
                Resources.FindObjectsOfTypeAll<T>().FirstOrDefault(o => o.name == name);
        }
    }

    public static class Language
    {
        /// <summary>Adds a token to the game's table of that language; an existing one is kept unless forceReplace.</summary>
        public static void AddToken(string token, string text, string language, bool forceReplace)
        {
            var localization = new Localization();
            localization.SetupLanguage(language);
            if (forceReplace || !localization.TryTranslate(token, out _))
                localization.AddWord(token, text);
        }
    }

    public static class Extensions
    {
        /// <summary>Adds the prefab to ZNetScene, so the network finds it by name.</summary>
        public static void NetworkRegister(this GameObject prefab)
        {
            if (!ZNetScene.instance.m_prefabs.Contains(prefab))
                ZNetScene.instance.m_prefabs.Add(prefab);
        }

        /// <summary>Replaces each mock in the component's fields with the real prefab's component (or GameObject) of the same name.</summary>
        public static void FixReferences(this Component component)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(component) is not UnityEngine.Object value || !value || !value.name.StartsWith(Mock<Component>.Prefix)) continue;
                    string name = value.name.Substring(Mock<Component>.Prefix.Length);
                    var real = ZNetScene.instance.GetPrefab(name) ?? ObjectDB.instance.GetItemPrefab(name);
                    if (!real) continue;
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? real : real.GetComponent(field.FieldType));
                }
        }
    }
}

namespace ValheimLib.ODB
{
    public static class ObjectDBHelper
    {
        /// <summary>Raised each time ObjectDB has woken.</summary>
        public static event Action OnAfterInit;

        static ObjectDBHelper() =>
            new Harmony("ValheimLib.ODB").Patch(AccessTools.Method(typeof(ObjectDB), "Awake"), postfix: new HarmonyMethod(typeof(ObjectDBHelper), nameof(AfterAwake)));

        private static void AfterAwake() => OnAfterInit?.Invoke();
    }
}

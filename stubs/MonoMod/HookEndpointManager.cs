// Stand-in for MonoMod.RuntimeDetour's HookEndpointManager (not served here): the two members the
// hook libraries call, with the detour work handed on to Lib.Harmony. The first hook on a method
// patches it with a prefix that runs the hooks instead of the body: the last added outermost, each
// one's orig calling the next hook and, at the end, the original body.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HarmonyLib;

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        private static readonly Harmony harmony = new Harmony("MonoMod.RuntimeDetour.HookGen");
        private static readonly Dictionary<MethodBase, List<Delegate>> hooks = new Dictionary<MethodBase, List<Delegate>>();

        /// <summary>Set while orig calls the original, so the prefix lets the body run once.</summary>
        [ThreadStatic] private static MethodBase bypass;

        public static void Add<T>(MethodBase method, Delegate hook) where T : Delegate
        {
            if (method == null) throw new ArgumentNullException(nameof(method));
            if (!hooks.TryGetValue(method, out var list))
            {
                hooks[method] = list = new List<Delegate>();
                bool returns = method is MethodInfo info && info.ReturnType != typeof(void);
                harmony.Patch(method, prefix: new HarmonyMethod(typeof(HookEndpointManager), returns ? nameof(PrefixWithResult) : nameof(Prefix)));
            }
            list.Add(hook);
        }

        public static void Remove<T>(MethodBase method, Delegate hook) where T : Delegate
        {
            if (method == null || !hooks.TryGetValue(method, out var list)) return;
            int index = list.LastIndexOf(hook);
            if (index >= 0) list.RemoveAt(index);
            if (list.Count > 0) return;
            hooks.Remove(method);
            harmony.Unpatch(method, HarmonyPatchType.Prefix, harmony.Id);
        }

        private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
        {
            object ignored = null;
            return PrefixWithResult(__originalMethod, __instance, __args, ref ignored);
        }

        private static bool PrefixWithResult(MethodBase __originalMethod, object __instance, object[] __args, ref object __result)
        {
            if (bypass == __originalMethod)
            {
                bypass = null;
                return true;
            }
            bool instance = !__originalMethod.IsStatic;
            var all = instance ? new[] { __instance }.Concat(__args).ToArray() : __args;
            var list = hooks[__originalMethod].ToList();
            __result = Call(__originalMethod, list, list.Count - 1, all);
            if (instance) Array.Copy(all, 1, __args, 0, __args.Length);
            return false;
        }

        /// <summary>Runs hook number <paramref name="level"/>, or the original below the first; ref arguments are written back to <paramref name="all"/>.</summary>
        private static object Call(MethodBase method, List<Delegate> list, int level, object[] all)
        {
            try
            {
                if (level < 0)
                {
                    bool instance = !method.IsStatic;
                    var args = all.Skip(instance ? 1 : 0).ToArray();
                    bypass = method;
                    var result = method.Invoke(instance ? all[0] : null, args);
                    Array.Copy(args, 0, all, instance ? 1 : 0, args.Length);
                    return result;
                }
                var hook = list[level];
                var origType = hook.Method.GetParameters()[0].ParameterType;
                var hookArgs = new object[] { Orig(origType, method, list, level - 1) }.Concat(all).ToArray();
                var returned = hook.DynamicInvoke(hookArgs);
                Array.Copy(hookArgs, 1, all, 0, all.Length);
                return returned;
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Per orig delegate type, a compiled maker of that type's delegates around a call taking the arguments as an array.</summary>
        private static readonly Dictionary<Type, Func<Func<object[], object>, Delegate>> origMakers = new Dictionary<Type, Func<Func<object[], object>, Delegate>>();

        /// <summary>An orig delegate of the hook's own orig type that calls the next level down.</summary>
        private static Delegate Orig(Type origType, MethodBase method, List<Delegate> list, int level)
        {
            if (!origMakers.TryGetValue(origType, out var make))
                origMakers[origType] = make = OrigMaker(origType);
            return make(all => Call(method, list, level, all));
        }

        private static Func<Func<object[], object>, Delegate> OrigMaker(Type origType)
        {
            var invoke = origType.GetMethod("Invoke");
            var next = Expression.Parameter(typeof(Func<object[], object>), "next");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var array = Expression.Variable(typeof(object[]), "all");
            var result = Expression.Variable(typeof(object), "result");
            var body = new List<Expression>
            {
                Expression.Assign(array, Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))))),
                Expression.Assign(result, Expression.Invoke(next, array))
            };
            for (int i = 0; i < parameters.Length; i++)
                if (parameters[i].IsByRef)
                    body.Add(Expression.Assign(parameters[i], Expression.Convert(Expression.ArrayIndex(array, Expression.Constant(i)), parameters[i].Type)));
            if (invoke.ReturnType != typeof(void))
                body.Add(Expression.Convert(result, invoke.ReturnType));
            var orig = Expression.Lambda(origType, Expression.Block(invoke.ReturnType, new[] { array, result }, body), parameters);
            return Expression.Lambda<Func<Func<object[], object>, Delegate>>(orig, next).Compile();
        }
    }
}

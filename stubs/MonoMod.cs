// Stand-in for MonoMod's RuntimeDetour, handed on to Lib.Harmony. A Harmony prefix on the hooked
// method runs its hooks in place of the method: each hook gets a delegate that runs the next hook in
// (the last added is outermost, the original method innermost), then the instance and the arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using HarmonyLib;

namespace MonoMod.RuntimeDetour
{
    public class Hook
    {
        private readonly MethodBase from;
        private readonly Delegate to;

        public Hook(MethodBase from, Delegate to)
        {
            this.from = from;
            this.to = to;
        }

        public void Apply() => HookChains.Add(from, to);
    }

    internal static class HookChains
    {
        private static readonly Harmony harmony = new Harmony("MonoMod.RuntimeDetour");
        private static readonly Dictionary<MethodBase, List<Delegate>> hooksByMethod = new Dictionary<MethodBase, List<Delegate>>();

        // Set while a chain runs the original method, so that the prefix lets it through once
        [ThreadStatic]
        private static MethodBase runningOriginal;

        public static void Add(MethodBase method, Delegate hook)
        {
            if (!hooksByMethod.TryGetValue(method, out var hooks))
            {
                hooksByMethod[method] = hooks = new List<Delegate>();
                harmony.Patch(method, prefix: new HarmonyMethod(typeof(HookChains), nameof(Prefix)));
            }
            hooks.Add(hook);
        }

        // Takes out the hook whose delegate equals the one given
        public static void Remove(MethodBase method, Delegate hook)
        {
            if (hooksByMethod.TryGetValue(method, out var hooks))
            {
                hooks.Remove(hook);
            }
        }

        private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
        {
            if (runningOriginal == __originalMethod)
            {
                runningOriginal = null;
                return true;
            }
            var hooks = hooksByMethod[__originalMethod].ToArray();
            Run(__originalMethod, hooks, hooks.Length, __instance, __args);
            return false;
        }

        // Runs the first count hooks, outermost first; with none left, the original method
        private static void Run(MethodBase method, Delegate[] hooks, int count, object instance, object[] args)
        {
            try
            {
                if (count == 0)
                {
                    runningOriginal = method;
                    method.Invoke(instance, args);
                    return;
                }
                var hook = hooks[count - 1];
                var origType = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
                var parameters = origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                Action<object[]> next = all => Run(method, hooks, count - 1, method.IsStatic ? null : all[0], all.Skip(method.IsStatic ? 0 : 1).ToArray());
                var orig = Expression.Lambda(origType, Expression.Invoke(Expression.Constant(next),
                    Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))))), parameters).Compile();
                var self = method.IsStatic ? new object[0] : new[] { instance };
                hook.DynamicInvoke(new object[] { orig }.Concat(self).Concat(args).ToArray());
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }
}

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        public static void Add(MethodBase method, Delegate hookDelegate) => HookChains.Add(method, hookDelegate);

        public static void Remove(MethodBase method, Delegate hookDelegate) => HookChains.Remove(method, hookDelegate);
    }
}

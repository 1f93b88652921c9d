// Stand-in for the game's generated On.* hooks: each event wraps the method that it names, the hook
// added last outermost, and the method runs through its hooks.
using System.Collections.Generic;

namespace On.RoR2
{
    public static class HealthComponent
    {
        public delegate void orig_Awake(global::RoR2.HealthComponent self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.HealthComponent self);

        private static readonly List<hook_Awake> hooks = new List<hook_Awake>();

        public static event hook_Awake Awake { add => hooks.Add(value); remove => hooks.Remove(value); }

        /// <summary>
        /// Hooks take effect only where a stub method passes its body through Run; real On hooks
        /// detour the method itself, whoever calls it.
        /// </summary>
        internal static void Run(global::RoR2.HealthComponent self, orig_Awake body)
        {
            foreach (hook_Awake hook in hooks.ToArray())
            {
                orig_Awake inner = body;
                body = s => hook(inner, s);
            }
            body(self);
        }
    }
}

namespace On.RoR2.UI.LogBook
{
    public static class LogBookController
    {
        public delegate void orig_Awake(global::RoR2.UI.LogBook.LogBookController self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.UI.LogBook.LogBookController self);

        private static readonly List<hook_Awake> hooks = new List<hook_Awake>();

        public static event hook_Awake Awake { add => hooks.Add(value); remove => hooks.Remove(value); }

        internal static void Run(global::RoR2.UI.LogBook.LogBookController self, orig_Awake body)
        {
            foreach (hook_Awake hook in hooks.ToArray())
            {
                orig_Awake inner = body;
                body = s => hook(inner, s);
            }
            body(self);
        }
    }
}

// Stand-in for R2API: keeps the language tokens and the registered buffs and items, and lets the
// plug-in add to a body's stats when the body recalculates them.
using System.Collections.Generic;
using RoR2;

namespace R2API
{
    public static class LanguageAPI
    {
        private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        public static void Add(string key, string value) => tokens[key] = value;

        /// <summary>The text registered for a token, or the token itself when there is none.</summary>
        public static string GetString(string key) => tokens.TryGetValue(key, out string value) ? value : key;
    }

    public static class ContentAddition
    {
        public static readonly List<BuffDef> buffs = new List<BuffDef>();
        public static readonly List<ItemDef> items = new List<ItemDef>();

        public static void AddBuffDef(BuffDef buffDef) => buffs.Add(buffDef);

        public static void AddItemDef(ItemDef itemDef)
        {
            itemDef.itemIndex = (ItemIndex)items.Count;
            items.Add(itemDef);
        }
    }

    public static class RecalculateStatsAPI
    {
        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);

        public static event StatHookEventHandler GetStatCoefficients;

        internal static void Raise(CharacterBody sender, StatHookEventArgs args) => GetStatCoefficients?.Invoke(sender, args);

        /// <summary>Each MultAdd adds to the stat's multiplier of 1; armorAdd adds to the armor.</summary>
        public class StatHookEventArgs
        {
            public float healthMultAdd, damageMultAdd, moveSpeedMultAdd, attackSpeedMultAdd, armorAdd;
        }
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod }

    public enum VersionStrictness { EveryoneNeedSameModVersion }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class NetworkCompatibility : System.Attribute
    {
        public NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness) { }
    }
}

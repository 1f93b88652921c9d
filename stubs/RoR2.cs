// Stand-in for the game's RoR2 assembly, not the game: bodies with health, stats, buffs and an
// inventory, the damage and death events, teams, sphere searches, runs and the logbook, played plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using UnityEngine;
using UnityEngine.Rendering;

namespace RoR2
{
    public enum ItemTier { Tier1, Tier2, Tier3, Lunar }

    public enum ItemTag { Damage, Healing, Utility, SprintRelated }

    public enum ItemIndex { None = -1 }

    public enum TeamIndex { Player, Monster }

    public enum DamageType { Generic }

    public enum DamageColorIndex { Bleed, WeakPoint, Item }

    public struct ProcChainMask { }

    public struct ItemDisplayRule { }

    public class ItemDisplayRuleDict
    {
        public ItemDisplayRuleDict(params ItemDisplayRule[] defaultDisplayRules) { }
    }

    public class BuffDef : ScriptableObject
    {
        public Color buffColor;
        public bool canStack;
        public Sprite iconSprite;
        public bool isDebuff;
    }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex = ItemIndex.None;
        public string nameToken, pickupToken, descriptionToken, loreToken;
        public ItemTier tier;
        public ItemTag[] tags;
        public GameObject pickupModelPrefab;
        public Sprite pickupIconSprite;
    }

    public class DamageInfo
    {
        public float damage;
        public GameObject attacker, inflictor;
        public float procCoefficient = 1f;
        public ProcChainMask procChainMask;
        public bool crit, rejected;
        public Vector3 position;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
    }

    public class DamageReport
    {
        public readonly DamageInfo damageInfo;
        public readonly CharacterBody attackerBody, victimBody;
        public readonly float damageDealt, combinedHealthBeforeDamage;

        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt, float combinedHealthBeforeDamage)
        {
            this.damageInfo = damageInfo;
            attackerBody = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            victimBody = victim.body;
            this.damageDealt = damageDealt;
            this.combinedHealthBeforeDamage = combinedHealthBeforeDamage;
        }
    }

    public interface IOnIncomingDamageServerReceiver
    {
        void OnIncomingDamageServer(DamageInfo damageInfo);
    }

    public static class GlobalEventManager
    {
        public static event Action<DamageReport> onServerDamageDealt;
        public static event Action<DamageReport> onCharacterDeathGlobal;

        internal static void ServerDamageDealt(DamageReport report) => onServerDamageDealt?.Invoke(report);
        internal static void CharacterDeath(DamageReport report) => onCharacterDeathGlobal?.Invoke(report);
    }

    public class HealthComponent : MonoBehaviour
    {
        public CharacterBody body;
        public float health, barrier;
        private bool dead;

        public float fullHealth => body.maxHealth;
        /// <summary>The stand-in's bodies have no shield, so this is full health.</summary>
        public float fullCombinedHealth => fullHealth;
        public float combinedHealth => health + barrier;

        private void Awake() => On.RoR2.HealthComponent.Run(this, self => self.body = self.GetComponent<CharacterBody>());

        public void TakeDamage(DamageInfo damageInfo)
        {
            foreach (IOnIncomingDamageServerReceiver receiver in gameObject.GetComponents<IOnIncomingDamageServerReceiver>())
            {
                receiver.OnIncomingDamageServer(damageInfo);
            }
            if (damageInfo.rejected) return;

            // Unlike RoR2, damage is taken as given: armor does not reduce it, a crit does not
            // double it, and there is no shield, only barrier and then health.
            float before = combinedHealth;
            float fromBarrier = Math.Min(barrier, damageInfo.damage);
            barrier -= fromBarrier;
            health = Math.Max(0f, health - (damageInfo.damage - fromBarrier));
            // The death belongs to the hit that first brought health to 0, even when the damage
            // that this hit sets off lands before its death is raised.
            bool killed = health <= 0f && !dead;
            dead |= killed;

            // The report carries the damage before any reduction, where RoR2 reports the damage
            // left after armor and its other reductions.
            DamageReport report = new DamageReport(damageInfo, this, damageInfo.damage, before);
            GlobalEventManager.ServerDamageDealt(report);
            if (killed) GlobalEventManager.CharacterDeath(report);
        }

        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            float healed = Math.Max(0f, Math.Min(amount, fullHealth - health));
            health += healed;
            return healed;
        }

        /// <summary>
        /// Barrier here grows without bound and never decays; in RoR2 it is capped at full combined
        /// health and drains over time.
        /// </summary>
        public void AddBarrier(float value) => barrier += value;
    }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex;
    }

    public struct TeamMask
    {
        private int mask;

        public void AddTeam(TeamIndex teamIndex) => mask |= 1 << (int)teamIndex;
        public bool HasTeam(TeamIndex teamIndex) => (mask & (1 << (int)teamIndex)) != 0;
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent;
    }

    public struct LayerIndex
    {
        public LayerMask mask;

        public static LayerIndex entityPrecise => new LayerIndex();
    }

    public class SphereSearch
    {
        public float radius;
        public Vector3 origin;
        public QueryTriggerInteraction queryTriggerInteraction;
        public LayerMask mask;
        private List<HurtBox> candidates = new List<HurtBox>();

        /// <summary>
        /// This search ignores mask and queryTriggerInteraction and measures from each hurt box's
        /// transform position, where RoR2 overlaps colliders on physics layers.
        /// </summary>
        public SphereSearch RefreshCandidates()
        {
            candidates = UnityEngine.Object.FindObjectsOfType<HurtBox>().Where(hurtBox => Vector3.Distance(hurtBox.transform.position, origin) <= radius).ToList();
            return this;
        }

        public SphereSearch FilterCandidatesByDistinctHurtBoxEntities()
        {
            candidates = candidates.GroupBy(hurtBox => hurtBox.healthComponent).Select(group => group.First()).ToList();
            return this;
        }

        public SphereSearch FilterCandidatesByHurtBoxTeam(TeamMask teamMask)
        {
            candidates = candidates.Where(hurtBox => teamMask.HasTeam(hurtBox.healthComponent.body.teamComponent.teamIndex)).ToList();
            return this;
        }

        public HurtBox[] GetHurtBoxes() => candidates.ToArray();
    }

    public class CharacterMaster : MonoBehaviour
    {
        public Inventory inventory => GetComponent<Inventory>();
    }

    public class Inventory : MonoBehaviour
    {
        private readonly Dictionary<ItemDef, int> items = new Dictionary<ItemDef, int>();

        public event Action onInventoryChanged;

        public int GetItemCount(ItemDef itemDef) => items.TryGetValue(itemDef, out int count) ? count : 0;

        /// <summary>A negative count takes items away, down to none.</summary>
        public void GiveItem(ItemDef itemDef, int count = 1)
        {
            items[itemDef] = Math.Max(0, GetItemCount(itemDef) + count);
            onInventoryChanged?.Invoke();
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public static event Action<CharacterBody> onBodyStartGlobal;
        public static event Action<CharacterBody> onBodyInventoryChangedGlobal;

        public CharacterMaster master;
        public bool isPlayerControlled;
        public float baseMaxHealth = 100f, baseDamage = 10f, baseMoveSpeed = 7f, baseAttackSpeed = 1f, baseArmor;
        public float maxHealth, damage, moveSpeed, attackSpeed, armor;
        private readonly Dictionary<BuffDef, int> buffs = new Dictionary<BuffDef, int>();
        private readonly List<(BuffDef buffDef, float timeLeft)> timedBuffs = new List<(BuffDef, float)>();

        public Inventory inventory => master ? master.inventory : null;
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public Vector3 corePosition => transform.position;

        private void Start()
        {
            if (inventory) inventory.onInventoryChanged += OnInventoryChanged;
            RecalculateStats();
            healthComponent.health = maxHealth;
            onBodyStartGlobal?.Invoke(this);
        }

        private void OnInventoryChanged()
        {
            onBodyInventoryChangedGlobal?.Invoke(this);
            RecalculateStats();
        }

        private void FixedUpdate()
        {
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                (BuffDef buffDef, float timeLeft) = timedBuffs[i];
                timeLeft -= Time.fixedDeltaTime;
                if (timeLeft > 0f)
                {
                    timedBuffs[i] = (buffDef, timeLeft);
                }
                else
                {
                    timedBuffs.RemoveAt(i);
                    RemoveBuff(buffDef);
                }
            }
            RecalculateStats();
        }

        /// <summary>
        /// Stats are recalculated at once here, where RoR2 only marks them dirty and recalculates
        /// on the body's next fixed update.
        /// </summary>
        public void MarkAllStatsDirty() => RecalculateStats();

        public void RecalculateStats()
        {
            RecalculateStatsAPI.StatHookEventArgs args = new RecalculateStatsAPI.StatHookEventArgs();
            RecalculateStatsAPI.Raise(this, args);
            // Stats come only from the base values and GetStatCoefficients handlers; RoR2 also
            // adds level scaling and its own item effects.
            maxHealth = baseMaxHealth * (1f + args.healthMultAdd);
            damage = baseDamage * (1f + args.damageMultAdd);
            moveSpeed = baseMoveSpeed * (1f + args.moveSpeedMultAdd);
            attackSpeed = baseAttackSpeed * (1f + args.attackSpeedMultAdd);
            armor = baseArmor + args.armorAdd;
            if (healthComponent) healthComponent.health = Math.Min(healthComponent.health, maxHealth);
        }

        public int GetBuffCount(BuffDef buffDef) => buffs.TryGetValue(buffDef, out int count) ? count : 0;

        public bool HasBuff(BuffDef buffDef) => GetBuffCount(buffDef) > 0;

        public void AddBuff(BuffDef buffDef)
        {
            // A stack is added whatever canStack says; RoR2 keeps a buff whose canStack is false
            // at one stack.
            buffs[buffDef] = GetBuffCount(buffDef) + 1;
            RecalculateStats();
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            if (!HasBuff(buffDef)) return;
            buffs[buffDef]--;
            RecalculateStats();
        }

        /// <summary>Each call adds one stack that falls off by itself after duration seconds.</summary>
        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            timedBuffs.Add((buffDef, duration));
            AddBuff(buffDef);
        }

        /// <summary>Adds, updates or, for a stack of 0, removes the body's T.</summary>
        public T AddItemBehavior<T>(int stack) where T : ItemBehavior, new()
        {
            T behavior = GetComponent<T>();
            if (stack <= 0)
            {
                if (behavior) Destroy(behavior);
                return null;
            }
            if (!behavior)
            {
                behavior = gameObject.AddComponent<T>();
                behavior.body = this;
            }
            behavior.stack = stack;
            return behavior;
        }

        public class ItemBehavior : MonoBehaviour
        {
            public CharacterBody body;
            public int stack;
        }
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }
    }

    public class ItemDisplay : MonoBehaviour
    {
        public CharacterModel.RendererInfo[] rendererInfos;
    }

    public static class Util
    {
        /// <summary>A chance of 100 always passes and 0 never does; luck plays no part here.</summary>
        public static bool CheckRoll(float percentChance, CharacterMaster effectOriginMaster = null) => UnityEngine.Random.Range(0f, 100f) < percentChance;
    }

    public class RuleBook { }

    public class Run : MonoBehaviour
    {
        public static event Action<Run, RuleBook> onRunSetRuleBookGlobal;

        public readonly HashSet<ItemIndex> availableItems = new HashSet<ItemIndex>();

        private void Awake()
        {
            foreach (ItemDef itemDef in ContentAddition.items) availableItems.Add(itemDef.itemIndex);
            onRunSetRuleBookGlobal?.Invoke(this, new RuleBook());
        }
    }
}

namespace RoR2.UI.LogBook
{
    public class LogBookController : MonoBehaviour
    {
        /// <summary>How many times the logbook's data was built, so the example can tell.</summary>
        public static int staticDataBuilds;

        private void Awake() => On.RoR2.UI.LogBook.LogBookController.Run(this, self => { });

        public static void BuildStaticData() => staticDataBuilds++;
    }
}

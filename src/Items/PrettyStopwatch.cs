/*
 * Registers a legendary item and gives each holder a timer behavior that adds one PrettyTimeBuff
 * stack every configured interval. The inventory-change hook keeps the behavior in step with the
 * item count. The behavior reads the interval once in Start and advances in FixedUpdate, and only
 * the server grants the buff.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using evraRo.Utils;

namespace evraRo.Items {
    class PrettyStopwatch : ItemBase
    {
        public override string ItemName => "Pretty Stopwatch";

        public override string ItemLangTokenName => "PrettyStopwatch";

        public override string ItemPickupDesc => "increase movement speed every few seconds, the next time you deal damage deal bonus damage based on movement speed";

        public override string ItemFullDescription => ConfigManager.prettyStopwatchValues.Description;

        public override string ItemLore => "assassinate in style";

        public override ItemTier Tier => ItemTier.Tier3;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage, ItemTag.Utility };

        public override string ItemModelPath => "Assets/items/prettystopwatch/PrettyStopWatch.prefab";

        public override string ItemIconPath => "Assets/items/prettystopwatch/PrettyStopwatch.png";

        /// <summary>
        /// Loads the model, adds an ItemDisplay with its renderer info and returns a rule set built
        /// from null, so no per-character display rules are set.
        /// </summary>
        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {
            CharacterBody.onBodyInventoryChangedGlobal += CharacterBody_onBodyInventoryChangedGlobal;
        }

        public override void Init() {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
        }

        /// <summary>
        /// AddItemBehavior with the current count adds, updates or removes the tracker, and a count
        /// of zero removes it.
        /// </summary>
        private void CharacterBody_onBodyInventoryChangedGlobal(CharacterBody body) {
            body.AddItemBehavior<PrettyStopwatchTracker>(GetCount(body));
        }
    }

    class PrettyStopwatchTracker : CharacterBody.ItemBehavior {
        /// <summary>
        /// Seconds between buffs, read from config in Start.
        /// </summary>
        public float timerMax = 0f;
        float timer = 0f;

        void Start() {
            timerMax = ConfigManager.prettyStopwatchValues.GetFloat("speedTime");
        }

        void FixedUpdate() {
            if (body && (stack > 0)) {
                // Every instance advances the timer, but only the server adds the buff. Clients
                // still reset, so their timer stays in step.
                timer += Time.fixedDeltaTime;

                if (timer >= timerMax) {
                    if (NetworkServer.active) {
                        body.AddBuff(Main.BuffDict["PrettyTimeBuff"]);
                    }

                    // Resets to zero instead of subtracting timerMax, so any time past the
                    // interval is dropped.
                    timer = 0f;
                }
            }
        }
    }
}

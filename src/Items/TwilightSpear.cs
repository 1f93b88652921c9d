/*
 * Uncommon item that puts Blot stacks on a target, on the server, when a proc-capable hit lands
 * while the target is above a configured share of its full health plus shield. Each qualifying hit
 * adds blotAmount stacks per item held, and the Blot buff turns them into bonus damage on later
 * hits.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using evraRo.Utils;

namespace evraRo.Items {
    class TwilightSpear : ItemBase
    {
        public override string ItemName => "Twilight Spear";

        public override string ItemLangTokenName => "TwilightSpear";

        public override string ItemPickupDesc => "apply blot when hitting an enemy near full health";

        public override string ItemFullDescription => ConfigManager.twilightSpearValues.Description;

        public override string ItemLore => "isn't that just a regular spear?\nno, no, no, look how cool the spear head looks, it has to be special";

        public override ItemTier Tier => ItemTier.Tier2;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/twilightspear/TwilightSpear.prefab";

        public override string ItemIconPath => "Assets/items/twilightspear/TwilightSpear.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {          
        }

        public override void Init() {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report) {
            if (report.damageInfo.procCoefficient == 0 || report.damageInfo.rejected) return;

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            // The victim's health component is required because the threshold reads its full
            // combined health.
            if (attackerBody && victimBody && victimBody.healthComponent && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                // Uses combined health before this hit, so the hit cannot push the target under
                // the threshold first. With percentHealth 0.9 and full health and shield of 1000,
                // the target needs more than 900.
                if(report.combinedHealthBeforeDamage > victimBody.healthComponent.fullCombinedHealth * ConfigManager.twilightSpearValues.GetFloat("percentHealth") && NetworkServer.active) {
                    // Stacks are added one at a time, with no cap in this handler. With blotAmount
                    // 2 and 3 items held, each qualifying hit adds 6, and a target that stays
                    // above the threshold gains that many on every hit.
                    for(int i = 0; i < ConfigManager.twilightSpearValues.GetInt("blotAmount") * GetCount(attackerBody); i ++) {
                        victimBody.AddBuff(Main.BuffDict["Blot"]);
                    }
                }
            }
        }
    }
}

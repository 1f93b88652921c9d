/*
 * Uncommon item that grants its holder timed RelentlessMaliceBuff stacks when the holder hits a
 * target carrying Blot. The number granted per hit grows from 1 at full health toward 10 as the
 * holder's health falls. The total is capped at maxStacks per item held, and only the server adds
 * stacks.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using System.Transactions;
using evraRo.Utils;

namespace evraRo.Items {
    class RelentlessMalice : ItemBase
    {
        public override string ItemName => "Relentless Malice";

        public override string ItemLangTokenName => "RelentlessMalice";

        public override string ItemPickupDesc => "apply blot on hit based on missing health";

        public override string ItemFullDescription => ConfigManager.relentlessMaliceValues.Description;

        public override string ItemLore => "";

        public override ItemTier Tier => ItemTier.Tier2;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/relentlessmalice/RelentlessMalice.prefab";

        public override string ItemIconPath => "Assets/items/relentlessmalice/RelentlessMalice.png";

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

            // Only targets that already carry Blot count, and the holder's health component is
            // needed for the formula below.
            if (attackerBody && victimBody && victimBody.HasBuff(Main.BuffDict["Blot"]) && attackerBody.healthComponent && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                //1 + 9 / (fullHealth * -0.9) * (health - fullHealth)
                int count = Mathf.FloorToInt(1 + 9 / (attackerBody.healthComponent.fullHealth * -0.9f) * (attackerBody.healthComponent.health - attackerBody.healthComponent.fullHealth));
                // The formula gives 1 at full health and 10 at 10% health. At 550 of 1000 health
                // it is floor(1 + 9/(-900) × (-450)) = 5. Below 10% the result passes 10 and is
                // clamped back to 10.
                count = Mathf.Clamp(count, 1, 10);

                if (NetworkServer.active) {
                    // The cap is checked again on each pass, so a hit near the cap adds only the
                    // stacks that still fit. Each added stack gets the configured duration.
                    for(int i = 0; i < count; i++) {
                        if(attackerBody.GetBuffCount(Main.BuffDict["RelentlessMaliceBuff"]) < ConfigManager.relentlessMaliceValues.GetInt("maxStacks") * GetCount(attackerBody)) {
                            attackerBody.AddTimedBuff(Main.BuffDict["RelentlessMaliceBuff"], ConfigManager.relentlessMaliceValues.GetFloat("timer"));
                        }
                    }
                }
            }
        }
    }
}

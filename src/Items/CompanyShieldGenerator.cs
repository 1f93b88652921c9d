/*
 * Common item that gives the attacker barrier when its hit lands on a victim who was at full
 * combined health. Init subscribes the damage handler directly and leaves Hooks empty. The barrier
 * equals the damage dealt, times the configured percent, times the stack count.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;

namespace evraRo.Items
{
    class CompanyShieldGenerator : ItemBase
    {
        private const float percentStackDefault = 0.2f;

        public override string ItemName => "Company Shield Generator";

        public override string ItemLangTokenName => "CompanyShieldGenerator";

        public override string ItemPickupDesc => "hitting enemies at max health gives you barrier.";

        public override string ItemFullDescription => ConfigManager.companyShieldGeneratorValues.Description;

        public override string ItemLore => "personal projects are for building yourself up, company projects are for destroying the competition";
        public override ItemTier Tier => ItemTier.Tier1;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };

        public override string ItemModelPath => "Assets/items/companyshieldgenerator/CompanyShieldGenerator.prefab";
        public override string ItemIconPath => "Assets/items/companyshieldgenerator/CompanyShieldGenerator.png";

        private float percentStack = 0.20f;

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
        }

        public override void Init()
        {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();

            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            //exits the function if the damage didnt happen
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected) { return; }
            else
            {
                //if everything has happened
                CharacterBody attackerBody = report.attackerBody;
                CharacterBody victimBody = report.victimBody;
                // Hits without an attacker body, or from an attacker with no inventory, grant
                // nothing.
                if (attackerBody && victimBody && attackerBody.inventory)
                {
                    // combinedHealthBeforeDamage includes shield, so it is held against full health
                    // and full shield together.
                    if (GetCount(attackerBody) > 0 && report.combinedHealthBeforeDamage >= victimBody.healthComponent.fullCombinedHealth)
                    {
                        // Example: a 100 damage hit with percentStack 0.2 and 2 stacks gives 100 ×
                        // 0.2 × 2 = 40 barrier. Only the opening hit on an undamaged target
                        // qualifies, because every later hit starts below full.
                        attackerBody.healthComponent.AddBarrier(report.damageDealt * ConfigManager.companyShieldGeneratorValues.GetFloat("percentStack") * GetCount(attackerBody));
                    }
                }
            }
        }
    }
}

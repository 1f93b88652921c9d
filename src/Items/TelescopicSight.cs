/*
 * Uncommon item that adds a second damage instance after each proc-capable hit, sized by the
 * distance between attacker and target. The distance is cut into whole configured intervals, and
 * each interval adds a configured fraction of the dealt damage per stack.
 */
using System.Linq;
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using evraRo.Utils;

namespace evraRo.Items {
    class TelescopicSight : ItemBase
    {
        public override string ItemName => "Telescopic Sight";

        public override string ItemLangTokenName => "TelescopicSight";

        public override string ItemPickupDesc => "Deal bonus damage based on how far your attack travels";

        public override string ItemFullDescription => ConfigManager.telescopicSightValues.Description;

        public override string ItemLore => "its like from the first game but a completely different item";

        public override ItemTier Tier => ItemTier.Tier2;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/telescopicsight/TelescopicSight.prefab";

        public override string ItemIconPath => "Assets/items/telescopicsight/TelescopicSight.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {  //nothingness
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

            if (attackerBody && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                
                // Measured between the two bodies' core positions when the damage report is
                // handled.
                float distance = Vector3.Distance(attackerBody.corePosition, victimBody.corePosition);
                
                // Hits closer than one interval add nothing, so no zero-damage instance is
                // created.
                if(distance >= ConfigManager.telescopicSightValues.GetFloat("distanceInterval")) {
                    // Only whole intervals count. With interval 10 and distance 35 the count is 3,
                    // and with distanceDamage 0.05 and 2 stacks a 100 hit adds 100 × 0.05 × 2 × 3
                    // = 30.
                    int count = (int)System.Math.Floor(distance / ConfigManager.telescopicSightValues.GetFloat("distanceInterval"));

                    // The bonus names the attacker, but proc coefficient 0 makes this handler and
                    // the other zero-coefficient checks in these files skip it, so it cannot
                    // chain.
                    DamageInfo damageInfo = new DamageInfo() {
                        attacker = attackerBody.gameObject,
                        damageType = DamageType.Generic,
                        damage = report.damageDealt * (ConfigManager.telescopicSightValues.GetFloat("distanceDamage") * GetCount(attackerBody) * count),
                        crit = false,
                        damageColorIndex = (DamageColorIndex)12,
                        procCoefficient = 0f,
                        position = victimBody.corePosition,
                        procChainMask = default
                    };

                    victimBody.healthComponent.TakeDamage(damageInfo);
                }
            }
        }
    }
}

/*
 * Legendary item that, after each proc-capable hit, rolls a luck-adjusted chance to heal the
 * attacker by a share of max health. The chance starts at a configured base and grows with how far
 * the hit's damage exceeds the attacker's damage stat, and the heal scales with stack count. Init
 * subscribes the handler after Hooks, which does nothing.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using System.Runtime;
using evraRo.Utils;

namespace evraRo.Items
{
    class QuantumBonsaiTree : ItemBase
    {
        public override string ItemName => "Quantum Bonsai Tree";

        public override string ItemLangTokenName => "QuantumBonsaiTree";

        public override string ItemPickupDesc => "Chance to heal after dealing damage, chance increases with more damage.";

        public override string ItemFullDescription => ConfigManager.quantumBonsaiTreeValues.Description;

        public override string ItemLore => "idk man, i strapped a quantum computer to a bonsai tree, dont worry about it";

        public override ItemTier Tier => ItemTier.Tier3;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Healing };

        public override string ItemModelPath => "Assets/items/quantumbonsaitree/QuantumBonsaiTree.prefab";

        public override string ItemIconPath => "Assets/items/quantumbonsaitree/QuantumBonsaiTree.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {          //nothing required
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

            if (attackerBody && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                
                // Percent by which the dealt damage exceeds the attacker's damage stat. A 250 hit
                // from a body with damage 100 gives 150, and hits below the stat give negative
                // values.
                float damagePercent = report.damageDealt / attackerBody.damage * 100 - 100;

                // Each full overDamageChance step of excess adds one point to the base chance, and
                // negative excess adds nothing. With base 5, step 50 and excess 150 the roll uses
                // 8. Passing the master lets luck apply.
                bool roll = Util.CheckRoll(ConfigManager.quantumBonsaiTreeValues.GetFloat("baseDamageChance") + ((damagePercent > 0) ? ((int)System.Math.Floor(damagePercent / ConfigManager.quantumBonsaiTreeValues.GetFloat("overDamageChance"))) : 0), attackerBody.master);

                if(roll) {
                    // Heals percentHeal × stack count × max health. The final true argument marks
                    // it as a non-regen heal.
                    attackerBody.healthComponent.Heal(ConfigManager.quantumBonsaiTreeValues.GetFloat("percentHeal") * GetCount(attackerBody) * attackerBody.maxHealth, default, true);
                }
            }
        }
    }
}

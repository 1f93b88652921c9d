/*
 * Stackable beneficial buff that raises damage and move speed during stat recalculation. The raise
 * scales with the stack count and with per-stat values read from a ContractOfCommandTracker
 * component on the body's inventory.
 */
using R2API;
using RoR2;
using evraRo.Items;
using evraRo.Base_Classes;
using UnityEngine;

namespace evraRo.Buffs {
    class ContractBuff : BaseBuff
    {
        public override string BuffName => "ContractBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/contractofcommand/ContractBuff.png";

        public override void Hooks() {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        public override void Init() {
            CreateLang();
            CreateBuff();
            Hooks();
        }

        /// <summary>
        /// Both bonuses need the buff and a tracker. Each stack adds the tracker's attack and speed
        /// values to the additive multipliers, so 2 stacks with attack 0.1 raise damage by 20%.
        /// </summary>
        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args) {
            if (sender.HasBuff(buffDef) && sender.inventory) {
                ContractOfCommandTracker tracker = sender.inventory.GetComponent<ContractOfCommandTracker>();

                if(tracker) {
                    args.damageMultAdd += tracker.attack * sender.GetBuffCount(buffDef);
                    args.moveSpeedMultAdd += tracker.speed * sender.GetBuffCount(buffDef);
                }
            }
        }
    }
}

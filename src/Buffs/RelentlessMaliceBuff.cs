/*
 * Adds attack speed for each held stack through stat recalculation; it hooks no damage events, so
 * stacks are gained and lost outside this class.
 */
using R2API;
using RoR2;
using UnityEngine;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
	internal class RelentlessMaliceBuff : BaseBuff
    {
        public override string BuffName => "RelentlessMaliceBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/relentlessmalice/RelentlessMaliceBuff.png";

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
        }

        public override void Init()
        {
            CreateLang();
            CreateBuff();
            Hooks();
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender.HasBuff(buffDef) && sender.inventory)
            {
                // Scaling depends only on stack count, not item count; e.g. 5 stacks at 0.1 each
                // add 0.5 to the attack speed multiplier.
                args.attackSpeedMultAdd += sender.GetBuffCount(buffDef) * ConfigManager.relentlessMaliceValues.GetFloat("attackSpeedMult");
            }
        }
    }
}

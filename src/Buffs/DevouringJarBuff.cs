/*
 * Turns 100 accumulated stacks into a payoff: while a body holds at least 100, it gains armor
 * scaled by its jar count, and its next qualifying hit spends exactly 100 stacks to put Blot
 * stacks on the victim.
 */
using R2API;
using RoR2;
using UnityEngine;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
	internal class DevouringJarBuff : BaseBuff
    {
        public override string BuffName => "DevouringJarBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/devouringjar/DevouringJarBuff.png";

        public override void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        public override void Init()
        {
            CreateLang();
            CreateBuff();
            Hooks();
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Armor applies only at 100 or more stacks; e.g. armorAmount 10 with 2 jars gives +20
            // armor, and 99 stacks give none.
            if (sender.HasBuff(buffDef) && sender.GetBuffCount(buffDef) >= 100 && sender.inventory)
            {
                args.armorAdd += ConfigManager.devouringJarValues.GetFloat("armorAmount") * sender.inventory.GetItemCount(Main.ItemDict["DevouringJar"]);
            }
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            // Hits with zero proc coefficient or rejected damage neither consume stacks nor apply
            // Blot.
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected)
            {
                return;
            }

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if (attackerBody && attackerBody.inventory && victimBody && victimBody.healthComponent && attackerBody.HasBuff(buffDef) && attackerBody.GetBuffCount(buffDef) >= 100)
            {
                // Exactly 100 stacks are removed, so a body holding 130 keeps 30 toward the next
                // threshold.
                for (int i = 0; i < 100; i++)
                {
                    attackerBody.RemoveBuff(buffDef);
                }
                // The Blot count is blotAmount times jar count; e.g. 3 per jar with 2 jars adds 6
                // Blot stacks.
                for (int i = 0; i < ConfigManager.devouringJarValues.GetInt("blotAmount") * attackerBody.inventory.GetItemCount(Main.ItemDict["DevouringJar"]); i++)
                {
                    victimBody.AddBuff(Main.BuffDict["Blot"]);
                }
            }
        }
    }
}

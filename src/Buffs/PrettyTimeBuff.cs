/*
 * Converts stored stacks into speed and a one-shot bonus hit: while held, stacks raise movement
 * speed scaled by PrettyStopwatch count, and the next qualifying hit deals extra damage from the
 * attacker's speed and stacks, then clears every stack.
 */
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
	internal class PrettyTimeBuff : BaseBuff
    {
        public override string BuffName => "PrettyTimeBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/prettystopwatch/PrettyTimeBuff.png";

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
            if (sender.HasBuff(buffDef) && sender.inventory)
            {
                int buffCount = sender.GetBuffCount(buffDef);
                float percentSpeed = ConfigManager.prettyStopwatchValues.GetFloat("percentSpeed");
                // The two terms sum to percentSpeed × stacks × item count; e.g. 0.05 with 4 stacks
                // and 2 stopwatches adds 0.4, and with no stopwatch the bonus is zero.
                args.moveSpeedMultAdd += percentSpeed * buffCount + percentSpeed * buffCount * (sender.inventory.GetItemCount(Main.ItemDict["PrettyStopwatch"]) - 1);
            }
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            // Besides skipping rejected hits, the zero-proc check stops the bonus hit below, which
            // itself has zero proc coefficient, from re-entering this handler.
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected)
            {
                return;
            }

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if (attackerBody && attackerBody.inventory)
            {
                int itemCount = attackerBody.inventory.GetItemCount(Main.ItemDict["PrettyStopwatch"]);

                if (attackerBody.HasBuff(buffDef))
                {
                    int buffCount = attackerBody.GetBuffCount(buffDef);

                    DamageInfo damageInfo = new DamageInfo();
                    damageInfo.attacker = attackerBody.gameObject;
                    damageInfo.damageType = DamageType.Generic;
                    // Damage is base damage × moveSpeed × stacks × damageIncreasePerStack × item
                    // count / 100; e.g. 12 damage, speed 7, 3 stacks, 1 per stack and 1 stopwatch
                    // give 12 × 21 / 100 = 2.52.
                    damageInfo.damage = attackerBody.damage * (attackerBody.moveSpeed * buffCount * (ConfigManager.prettyStopwatchValues.GetFloat("damageIncreasePerStack") + ConfigManager.prettyStopwatchValues.GetFloat("damageIncreasePerStack") * (itemCount - 1)) / 100f);

                    damageInfo.crit = false;
                    damageInfo.damageColorIndex = DamageColorIndex.Item;
                    damageInfo.procCoefficient = 0f;
                    damageInfo.position = victimBody.corePosition;
                    damageInfo.procChainMask = default;

                    victimBody.healthComponent.TakeDamage(damageInfo);

                    // Stacks are cleared only on the server, after the bonus hit, so every stack
                    // counted in the damage is spent.
                    if (NetworkServer.active)
                    {
                        for (int i = 0; i < buffCount; i++)
                        {
                            attackerBody.RemoveBuff(buffDef);
                        }
                    }
                }
            }
        }
    }
}

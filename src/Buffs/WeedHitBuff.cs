/*
 * Counts hits toward an interval: once stacks reach hitInterval, a qualifying hit deals flat bonus
 * damage scaled by WeedWacker count and by WeedDamageBuff stacks, then on the server swaps all hit
 * stacks for one more WeedDamageBuff stack.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
	internal class WeedHitBuff : BaseBuff
    {
        public override string BuffName => "WeedHitBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/weedwacker/WeedHitBuff.png";

        public override void Hooks()
        {
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        public override void Init()
        {
            CreateLang();
            CreateBuff();
            Hooks();
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            // The zero-proc check also keeps the bonus hit below, which carries zero proc
            // coefficient, from retriggering this handler.
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected)
            {
                return;
            }

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if (attackerBody && attackerBody.inventory && victimBody.healthComponent)
            {
                int itemCount = attackerBody.inventory.GetItemCount(Main.ItemDict["WeedWacker"]);
                int buffCount = attackerBody.GetBuffCount(buffDef);

                if (attackerBody.HasBuff(buffDef) && buffCount >= ConfigManager.weedWackerValues.GetInt("hitInterval"))
                {
                    DamageInfo damageInfoAdditive = new DamageInfo();
                    damageInfoAdditive.attacker = attackerBody.gameObject;
                    damageInfoAdditive.damageType = DamageType.Generic;
                    // Damage is baseDamage × items + damageIncrease × items × WeedDamageBuff
                    // stacks, independent of the attacker's own damage; e.g. base 5, increase 2, 2
                    // items and 3 stacks give 10 + 4 × 3 = 22.
                    damageInfoAdditive.damage = 
                        ConfigManager.weedWackerValues.GetFloat("baseDamage") + ConfigManager.weedWackerValues.GetFloat("baseDamage") * (itemCount - 1) +
                        (ConfigManager.weedWackerValues.GetFloat("damageIncrease") + ConfigManager.weedWackerValues.GetFloat("damageIncrease") * (itemCount - 1)) * 
                        (attackerBody.HasBuff(Main.BuffDict["WeedDamageBuff"]) ? attackerBody.GetBuffCount(Main.BuffDict["WeedDamageBuff"]) : 0);
                    damageInfoAdditive.crit = false;
                    damageInfoAdditive.damageColorIndex = DamageColorIndex.Item;
                    damageInfoAdditive.procCoefficient = 0f;
                    damageInfoAdditive.position = victimBody.corePosition;
                    damageInfoAdditive.procChainMask = default;

                    victimBody.healthComponent.TakeDamage(damageInfoAdditive);

                    // Hit stacks are cleared and the damage stack granted only on the server,
                    // while the bonus hit itself is dealt outside this check.
                    if (NetworkServer.active)
                    {
                        for (int i = 0; i < buffCount; i++)
                        {
                            attackerBody.RemoveBuff(buffDef);
                        }
                        // Adding the stack after the hit means it raises the next trigger's
                        // damage, not this one's.
                        attackerBody.AddBuff(Main.BuffDict["WeedDamageBuff"]);
                    }
                }
            }
        }
    }
}

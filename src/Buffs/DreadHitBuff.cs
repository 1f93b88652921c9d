/*
 * Counts hits toward an interval: once the attacker's stacks reach hitInterval, a qualifying hit
 * clears them, puts Blot on the victim scaled by EternalDread count, and heals the attacker based
 * on the victim's Blot total.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
    internal class DreadHitBuff : BaseBuff
    {
        public override string BuffName => "DreadHitBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/eternaldread/DreadHitBuff.png";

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
            // Zero-proc and rejected hits are ignored, so they never trigger the burst.
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected)
            {
                return;
            }

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if (attackerBody && attackerBody.inventory && attackerBody.healthComponent && victimBody.healthComponent)
            {
                int itemCount = attackerBody.inventory.GetItemCount(Main.ItemDict["EternalDread"]);
                int buffCount = attackerBody.GetBuffCount(buffDef);

                if (attackerBody.HasBuff(buffDef) && buffCount >= ConfigManager.eternalDreadValues.GetInt("hitInterval"))
                {
                    // Stack removal and Blot application run only on the server; the heal below
                    // runs outside this check.
                    if (NetworkServer.active)
                    {
                        // All stacks are cleared, not just hitInterval of them, so any excess over
                        // the interval is lost.
                        for (int i = 0; i < buffCount; i++)
                        {
                            attackerBody.RemoveBuff(buffDef);
                        }
                        for (int i = 0; i < ConfigManager.eternalDreadValues.GetInt("blotAmount") * itemCount; i++)
                        {
                            victimBody.AddBuff(Main.BuffDict["Blot"]);
                        }
                    }
                    // The heal reads the victim's Blot after the new stacks are added: every full
                    // 10 Blot gives one healAmount, e.g. 25 Blot with healAmount 5 heals
                    // floor(2.5) × 5 = 10.
                    attackerBody.healthComponent.Heal(Mathf.Floor(victimBody.GetBuffCount(Main.BuffDict["Blot"]) / 10f) * ConfigManager.eternalDreadValues.GetFloat("healAmount"), report.damageInfo.procChainMask, true);
                }
            }
        }
    }
}

/*
 * Defines a stackable debuff that, on the server, deals extra damage to a marked target each time
 * that target takes a proc-capable hit. Init creates the text and buff before subscribing the
 * damage handler, and the handler reads the stack count off the victim.
 */
using evraRo.Base_Classes;
using evraRo.Items;
using RoR2;
using UnityEngine;

namespace evraRo.Buffs {
    class Blot : BaseBuff
    {
        public override string BuffName => "Blot";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => true;

        public override string BuffIconPath => "Assets/buffs/blot/Blot.png";

        public override void Hooks() {
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        public override void Init() {
            CreateLang();
            CreateBuff();
            Hooks();
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report) {
            // Hits with proc coefficient 0 return here, and that includes the damage this handler
            // creates, so Blot cannot trigger itself.
            if (report.damageInfo.procCoefficient == 0 || report.damageInfo.rejected) return;

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if(victimBody && victimBody.healthComponent && victimBody.HasBuff(buffDef)) {
                // Damage is stacks × 0.4 × the attacker's base damage, times the hit's proc
                // coefficient: 3 stacks, base damage 12 and coefficient 1 give 14.4. With no
                // attacker body it falls back to stacks × coefficient.
                DamageInfo damageInfo = new DamageInfo() {
                    damageType = DamageType.Generic,
                    damage = (attackerBody ? victimBody.GetBuffCount(buffDef) * 0.4f * attackerBody.baseDamage : victimBody.GetBuffCount(buffDef)) * report.damageInfo.procCoefficient,
                    crit = false,
                    damageColorIndex = DamageColorIndex.WeakPoint,
                    procCoefficient = 0f,
                    position = victimBody.corePosition,
                    procChainMask = default
                };

                victimBody.healthComponent.TakeDamage(damageInfo);
            }
        }
    }
}

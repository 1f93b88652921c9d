/*
 * Registers a stacking buff with no hooks of its own; WeedHitBuff adds one stack per triggered hit
 * and reads the count to raise that bonus hit's damage.
 */
using UnityEngine;
using evraRo.Base_Classes;

namespace evraRo.Buffs
{
	internal class WeedDamageBuff : BaseBuff
    {
        public override string BuffName => "WeedDamageBuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => false;

        public override string BuffIconPath => "Assets/items/weedwacker/WeedDamageBuff.png";

        public override void Hooks()
        {
        }

        public override void Init()
        {
            CreateLang();
            CreateBuff();
            Hooks();
        }
    }
}

/*
 * Declares a stackable debuff with its name, color and icon. Init only creates its text and buff
 * definition, and Hooks subscribes to nothing, so the buff has no behavior of its own.
 */
using evraRo.Base_Classes;
using UnityEngine;

namespace evraRo.Buffs {
    class ClownNoseDebuff : BaseBuff
    {
        public override string BuffName => "ClownNoseDebuff";

        public override Color BuffColor => Color.white;

        public override bool CanStack => true;

        public override bool IsDebuff => true;

        public override string BuffIconPath => "Assets/items/clownnose/ClownNoseDebuff.png";

        public override void Hooks() {  
        }

        public override void Init() {
            CreateLang();
            CreateBuff();
            Hooks();
        }
    }
}

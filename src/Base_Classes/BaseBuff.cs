/*
 * Shared template for stacking buff definitions: each subclass supplies name, colour, stack, icon
 * and debuff settings, and its Init is expected to call CreateLang and CreateBuff to register them
 * before hooking game events.
 */
using RoR2;
using UnityEngine;
using R2API;

namespace evraRo.Base_Classes
{
    public abstract class BaseBuff
    {
        public abstract string BuffName { get; }
        public abstract Color BuffColor { get; }
        public abstract bool CanStack { get; }
        public abstract string BuffIconPath { get; }
        public abstract bool IsDebuff { get; }

        //Initializer
        public abstract void Init();

        //Hook Initializer
        public abstract void Hooks();

        //Language Creation
        protected void CreateLang()
        {
            // The token key wraps the raw BuffName, so the displayed name is the internal name
            // itself.
            LanguageAPI.Add("BUFF_" + BuffName + "_NAME", BuffName);
        }

        //Buff Variables
        public BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();

        //Buff Creation
        protected void CreateBuff()
        {
            buffDef.name = BuffName;
            buffDef.buffColor = BuffColor;
            buffDef.canStack = CanStack;
            buffDef.iconSprite = Main.Assets.LoadAsset<Sprite>(BuffIconPath);
            buffDef.isDebuff = IsDebuff;
            ContentAddition.AddBuffDef(buffDef);
        }
    }
}

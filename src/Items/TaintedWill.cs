/*
 * Common item that lowers the damage its holder takes from attackers carrying Blot. It handles an
 * event given the DamageInfo, attacker and victim, and scales the DamageInfo's damage down by a
 * fraction. That fraction grows with stack count but levels off.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using evraRo.Utils;

namespace evraRo.Items {
    class TaintedWill : ItemBase
    {
        public override string ItemName => "Tainted Will";

        public override string ItemLangTokenName => "TaintedWill";

        public override string ItemPickupDesc => "apply blot when hit";

        public override string ItemFullDescription => ConfigManager.taintedWillValues.Description;

        public override string ItemLore => "hey why won't this bracelet come off";

        public override ItemTier Tier => ItemTier.Tier1;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/taintedwill/TaintedWill.prefab";

        public override string ItemIconPath => "Assets/items/taintedwill/TaintedWill.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {
            BeltetroExtraEvents.BeforeDamageTaken += BeltetroExtraEvents_BeforeDamageTaken;
        }

        public override void Init() {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
        }

        private void BeltetroExtraEvents_BeforeDamageTaken(DamageInfo damageInfo, CharacterBody attackerBody, CharacterBody victimBody) {
            // The Blot check is on the attacker, not the victim, so only hits from Blot-marked
            // attackers are reduced.
            if (attackerBody && victimBody.inventory && (GetCount(victimBody) > 0) && attackerBody.HasBuff(Main.BuffDict["Blot"])) {
                // The reduction is 0.05n/(0.1n + 1) for n stacks. One stack gives about 4.5% and
                // ten give 25%, and the value approaches 50% without reaching it.
                float buffDamage = 0.05f * GetCount(victimBody) / (0.1f * GetCount(victimBody) + 1);
                damageInfo.damage *= (1 - buffDamage);
            }
        }
    }
}

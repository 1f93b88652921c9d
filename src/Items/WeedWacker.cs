/*
 * Uncommon item whose holder gains one WeedHitBuff stack on the server for each proc-capable hit
 * it lands. This handler only counts hits through that buff. The bonus damage and the per-stage
 * growth named in the pickup text are not computed here.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using evraRo.Utils;

namespace evraRo.Items {
    class WeedWacker : ItemBase
    {
        public override string ItemName => "Weed Wacker";

        public override string ItemLangTokenName => "WeedWacker";

        public override string ItemPickupDesc => "every three hits deal bonus damage, each time this occurs increase the damage until the next stage";

        public override string ItemFullDescription => ConfigManager.weedWackerValues.Description;

        public override string ItemLore => "mow 'em down";

        public override ItemTier Tier => ItemTier.Tier2;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/weedwacker/WeedWacker.prefab";

        public override string ItemIconPath => "Assets/items/weedwacker/WeedWacker.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {
        }

        public override void Init() {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
            // The damage handler is subscribed after registration because Hooks is empty.
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report) {
            // Zero-coefficient hits, such as Blot ticks or Telescopic Sight's follow-up damage,
            // are not counted.
            if (report.damageInfo.procCoefficient == 0 || report.damageInfo.rejected) return;

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            // The stack added does not depend on how many of the item are held. Any count above
            // zero adds exactly one per hit.
            if (attackerBody && victimBody.healthComponent && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                // Buff changes happen only on the server, so on clients the handler has no effect.
                if(NetworkServer.active)
                    attackerBody.AddBuff(Main.BuffDict["WeedHitBuff"]);
            }
        }
    }
}

/*
 * Common item that gives each proc-capable hit by its holder a luck-adjusted chance to put one
 * Blot stack on the target. The Blot buff then turns those stacks into bonus damage on later hits.
 * The chance is a flat configured value that does not grow with stack count, and only the server
 * applies the buff.
 */
using evraRo.Base_Classes;
using Main = evraRo.Main;
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using evraRo.Utils;

namespace evraRo.Items {
    class ShatteredBlade : ItemBase
    {
        public override string ItemName => "Shattered Blade";

        public override string ItemLangTokenName => "ShatteredBlade";

        public override string ItemPickupDesc => "chance to apply blot on hit";

        public override string ItemFullDescription => ConfigManager.shatteredBladeValues.Description;

        public override string ItemLore => "oops, i hope no one notices i broke the merchandise";

        public override ItemTier Tier => ItemTier.Tier1;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/shatteredblade/ShatteredBlade.prefab";

        public override string ItemIconPath => "Assets/items/shatteredblade/ShatteredBlade.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules() {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict(null);

            return rules;
        }

        public override void Hooks() {      //nothin
        }

        public override void Init() {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
            // The damage handler is subscribed here because Hooks is empty, after the display
            // rules, text and item definition are created.
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report) {
            // Zero-coefficient hits, including Blot's own damage, are skipped, so Blot damage
            // cannot roll for more Blot.
            if (report.damageInfo.procCoefficient == 0 || report.damageInfo.rejected) return;

            CharacterBody attackerBody = report.attackerBody;
            CharacterBody victimBody = report.victimBody;

            if (attackerBody && victimBody && attackerBody.inventory && (GetCount(attackerBody) > 0)) {
                // The roll runs on every qualifying hit, but only a success on the server adds the
                // stack.
                bool roll = Util.CheckRoll(ConfigManager.shatteredBladeValues.GetFloat("blotChance"), attackerBody.master);
                if (roll && NetworkServer.active) {
                    victimBody.AddBuff(Main.BuffDict["Blot"]);
                }
            }
        }
    }
}

/*
 * Legendary item that gives the attacker one stack of a hit-counting buff for each qualifying hit
 * it lands. Init subscribes the damage handler directly and leaves Hooks empty. Hits with a zero
 * proc coefficient add nothing, and neither do rejected hits.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using UnityEngine.Networking;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;
using Newtonsoft.Json.Linq;

namespace evraRo.Items
{
    class EternalDread : ItemBase
    {
        public override string ItemName => "Eternal Dread";

        public override string ItemLangTokenName => "EternalDread";

        public override string ItemPickupDesc => "apply blot and heal every 3 hits";

        public override string ItemFullDescription => ConfigManager.eternalDreadValues.Description;

        public override string ItemLore => "";

        public override ItemTier Tier => ItemTier.Tier3;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/eternaldread/EternalDread.prefab";

        public override string ItemIconPath => "Assets/items/eternaldread/EternalDread.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        {
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            ItemDisplayRuleDict rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
        }

        public override void Init()
        {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();

            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            //exits the function if the damage didnt happen
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected) { return; }
            else
            {
                //if everything has happened
                CharacterBody attackerBody = report.attackerBody;
                CharacterBody victimBody = report.victimBody;
                // Holding more copies does not change the amount. One stack is added per hit
                // whenever at least one copy is held.
                if (attackerBody && victimBody && victimBody.healthComponent && attackerBody.inventory && GetCount(attackerBody) > 0)
                {
                    // Buff changes are made only where the network server is active.
                    if (NetworkServer.active)
                    {
                        attackerBody.AddBuff(Main.BuffDict["DreadHitBuff"]);
                    }
                }
            }
        }
    }
}

/*
 * Legendary item that gives its holder one buff stack for each whole percent of maximum health
 * lost to a single hit. The handler reacts to server damage events and adds the stacks one at a
 * time. Stack count of the item does not change how many buff stacks a hit gives.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;
using UnityEngine.Networking;

namespace evraRo.Items
{
    class DevouringJar : ItemBase
    {
        public override string ItemName => "Devouring Jar";

        public override string ItemLangTokenName => "DevouringJar";

        public override string ItemPickupDesc => "build up buff stacks to gain armor and apply blot at 100 stacks";

        public override string ItemFullDescription => ConfigManager.devouringJarValues.Description;

        public override string ItemLore => "hey look, there's a little dude in this jar, he just eats everything i put in there\nhis name is Zar";

        public override ItemTier Tier => ItemTier.Tier3;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Utility, ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/devouringjar/DevouringJar.prefab";

        public override string ItemIconPath => "Assets/items/devouringjar/DevouringJar.png";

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
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }

        public override void Init()
        {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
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
                // No attacker body is required, so damage without an attacker still builds stacks.
                if (victimBody && victimBody.healthComponent && victimBody.inventory && GetCount(victimBody) > 0)
                {
                    // Example: 150 damage against 1000 max health gives floor(15) = 15 stacks. Any
                    // hit below 1% of max health gives none.
                    int stackAmount = Mathf.FloorToInt(report.damageDealt / victimBody.maxHealth * 100);
                    // Buffs are added only where the network server is active.
                    if (NetworkServer.active)
                    {
                        // AddBuff adds a single stack per call, so the loop repeats it stackAmount
                        // times.
                        for (int i = 0; i < stackAmount; i++)
                        {
                            victimBody.AddBuff(Main.BuffDict["DevouringJarBuff"]);
                        }
                    }
                }
            }
        }
    }
}

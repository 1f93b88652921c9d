/*
 * Lunar item that, on each kill, moves one of four stat bonuses of its holder up or down by a
 * configured amount. A tracker holding four running totals is put on every inventory's object when
 * a body starts. The death hook changes one total and marks stats dirty, and the stat hook adds
 * the totals to the holder's multipliers. Totals build with no cap in either direction, so a bonus
 * can turn negative.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;
using Newtonsoft.Json.Linq;
using static R2API.RecalculateStatsAPI;

namespace evraRo.Items
{
    class BloodyPillow : ItemBase
    {
        public override string ItemName => "Bloody Pillow";

        public override string ItemLangTokenName => "BloodyPillow";

        public override string ItemPickupDesc => "when killing an enemy randomly gain or lose attack, health, attack speed, or speed.";

        public override string ItemFullDescription => ConfigManager.bloodyPillowValues.Description;

        public override string ItemLore => "we all feel shame, the levels of shame vary though. somtimes by a lot and i mean A LOT.";

        public override ItemTier Tier => ItemTier.Lunar;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.SprintRelated };

        public override string ItemModelPath => "Assets/items/bloodypillow/BloodyPillow.prefab";

        public override string ItemIconPath => "Assets/items/bloodypillow/BloodyPillow.png";

        public override ItemDisplayRuleDict CreateItemDisplayRules()
        { 
            ItemBodyModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            ItemDisplay display = ItemBodyModelPrefab.AddComponent<ItemDisplay>();
            display.rendererInfos = ItemHelper.ItemDisplaySetup(ItemBodyModelPrefab);

            // Returned empty, so the item defines no placement rules on any character model.
            ItemDisplayRuleDict rules = new ItemDisplayRuleDict();

            return rules;
        }

        public override void Hooks()
        {
            CharacterBody.onBodyStartGlobal += CharacterBody_onBodyStartGlobal;
            GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            GlobalEventManager.onCharacterDeathGlobal += GlobalEventManager_onCharacterDeathGlobal;
        }

        public override void Init()
        {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
        }

        //adds a component to every newly spawned body cause easier to track stuff and more modular for possible modded cases 
        private void CharacterBody_onBodyStartGlobal(CharacterBody body)
        {
            // Bodies without an inventory never get a tracker, which is why both hooks below check
            // for its presence.
            if (body.inventory)
            {
                body.inventory.gameObject.AddComponent<BloodyPillowTracker>();
            }
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, StatHookEventArgs args)
        {
            if (sender.inventory && GetCount(sender) > 0)
            {
                BloodyPillowTracker pillow = sender.inventory.GetComponent<BloodyPillowTracker>();
                if (pillow)
                {
                    // Slot order is fixed: 0 damage, 1 health, 2 move speed, 3 attack speed, the
                    // same four slots the death hook picks from. Example: two lucky kills on slot
                    // 0 with percentStat 0.1 add 0.2 to damageMultAdd.
                    args.damageMultAdd += pillow.pillowStats[0];
                    args.healthMultAdd += pillow.pillowStats[1];
                    args.moveSpeedMultAdd += pillow.pillowStats[2];
                    args.attackSpeedMultAdd += pillow.pillowStats[3];
                }
            }
        }

        private void GlobalEventManager_onCharacterDeathGlobal(DamageReport report)
        {
            //exits the function if the damage didnt happen
            if (report.damageInfo.procCoefficient == 0f || report.damageInfo.rejected) { return; }
            else
            {
                //if everything has happened
                CharacterBody attackerBody = report.attackerBody;
                if (attackerBody && attackerBody.inventory && GetCount(attackerBody) > 0)
                {
                    BloodyPillowTracker pillowTracker = attackerBody.inventory.GetComponent<BloodyPillowTracker>();
                    if (pillowTracker)
                    {
                        // The integer overload excludes the upper bound, so stat is 0 to 3.
                        int stat = UnityEngine.Random.Range(0, 4);
                        // A roll at 50 decides gain or loss. The amount is the same either way and
                        // only its sign changes.
                        bool good = Util.CheckRoll(50, attackerBody.master);
                        pillowTracker.pillowStats[stat] += good ? ConfigManager.bloodyPillowValues.GetFloat("percentStat") : ConfigManager.bloodyPillowValues.GetFloat("percentStat") * -1;
                        // Without this, the new total would not apply until something else
                        // triggered a stat recalculation.
                        attackerBody.MarkAllStatsDirty();
                    }
                }
            }
        }
    }

    class BloodyPillowTracker : MonoBehaviour
    {
        public float[] pillowStats = new float[4];
    }
}

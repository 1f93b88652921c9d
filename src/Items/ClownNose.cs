/*
 * Lunar item that raises the holder's damage, and calls Application.Quit once a player holding it
 * is hit by enough distinct attackers within a timed window. Each new attacker is added to a
 * per-inventory tracker and restarts the window. The tracker counts down in FixedUpdate and clears
 * its list when the window ends. While the window is open, it also compares the list size with the
 * configured threshold on every tick.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;
using System.Collections.Generic;
using static R2API.RecalculateStatsAPI;
using UnityEngine.Networking;

namespace evraRo.Items
{
    class ClownNose : ItemBase
    {
        public override string ItemName => "Clown Nose";

        public override string ItemLangTokenName => "ClownNose";

        public override string ItemPickupDesc => "increase attack by a lot BUT if you take damage from multiple enemies in a short time the game crashes";

        public override string ItemFullDescription => ConfigManager.clownNoseValues.Description;

        public override string ItemLore => "i swear it's funny";

        public override ItemTier Tier => ItemTier.Lunar;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage };

        public override string ItemModelPath => "Assets/items/clownnose/ClownNose.prefab";

        public override string ItemIconPath => "Assets/items/clownnose/ClownNose.png";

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
            CharacterBody.onBodyStartGlobal += CharacterBody_onBodyStartGlobal;
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
            GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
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
            if (body.inventory)
            {
                body.inventory.gameObject.AddComponent<ClownNoseTracker>();
            }
        }

        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, StatHookEventArgs args)
        {
            if (sender.inventory && GetCount(sender) > 0)
            {
                // Example: percentDamage 1 and percentDamageStack 0.5 with 3 stacks add 1 + 0.5 ×
                // 2 = 2.
                args.damageMultAdd += ConfigManager.clownNoseValues.GetFloat("percentDamage") + ConfigManager.clownNoseValues.GetFloat("percentDamageStack") * (GetCount(sender) - 1);
            }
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
                // Only player-controlled victims carrying the item are tracked. Hits without an
                // attacker body are ignored.
                if (attackerBody && victimBody && victimBody.isPlayerControlled && victimBody.inventory && GetCount(victimBody) > 0)
                {
                    ClownNoseTracker tracker = victimBody.inventory.GetComponent<ClownNoseTracker>();
                    // A repeat hit from an attacker already in the list changes nothing, so it
                    // does not extend the window.
                    if (tracker && !tracker.sources.Contains(attackerBody))
                    {
                        tracker.sources.Add(attackerBody);
                        // Every new source restarts the full window, so sources only need to
                        // arrive within that span of one another. Example: with a 2 s window and a
                        // threshold of 3, hits from A at 0 s, B at 1.5 s and C at 3 s count as
                        // three.
                        tracker.timeLeft = ConfigManager.clownNoseValues.GetFloat("damageSourcesTime") + ConfigManager.clownNoseValues.GetFloat("damageSourcesTimeStack") * (GetCount(victimBody) - 1);
                        if (NetworkServer.active)
                        {
                            // The debuff's duration is set to the window that was just started.
                            victimBody.AddTimedBuff(Main.BuffDict["ClownNoseDebuff"], tracker.timeLeft);
                        }
                    }
                }
            }
        }
    }

    class ClownNoseTracker : MonoBehaviour
    {
        /// <summary>
        /// Zero means no window is open, and FixedUpdate then does nothing.
        /// </summary>
        public float timeLeft = 0f;
        public List<CharacterBody> sources = new List<CharacterBody>();
        public TeamIndex team;

        private void FixedUpdate()
        {
            if (timeLeft > 0f)
            {
                timeLeft -= Time.fixedDeltaTime;
                // The list is cleared before the threshold test, so the tick that closes the
                // window never triggers the quit.
                if (timeLeft <= 0f)
                {
                    sources.Clear();
                }
                // Checked on each physics tick while the window is open, so reaching the threshold
                // takes effect on the first tick after the deciding hit.
                if (sources.Count >= ConfigManager.clownNoseValues.GetInt("damageSources"))
                {
                    Application.Quit();
                }
            }
        }
    }
}

/*
 * Lunar item that triggers when its holder is hurt by a member of another team. A share of that
 * damage is dealt to each nearby teammate, and the holder gains one timed buff stack per teammate
 * hit. Before the search runs, the attack and speed amounts, scaled by stack count, are written to
 * a per-inventory tracker. The search radius also grows with stacks.
 */
using System.Collections.Generic;
using RoR2;
using evraRo.Base_Classes;
using evraRo.Utils;
using UnityEngine;
using UnityEngine.Networking;

namespace evraRo.Items
{
    class ContractOfCommand : ItemBase
    {
        public override string ItemName => "Contract of Command";

        public override string ItemLangTokenName => "ContractOfCommand";

        public override string ItemPickupDesc => "on taking damage deal damage to nearby allies, gain damage and speed for a few seconds based on number of nearby alies";

        public override string ItemFullDescription => ConfigManager.contractOfCommandValues.Description;

        public override string ItemLore => "a true commander is contractually obligated to fight for a cause that they believe in because it pays good money";

        public override ItemTier Tier => ItemTier.Lunar;

        public override ItemTag[] ItemTags => new ItemTag[] { ItemTag.Damage, ItemTag.Utility };

        public override string ItemModelPath => "Assets/items/contractofcommand/ContractOfCommand.prefab";

        public override string ItemIconPath => "Assets/items/contractofcommand/ContractOfCommand.png";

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
        }

        public override void Init()
        {
            CreateItemDisplayRules();
            CreateLang();
            CreateItem();
            Hooks();
        }

        private void CharacterBody_onBodyStartGlobal(CharacterBody body)
        {
            if (body.inventory)
            {
                // Trackers are only added to bodies that have an inventory. The handler skips
                // holders without one.
                body.inventory.gameObject.AddComponent<ContractOfCommandTracker>();
            }
        }

        private void GlobalEventManager_onServerDamageDealt(DamageReport report)
        {
            //exits the function if the damage didnt happen
            if (report.damageInfo.rejected) { return; }
            else
            {
                //if everything has happened
                CharacterBody attackerBody = report.attackerBody;
                CharacterBody victimBody = report.victimBody;
                // The team check matters for the hits this method deals itself. Their attacker is
                // the holder, who is on the allies' team, so a teammate who also holds the item
                // does not set off a chain reaction.
                if (attackerBody && victimBody && victimBody.inventory && GetCount(victimBody) > 0 && attackerBody.teamComponent.teamIndex != victimBody.teamComponent.teamIndex)
                {
                    ContractOfCommandTracker tracker = victimBody.inventory.gameObject.GetComponent<ContractOfCommandTracker>();
                    if (tracker)
                    {
                        // Stored on the tracker and scaled by stack count. ContractBuff reads
                        // them for each of its stacks.
                        tracker.attack = ConfigManager.contractOfCommandValues.GetFloat("attackGain") * GetCount(victimBody);
                        tracker.speed = ConfigManager.contractOfCommandValues.GetFloat("speedGain") * GetCount(victimBody);

                        TeamMask mask = new TeamMask();
                        // The mask holds only the holder's team, so the search finds allies, and
                        // the holder too, who is excluded below.
                        mask.AddTeam(victimBody.teamComponent.teamIndex);

                        // Example: radius 10 with 3 stacks searches 30 units around the holder's
                        // core position.
                        HurtBox[] hurtBoxResults = new SphereSearch
                        {
                            radius = ConfigManager.contractOfCommandValues.GetFloat("radius") * GetCount(victimBody),
                            origin = victimBody.corePosition,
                            queryTriggerInteraction = QueryTriggerInteraction.Collide,
                            mask = LayerIndex.entityPrecise.mask
                        }.RefreshCandidates().FilterCandidatesByDistinctHurtBoxEntities().FilterCandidatesByHurtBoxTeam(mask).GetHurtBoxes();

                        List<HealthComponent> alreadyHit = new List<HealthComponent>();

                        foreach (HurtBox hurtBox in hurtBoxResults)
                        {
                            // Each health component is damaged at most once per trigger, and the
                            // holder's own is always skipped.
                            if (!alreadyHit.Contains(hurtBox.healthComponent) && hurtBox.healthComponent != victimBody.healthComponent)
                            {
                                alreadyHit.Add(hurtBox.healthComponent);
                                DamageInfo info = new DamageInfo();
                                // The allies take a fraction of the damage the holder took, not of
                                // the raw incoming damage.
                                info.damage = report.damageDealt * ConfigManager.contractOfCommandValues.GetFloat("allyDamage");
                                info.attacker = victimBody.gameObject;
                                // With a zero proc coefficient, this hit triggers no on-hit item
                                // effects.
                                info.procCoefficient = 0f;
                                info.procChainMask = default(ProcChainMask);
                                info.crit = false;
                                info.position = hurtBox.transform.position;
                                info.damageColorIndex = DamageColorIndex.Bleed;
                                info.inflictor = victimBody.gameObject;
                                info.damageType = DamageType.Generic;
                                hurtBox.healthComponent.TakeDamage(info);
                                if (NetworkServer.active)
                                {
                                    // One stack is added per ally hit, all with the same duration.
                                    // With no allies nearby, no buff is gained, though the tracker
                                    // values were still updated.
                                    victimBody.AddTimedBuff(Main.BuffDict["ContractBuff"], timer);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Duration in seconds of each buff stack added above.
        /// </summary>
        private float timer = 5;
    }

    class ContractOfCommandTracker : MonoBehaviour
    {
        public float attack = 0f;
        public float speed = 0f;
    }
}

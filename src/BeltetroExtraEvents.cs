/*
 * Raises one static event on the server for each incoming hit on any object with a
 * HealthComponent, passing the damage info along with the attacker's and victim's bodies. Init
 * hooks HealthComponent.Awake so each such object gets a receiver component. The receiver caches
 * its body in Start and forwards each hit to whatever handlers are subscribed.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using Mono.Cecil.Cil;
using BepInEx.Bootstrap;

namespace evraRo
{
    class BeltetroExtraEvents
    {
        public delegate void BeltetroDamageEventHandler(DamageInfo damageInfo, CharacterBody attackerBody, CharacterBody victimBody);
        /// <summary>
        /// Static, so a single subscription covers the hits of every receiver component at once.
        /// </summary>
        public static event BeltetroDamageEventHandler BeforeDamageTaken;

        public static void Init()
        {
            On.RoR2.HealthComponent.Awake += HealthComponent_Awake;
        }

        /// <summary>
        /// Every HealthComponent gets an BeltetroDamageEvents component, added before the original
        /// Awake runs.
        /// </summary>
        private static void HealthComponent_Awake(On.RoR2.HealthComponent.orig_Awake orig, HealthComponent self)
        {
            self.gameObject.AddComponent<BeltetroDamageEvents>();
            orig(self);
        }

        public class BeltetroDamageEvents : MonoBehaviour, IOnIncomingDamageServerReceiver
        {
            public HealthComponent healthComponent;
            public CharacterBody victimBody;

            public void Start()
            {
                healthComponent = GetComponent<HealthComponent>();
                // Without a HealthComponent there is nothing to receive hits from, so the
                // component removes itself.
                if (!healthComponent) { Destroy(this); }
                else
                {
                    victimBody = healthComponent.body;
                }
            }

            public void OnIncomingDamageServer(DamageInfo damageInfo)
            {
                // Stays null when the hit has no attacker, or when the attacker object has no
                // CharacterBody, so handlers must accept a null attacker.
                CharacterBody attackerBody = null;
                if (damageInfo.attacker)
                {
                    attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                }

                // Skipped when nobody has subscribed, since invoking a null event would throw.
                if (BeforeDamageTaken != null)
                {
                    BeforeDamageTaken(damageInfo, attackerBody, victimBody);
                }
            }
        }
    }
}

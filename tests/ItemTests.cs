/*
 * Drives each item through the example's text commands on the one shared, loaded game: spawn
 * bodies at spread-out positions, give items, trade hits, wait for fixed steps, then read the
 * printed lines or the bodies' stats. The game and its bodies persist between tests, so every test
 * uses body names of its own. Bodies spawned without extra numbers start at health 100/100, damage
 * 10, moveSpeed 7, attackSpeed 1 and armor 0, so the expected numbers below are read against
 * those. The test that closes the game runs in a process of its own.
 */
using System.Linq;
using RoR2;
using UnityEngine;
using Xunit;
using static Tests.Loaded;

namespace Tests
{
    /// <summary>Each item's job, played through the example's commands on the loaded plug-in.</summary>
    public class ItemTests
    {
        /// <summary>
        /// Single fails the test if no body or more than one has the name, so a name reused
        /// anywhere in the shared game would break every lookup of it.
        /// </summary>
        private static CharacterBody Body(string name) => Object.FindObjectsOfType<CharacterBody>().Single(body => body.name == name);

        [Fact]
        public void BloodyPillowKillMovesOneStatByFivePercent()
        {
            // The victim has 10 health, so the 20 hit kills it; the stats are read after one 0.02
            // s fixed step.
            Play("spawn pillow player 1000", "spawn pillowVictim monster 1005 10", "give pillow BloodyPillow", "hit pillow pillowVictim 20", "wait 0.02");
            CharacterBody body = Body("pillow");
            // Each stat divided by its base (10 damage, 100 max health, 7 moveSpeed, 1
            // attackSpeed): exactly three must stay at 1 and one must be 1.05 or 0.95.
            float[] ratios = { body.damage / 10f, body.maxHealth / 100f, body.moveSpeed / 7f, body.attackSpeed / 1f };
            Assert.Equal(3, ratios.Count(ratio => ratio == 1f));
            Assert.Single(ratios, ratio => System.Math.Abs(ratio - 1.05f) < 1e-4 || System.Math.Abs(ratio - 0.95f) < 1e-4);
        }

        [Fact]
        public void ClownNoseAddsDamagePerStack()
        {
            // From base damage 10, one nose gives 110 (+1000%) and a second brings it to 160, so
            // each extra stack adds 500%.
            Assert.Contains("damage 110,", Play("spawn clown player 1100", "give clown ClownNose", "show clown"));
            Assert.Contains("damage 160,", Play("give clown ClownNose", "show clown"));
        }

        [Fact]
        public void CompanyShieldGeneratorGivesBarrierOnlyForTargetsAtMaxHealth()
        {
            // The first hit lands on a victim at 100/100 and the second on one at 50/100, so the
            // whole barrier of 20 comes from the first hit.
            string output = Play("spawn shield player 1200", "spawn shieldVictim monster 1205", "give shield CompanyShieldGenerator 2", "hit shield shieldVictim 50", "hit shield shieldVictim 10", "show shield");
            Assert.Contains("barrier 20,", output);
        }

        [Fact]
        public void ContractOfCommandPassesEnemyDamageToAlliesInRangeAndBuffsPerAlly()
        {
            // From boss at 5000 the allies stand 5, 8 and 15 away; only the first two are expected
            // in range.
            Play("spawn boss player 5000", "spawn near1 ally 5005", "spawn near2 ally 4992", "spawn far ally 5015", "spawn foe monster 5003", "give boss ContractOfCommand");
            string output = Play("hit foe boss 40", "show boss");
            Assert.Contains("near1 took 20 from boss", output);
            Assert.Contains("near2 took 20 from boss", output);
            Assert.DoesNotContain("far took", output);
            // Two allies in range give ContractBuff 2, and damage and moveSpeed go from 10 and 7
            // to 20 and 14.
            Assert.Contains("damage 20, moveSpeed 14, attackSpeed 1, armor 0; buffs: ContractBuff 2;", output);
            // After 5.1 s the buff is gone, and a hit from an ally rather than an enemy is not
            // passed on.
            Assert.Contains("buffs: none;", Play("wait 5.1", "show boss"));
            Assert.DoesNotContain("from boss", Play("hit near1 boss 10"));
        }

        [Fact]
        public void DevouringJarBuildsStacksThenSpendsThemOnBlot()
        {
            // Barrier from the shield generator keeps the holder alive through 100% of its health.
            Play("spawn jar player 1300 1000", "spawn jarFoe monster 1305 100000", "give jar DevouringJar", "give jar CompanyShieldGenerator 10", "hit jar jarFoe 500");
            // Two 500 hits on the 1000-health holder bring the jar to 100 stacks, shown as 100
            // armor.
            Assert.Contains("armor 100; buffs: DevouringJarBuff 100;", Play("hit jarFoe jar 500", "hit jarFoe jar 500", "show jar"));
            // The holder's next hit spends every stack, and the target is left with 50 Blot, half
            // of the 100.
            Assert.Contains("armor 0; buffs: none;", Play("hit jar jarFoe 10", "show jar"));
            Assert.Contains("buffs: Blot 50;", Play("show jarFoe"));
        }

        [Fact]
        public void EternalDreadEveryThirdProcHitAppliesBlotAndHeals()
        {
            Play("spawn dread player 1400", "spawn dreadFoe monster 1405 1000", "give dread EternalDread", "hit dreadFoe dread 20");
            // The proc-0 hit in the middle does not count, so three hits leave only 2 stacks.
            Assert.Contains("buffs: DreadHitBuff 2;", Play("hit dread dreadFoe 10", "hit dread dreadFoe 10 0", "hit dread dreadFoe 10", "show dread"));
            // The next counted hit is the third: the stacks are spent and health goes from 80 to
            // 85.
            Assert.Contains("dread: health 85/100, barrier 0, damage 10, moveSpeed 7, attackSpeed 1, armor 0; buffs: none;", Play("hit dread dreadFoe 10", "show dread"));
            Assert.Contains("buffs: Blot 10;", Play("show dreadFoe"));
        }

        [Fact]
        public void PrettyStopwatchBuildsSpeedThenSpendsItOnBonusDamage()
        {
            Play("spawn watch player 1500", "spawn watchFoe monster 1505 1000", "give watch PrettyStopwatch");
            // After 9.5 s the holder has 3 stacks and moveSpeed 8.05, which is 7 × 1.15, so 5% per
            // stack.
            Assert.Contains("moveSpeed 8.05, attackSpeed 1, armor 0; buffs: PrettyTimeBuff 3;", Play("wait 9.5", "show watch"));
            // The hit spends the stacks: a 9.66 damage line from the holder appears and moveSpeed
            // falls back to 7.
            string output = Play("hit watch watchFoe 10", "show watch");
            Assert.Contains("watchFoe took 9.66 from watch", output);
            Assert.Contains("moveSpeed 7, attackSpeed 1, armor 0; buffs: none;", output);
        }

        [Fact]
        public void QuantumBonsaiTreeHealsWhenTheHitIsHardEnough()
        {
            // 960 against a damage stat of 10 is 9500% over it: 5% + 95% makes the roll certain.
            Play("spawn bonsai player 1600", "spawn bonsaiFoe monster 1605 100000", "give bonsai QuantumBonsaiTree", "hit bonsaiFoe bonsai 50");
            // The foe's 50 hit leaves the holder at 50/100; after its own 960 hit it shows 80/100.
            Assert.Contains("bonsai: health 80/100", Play("hit bonsai bonsaiFoe 960", "show bonsai"));
        }

        [Fact]
        public void RelentlessMaliceGivesTimedAttackSpeedOnBlotCarriersByMissingHealth()
        {
            Play("spawn malice player 1700", "spawn spear player 1690", "spawn maliceFoe monster 1705 1000", "give malice RelentlessMalice", "give spear TwilightSpear");
            // The foe has no Blot yet, so the holder's hit gives no stacks.
            Assert.Contains("buffs: none;", Play("hit malice maliceFoe 10", "show malice"));
            // The spear blots the foe while it is at full health, and the foe's 50 hit leaves the
            // holder with half its health missing.
            Play("hit spear maliceFoe 10", "hit maliceFoe malice 50");
            // Half health missing gives 6 stacks and attackSpeed 1.24, 0.04 per stack; they are
            // gone after 3.1 s.
            Assert.Contains("attackSpeed 1.24, armor 0; buffs: RelentlessMaliceBuff 6;", Play("hit malice maliceFoe 10", "show malice"));
            Assert.Contains("attackSpeed 1, armor 0; buffs: none;", Play("wait 3.1", "show malice"));
        }

        [Fact]
        public void ShatteredBladeAppliesBlotOnAboutOneHitInFive()
        {
            Play("spawn blade player 1800", "spawn bladeFoe monster 1805 100000000", "give blade ShatteredBlade");
            // At the default 20% chance, 300 one-damage hits average 60 Blot; the range 30 to 90
            // leaves room for the rolls, and the foe is too tough to die.
            Play(Enumerable.Repeat("hit blade bladeFoe 1", 300).ToArray());
            Assert.InRange(Body("bladeFoe").GetBuffCount(evraRo.Main.BuffDict["Blot"]), 30, 90);
        }

        [Fact]
        public void TaintedWillCutsHitsFromBlotCarriers()
        {
            Play("spawn will player 1900", "spawn willSpear player 1895", "spawn willFoe monster 1905 1000", "give will TaintedWill", "give willSpear TwilightSpear");
            // A foe without Blot hits for the full 10; once the spear blots it, the same hit comes
            // in as 9.55.
            Assert.Contains("will took 10 from willFoe", Play("hit willFoe will 10"));
            Assert.Contains("will took 9.55 from willFoe", Play("hit willSpear willFoe 10", "hit willFoe will 10"));
        }

        [Fact]
        public void TelescopicSightAddsDamagePerWholeIntervalOfDistance()
        {
            Play("spawn scope player 2000", "spawn scopeFar monster 2045 1000", "spawn scopeNear monster 2010 1000", "give scope TelescopicSight");
            // scopeFar, 45 away, yields an 8 damage line beside the hit; scopeNear, 10 away,
            // yields only its own 20 hit, as the exact match shows.
            Assert.Contains("scopeFar took 8 from scope", Play("hit scope scopeFar 20"));
            Assert.Equal("scopeNear took 20 from scope", Play("hit scope scopeNear 20").Trim());
        }

        [Fact]
        public void TwilightSpearAppliesBlotOnlyAboveHalfHealth()
        {
            // With 2 spears the 50 hit on a full-health foe gives Blot 2; the 1 hit on a foe at
            // exactly half health adds none.
            Play("spawn twilight player 2100", "spawn twilightFoe monster 2105", "give twilight TwilightSpear 2", "hit twilight twilightFoe 50", "hit twilight twilightFoe 1");
            Assert.Contains("buffs: Blot 2;", Play("show twilightFoe"));
        }

        [Fact]
        public void WeedWackerEveryFifthProcHitDealsGrowingBonusDamage()
        {
            Play("spawn weed player 2200", "spawn weedFoe monster 2205 1000", "give weed WeedWacker");
            // Bonus damage comes on each fifth proc hit: 20 on the fifth, none on the next four
            // (no line with "took 2"), then 22 on the tenth, 2 more as the config's damage
            // increase sets.
            Assert.Contains("weedFoe took 20 from weed", Play(Enumerable.Repeat("hit weed weedFoe 1", 5).ToArray()));
            Assert.DoesNotContain("took 2", Play(Enumerable.Repeat("hit weed weedFoe 1", 4).ToArray()));
            Assert.Contains("weedFoe took 22 from weed", Play("hit weed weedFoe 1"));
        }

        [Fact]
        public void BlotDealsDamagePerStackByBaseDamageAndProc()
        {
            // Five spears put Blot 5 on the foe with the blotter's first hit; striker has damage
            // 20, the blotter 10.
            Play("spawn blotter player 2300", "spawn striker player 2305 100 20", "spawn blotFoe monster 2303 1000", "give blotter TwilightSpear 5", "hit blotter blotFoe 1");
            // Blot's damage shows with no attacker ("-"): 40 at proc 1, 20 at proc 0.5, 5 for a
            // hit with no attacker, and none at proc 0.
            Assert.Contains("blotFoe took 40 from -", Play("hit striker blotFoe 1"));
            Assert.Contains("blotFoe took 20 from -", Play("hit striker blotFoe 1 0.5"));
            Assert.Contains("blotFoe took 5 from -", Play("hit - blotFoe 1"));
            Assert.Equal("blotFoe took 1 from striker", Play("hit striker blotFoe 1 0").Trim());
        }

        /// <summary>
        /// Marks every incoming hit rejected, so the test can check that items ignore such hits.
        /// </summary>
        private class Rejecter : MonoBehaviour, IOnIncomingDamageServerReceiver
        {
            public void OnIncomingDamageServer(DamageInfo damageInfo) => damageInfo.rejected = true;
        }

        [Fact]
        public void ProcZeroAndRejectedHitsSetOffNoItem()
        {
            // calmFoe holds a Devouring Jar and calm five on-hit items, so any trigger would show
            // as a stat, buff, barrier or extra damage line.
            Play("spawn calm player 2400", "spawn calmFoe monster 2430", "give calmFoe DevouringJar",
                "give calm TwilightSpear", "give calm TelescopicSight", "give calm CompanyShieldGenerator", "give calm EternalDread", "give calm WeedWacker");
            Assert.Equal("calmFoe took 50 from calm", Play("hit calm calmFoe 50 0").Trim());
            Assert.Contains("barrier 0, damage 10, moveSpeed 7, attackSpeed 1, armor 0; buffs: none;", Play("show calm"));
            Assert.Contains("calmFoe: health 50/100, barrier 0, damage 10, moveSpeed 7, attackSpeed 1, armor 0; buffs: none;", Play("show calmFoe"));
            // AddComponent puts the receiver on the foe's object at once, before the next hit.
            Body("calmFoe").gameObject.AddComponent<Rejecter>();
            // A rejected hit prints nothing, and both bodies keep their stats, calmFoe still at
            // 50/100.
            Assert.Equal("", Play("hit calm calmFoe 10"));
            Assert.Contains("calmFoe: health 50/100, barrier 0, damage 10, moveSpeed 7, attackSpeed 1, armor 0; buffs: none;", Play("show calm", "show calmFoe"));
        }

        [Fact]
        public void ClownNoseClosesTheGameOnlyAtTheThirdDifferentAttackerInItsWindow()
        {
            // Closing ends the game, so this runs in a fresh process: a, b, a are only two
            // attackers; after 4.1 s the one-stack window has passed, and c, a make two again.
            string output = Example.Run(Example.NewFolder(), "load", "spawn clown player 0", "spawn a monster 5", "spawn b monster 6", "spawn c monster 7", "give clown ClownNose",
                "hit a clown 1", "hit b clown 1", "hit a clown 1", "wait 4.1", "hit c clown 1", "hit a clown 1", "wait 1", "show clown", "hit b clown 1", "wait 0.02", "show clown");
            // Five hits of 1 leave 95/100; b is then the third different attacker within 4 s, and
            // the output ends at "game closed", so the last wait and show print nothing.
            Assert.Contains("clown: health 95/100", output);
            Assert.EndsWith("clown took 1 from b\ngame closed\n", output);
        }
    }
}

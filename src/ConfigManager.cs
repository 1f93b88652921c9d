/*
 * Binds the mod's BepInEx config entries at startup and connects them to the item descriptions and
 * to each run's item pool. Init first binds one global custom-stats toggle. It then builds a
 * ConfigValues per item, whose description template and placeholder list refer to value names.
 * Next, for each item, it binds an enable flag and the tunable values under those same names. When
 * Risk of Options is enabled, every bool flag also gets a checkbox that writes back into its
 * entry. A global run hook then removes each disabled item from the run's available items.
 */
using BepInEx.Configuration;
using System.Collections.Generic;
using RoR2;
namespace evraRo
{
    public static class ConfigManager
    {
        /// <summary>
        /// Shared by every ConfigValues built below; while it is false their getters return each
        /// entry's bound default, so edited numbers in the config file have no effect on gameplay
        /// or descriptions.
        /// </summary>
        public static ConfigEntry<bool> customStatsOn;
        public static ConfigValues bloodyPillowValues;
        public static ConfigValues clownNoseValues;
        public static ConfigValues companyShieldGeneratorValues;
        public static ConfigValues contractOfCommandValues;
        public static ConfigValues devouringJarValues;
        public static ConfigValues eternalDreadValues;
        public static ConfigValues prettyStopwatchValues;
        public static ConfigValues quantumBonsaiTreeValues;
        public static ConfigValues relentlessMaliceValues;
        public static ConfigValues shatteredBladeValues;
        public static ConfigValues taintedWillValues;
        public static ConfigValues telescopicSightValues;
        public static ConfigValues twilightSpearValues;
        public static ConfigValues weedWackerValues;
        /// <summary>
        /// Keys must equal the keys of Main.ItemDict, because the run hook at the end looks each
        /// one up there. Add throws on a duplicate key, so Init can only succeed once per process.
        /// </summary>
        private static Dictionary<string, ConfigEntry<bool>> itemsEnabled = new Dictionary<string, ConfigEntry<bool>>();
        public static void Init(ConfigFile config)
        {
            // Risk of Options setup runs before any checkbox below is registered.
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.Init();
            }
            //Config Options Initiation
            customStatsOn = config.Bind<bool>("Items", "use custom stats", false, "you must enable this if you want to use custom config values for items");
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                // The callback stores the checkbox state in the same entry that every ConfigValues
                // reads, so flipping it changes which values the getters return.
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(customStatsOn, delegate (bool newValue)
                {
                    customStatsOn.Value = newValue;
                });
            }
            // Each placeholder has the form name.type*multiplier, and Description replaces every
            // occurrence of name in the template with value times multiplier. With the default
            // 0.05, percentStat becomes 0.05 × 100 and shows as 5 in both places.
            bloodyPillowValues = new ConfigValues(customStatsOn,
                "on killing an enemy there is a 50% chance of gaining or losing <style=cIsUtility>percentStat%</style><style=cStack>(+percentStat% per stack)</style> attack, health, attack speed, or speed. there is an equal chance for each to occur.",
                new string[] { "percentStat.float*100" });

            // Order matters because replacement is plain substring matching. percentDamageStack
            // must be replaced before percentDamage, and damageSourcesTimeStack before
            // damageSourcesTime before damageSources. Otherwise the shorter name would consume the
            // front of the longer one and leave a stray suffix such as Stack in the text.
            clownNoseValues = new ConfigValues(customStatsOn,
                "increase attack by <style=cIsDamage>percentDamage%</style> <style=cStack>(+percentDamageStack% per stack)</style> BUT if you take damage from <style=cIsUtility>damageSources</style> enemies within <style=cIsUtility>damageSourcesTime</style> <style=cStack>(+damageSourcesTimeStack per stack)</style> seconds the game crashes",
                new string[] { "percentDamageStack.float*100", "percentDamage.float*100", "damageSourcesTimeStack.float*1", "damageSourcesTime.float*1", "damageSources.int*" });


            // percentStack appears twice and both occurrences get the same value, so the base and
            // per-stack figures in the text are always equal.
            companyShieldGeneratorValues = new ConfigValues(customStatsOn, "hitting an enemy at max health gives you <style=cIsHealth>barrier</style> equal to <style=cIsDamage>percentStack%</style><style=cStack> (+percentStack% per stack)</style> of the damage dealt",
                new string[] { "percentStack.float*100"});

            // radiusm in the text is the radius placeholder followed by a metre unit; with the
            // default 10 and multiplier 1 it becomes 10m.
            contractOfCommandValues = new ConfigValues(customStatsOn, "on taking damage deal <style=cIsDamage>allyDamage%</style> of damage taken to allies <style=cIsUtility>radiusm</style> <style=cStack>(+radiusm per stack)</style> away from you and gain <style=cIsDamage>attackGain%</style> <style=cStack>(+attackGain% per stack)</style> damage and <style=cIsUtility>speedGain%</style> <style=cStack>(+speedGain% per stack)</style> speed per ally damaged",
                new string[] { "allyDamage.float*100", "attackGain.float*100", "speedGain.float*100", "radius.float*1" });

            // An int placeholder ends with an empty multiplier after the asterisk, which the int
            // branch of Description never parses; blotAmount with default 50 shows as 50.
            devouringJarValues = new ConfigValues(customStatsOn, "build up buff stacks based on damage taken, at 100 stacks gain <style=cIsUtility>armorAmount</style> <style=cStack>(+armorAmount per stack)</style> armor and your next hit applies <style=cIsDamage>blotAmount</style> <style=cStack>(+blotAmount per stack)</style> blot and removes 100 buff stacks",
                new string[] { "armorAmount.float*1", "blotAmount.int*" });

            // hitInterval has no style tags around it but is still replaced, since matching
            // ignores the surrounding markup.
            eternalDreadValues = new ConfigValues(customStatsOn, "every hitInterval hits apply <style=cIsDamage>blotAmount</style> <style=cStack>(+blotAmount per stack)</style> blot on hit and heal <style=cIsHealing>healAmount</style> <style=cStack>(+healAmount per stack)</style> per 10 blot on the target",
                new string[] { "blotAmount.int*", "hitInterval.int*", "healAmount.float*1" });

            // speedTime uses multiplier 1, so the stored seconds show as is, while percentSpeed is
            // scaled by 100 to read as a percent.
            prettyStopwatchValues = new ConfigValues(customStatsOn, "increase movement speed by <style=cIsUtility>percentSpeed%</style> <style=cStack>(+percentSpeed% per stack)</style> every speedTime seconds, the next time you deal damage deal bonus damage equal to (speed * buff stacks * <style=cIsDamage>damageIncreasePerStack</style> <style=cStack>(+damageIncreasePerStack per stack)</style>)% of attack",
                new string[] { "percentSpeed.float*100", "speedTime.float*1", "damageIncreasePerStack.float*1" });

            // percentHeal's default 0.3 × 100 shows as 30; baseDamageChance and overDamageChance
            // use multiplier 1, so their stored numbers are shown unchanged.
            quantumBonsaiTreeValues = new ConfigValues(customStatsOn, "<style=cIsUtility>baseDamageChance%</style> chance to heal <style=cIsHealing>percentHeal%</style> <style=cStack>(+percentHeal% per stack)</style> of your max health on hit. the chance increases by <style=cIsUtility>1%</style> for each <style=cIsDamage>overDamageChance%</style> damage over 100% dealt",
                new string[] { "baseDamageChance.float*1", "overDamageChance.float*1", "percentHeal.float*100" });

            // maxStacks is declared int, so it must be bound with ConfigEntry<int> below or GetInt
            // will not find it.
            relentlessMaliceValues = new ConfigValues(customStatsOn, "gain a stacking buff that gives <style=cIsDamage>attackSpeedMult%</style> attack speed when hitting enemies with blot, max <style=cIsUtility>maxStacks</style> <style=cStack>(+maxStacks per stack)</style> stacks, gain more stacks per hit based on missing health",
                new string[] { "attackSpeedMult.float*100", "maxStacks.int*"});

            // blotChance is stored directly as a percent (default 20), hence multiplier 1 rather
            // than 100.
            shatteredBladeValues = new ConfigValues(customStatsOn, "<style=cIsUtility>blotChance%</style> <style=cStack>(+blotChance% per stack)</style> chance to apply blot on hit. blot inflicts damage equal to blot times 40% of attacker's base damage when taking damage",
                new string[] { "blotChance.float*1" });

            // With the default 0.05, damageReductionStack shows as 5 in both spots.
            taintedWillValues = new ConfigValues(customStatsOn, "reduce damage taken from enemies with blot by <style=cIsUtility>damageReductionStack%</style> <style=cStack>(+damageReductionStack% per stack)</style> (approaches 50%)",
                new string[] { "damageReductionStack.float*100" });

            // distanceIntervalm becomes 20m with the default interval of 20, and distanceDamage
            // 0.2 × 100 shows as 20.
            telescopicSightValues = new ConfigValues(customStatsOn, "deal <style=cIsDamage>distanceDamage%</style> <style=cStack>(+distanceDamage% per stack)</style> bonus damage per distanceIntervalm away from the enemy you are",
                new string[] { "distanceInterval.float*1", "distanceDamage.float*100" });

            // percentHealth 0.5 × 100 shows as 50; the unstyled percentHealth% in the text is
            // replaced like the styled ones.
            twilightSpearValues = new ConfigValues(customStatsOn, "when hitting an enemy above percentHealth% health apply <style=cIsDamage>blotAmount</style> <style=cStack>(+blotAmount per stack)</style> blot",
                new string[] { "blotAmount.int*", "percentHealth.float*100" });

            // hitInterval is int with default 5; baseDamage and damageIncrease use multiplier 1,
            // so 20 and 2 appear unchanged.
            weedWackerValues = new ConfigValues(customStatsOn, "every hitInterval hits deal <style=cIsDamage>baseDamage</style> <style=cStack>(+baseDamage per stack)</style> bonus damage, each time this occurs increase it's damage by <style=cIsDamage>damageIncrease</style> <style=cStack>(+damageIncrease per stack)</style> until the next stage",
                new string[] { "hitInterval.int*", "baseDamage.float*1", "damageIncrease.float*1" });

            // Each item block repeats three steps. It binds an enable flag under the item's
            // dictionary key, then registers each tunable value under the exact name its
            // placeholder uses, then adds a checkbox when Risk of Options is present. A registered
            // name that differs from its placeholder makes Description throw on lookup.
            itemsEnabled.Add("BloodyPillow", config.Bind<bool>("Items", "enable Bloody Pillow", true, "enable this item in game"));
            // The second Bind argument is the key text shown in the config file; the first
            // AddValue argument is the internal name shared with the placeholder.
            bloodyPillowValues.AddValue<ConfigEntry<float>>("percentStat", config.Bind<float>("Items", "Bloody Pillow stat change", 0.05f, "percent stat change"));
            if (SoftDependencies.RiskOfOptionsDep.enabled) {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["BloodyPillow"], delegate (bool newValue)
                {
                    itemsEnabled["BloodyPillow"].Value = newValue;
                });
            }
            // Clown Nose is the only item whose enable flag defaults to false, so the run hook
            // removes it from runs unless a user turns it on.
            itemsEnabled.Add("ClownNose", config.Bind<bool>("Items", "enable Clown Nose", false, "enable this item in game"));
            clownNoseValues.AddValue<ConfigEntry<float>>("percentDamage", config.Bind<float>("Items", "Clown Nose percent damage", 10f, "percent damage increase"));
            clownNoseValues.AddValue<ConfigEntry<float>>("percentDamageStack", config.Bind<float>("Items", "Clown Nose percent damage stack", 5f, "percent damage increase per stack"));
            // damageSources is bound as int, so the int overload stores it, matching the .int type
            // its placeholder declares.
            clownNoseValues.AddValue<ConfigEntry<int>>("damageSources", config.Bind<int>("Items", "Clown Nose damage sources", 3, "number of damage sources"));
            clownNoseValues.AddValue<ConfigEntry<float>>("damageSourcesTime", config.Bind<float>("Items", "Clown Nose damage source time", 4f, "time until damage sources resets"));
            clownNoseValues.AddValue<ConfigEntry<float>>("damageSourcesTimeStack", config.Bind<float>("Items", "Clown Nose damage course time stack", 2f, "damage source time increase per stack"));
            //RiskOfOptions Config
            if (SoftDependencies.RiskOfOptionsDep.enabled) {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["ClownNose"], delegate (bool newValue)
                {
                    itemsEnabled["ClownNose"].Value = newValue;
                });
            }
            itemsEnabled.Add("CompanyShieldGenerator", config.Bind<bool>("Items", "enable Company Shield Generator", true, "enable this item in game"));
            // percentStack is a fraction of damage, so the default 0.2 reads as 20 in the
            // description.
            companyShieldGeneratorValues.AddValue<ConfigEntry<float>>("percentStack", config.Bind<float>("Items", "Company Shield Generator percent damage", 0.2f, "percent of damage to give barrier"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["CompanyShieldGenerator"], delegate (bool newValue)
                {
                    itemsEnabled["CompanyShieldGenerator"].Value = newValue;
                });
            }
            itemsEnabled.Add("ContractOfCommand", config.Bind<bool>("Items", "enable Contract Of Command", true, "enable this item in game"));
            // The three fractional values are each shown times 100, so the default 0.5 reads as
            // 50.
            contractOfCommandValues.AddValue<ConfigEntry<float>>("allyDamage", config.Bind<float>("Items", "Contract of Command damage to allies", 0.5f, "percent of damage taken dealt to allies"));
            contractOfCommandValues.AddValue<ConfigEntry<float>>("attackGain", config.Bind<float>("Items", "Contract of Command attack increase", 0.5f, "percent attack increase"));
            contractOfCommandValues.AddValue<ConfigEntry<float>>("speedGain", config.Bind<float>("Items", "Contract of Command speed increase", 0.5f, "percent speed increase"));
            // radius is the only Contract of Command value with multiplier 1 in its placeholder.
            contractOfCommandValues.AddValue <ConfigEntry<float>>("radius", config.Bind<float>("Items", "Contract of Command ally damage radius", 10f, "damage allies up to this distance away"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["ContractOfCommand"], delegate (bool newValue)
                {
                    itemsEnabled["ContractOfCommand"].Value = newValue;
                });
            }
            itemsEnabled.Add("DevouringJar", config.Bind<bool>("Items", "enable Devouring Jar", true, "enable this item in game"));
            // armorAmount is a float while blotAmount is an int, matching the types declared in
            // this item's placeholders.
            devouringJarValues.AddValue<ConfigEntry<float>>("armorAmount", config.Bind<float>("Items", "Devouring Jar armor amount", 100f, "armor at 100 buff stacks"));
            devouringJarValues.AddValue<ConfigEntry<int>>("blotAmount", config.Bind<int>("Items", "Devouring Jar blot amount", 50, "blot applied at 100 buff stacks"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["DevouringJar"], delegate (bool newValue)
                {
                    itemsEnabled["DevouringJar"].Value = newValue;
                });
            }
            itemsEnabled.Add("EternalDread", config.Bind<bool>("Items", "enable Eternal Dread", true, "enable this item in game"));
            // blotAmount and hitInterval are both ints, so they go into the int dictionary;
            // healAmount goes into the float one.
            eternalDreadValues.AddValue<ConfigEntry<int>>("blotAmount", config.Bind<int>("Items", "Eternal Dread blot amount", 10, "blot applied"));
            eternalDreadValues.AddValue<ConfigEntry<int>>("hitInterval", config.Bind<int>("Items", "Eternal Dread hit interval", 3, "number of hits required to apply blot"));
            eternalDreadValues.AddValue<ConfigEntry<float>>("healAmount", config.Bind<float>("Items", "Eternal Dread heal amount", 5f, "amount to heal per 10 blot"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["EternalDread"], delegate (bool newValue)
                {
                    itemsEnabled["EternalDread"].Value = newValue;
                });
            }
            itemsEnabled.Add("PrettyStopwatch", config.Bind<bool>("Items", "enable Pretty Stopwatch", true, "enable this item in game"));
            // percentSpeed's default 0.05 reads as 5 in the description.
            prettyStopwatchValues.AddValue<ConfigEntry<float>>("percentSpeed", config.Bind<float>("Items", "Pretty Stopwatch percent speed", 0.05f, "percent speed increase per item stack"));
            prettyStopwatchValues.AddValue<ConfigEntry<float>>("speedTime", config.Bind<float>("Items", "Pretty Stopwatch speed increase time", 3f, "seconds between gaining a buff stack"));
            prettyStopwatchValues.AddValue<ConfigEntry<float>>("damageIncreasePerStack", config.Bind<float>("Items", "Pretty Stopwatch damage increase per stack", 4f, "multiplier for speed damage per item stack"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["PrettyStopwatch"], delegate (bool newValue)
                {
                    itemsEnabled["PrettyStopwatch"].Value = newValue;
                });
            }
            itemsEnabled.Add("QuantumBonsaiTree", config.Bind<bool>("Items", "enable Quantum Bonsai Tree", true, "enable this item in game"));
            // Both chance values are bound as floats even though their defaults are whole numbers,
            // matching their .float placeholders.
            quantumBonsaiTreeValues.AddValue<ConfigEntry<float>>("baseDamageChance", config.Bind<float>("Items", "Quantum Bonsai Tree base damage chance", 5f, "base percent chance of healing"));
            quantumBonsaiTreeValues.AddValue<ConfigEntry<float>>("overDamageChance", config.Bind<float>("Items", "Quantum Bonsai Tree damage chance", 100f, "per percent damage to increase heal chance"));
            quantumBonsaiTreeValues.AddValue<ConfigEntry<float>>("percentHeal", config.Bind<float>("Items", "Quantum Bonsai heal", 0.3f, "percent of max health to heal"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["QuantumBonsaiTree"], delegate (bool newValue)
                {
                    itemsEnabled["QuantumBonsaiTree"].Value = newValue;
                });
            }
            itemsEnabled.Add("RelentlessMalice", config.Bind<bool>("Items", "enable Relentless Malice", true, "enable this item in game"));
            // attackSpeedMult's default 0.04 × 100 reads as 4 in the description.
            relentlessMaliceValues.AddValue<ConfigEntry<float>>("attackSpeedMult", config.Bind<float>("Items", "Relentless Malice attack speed", 0.04f, "attack speed increase per buff stack"));
            relentlessMaliceValues.AddValue<ConfigEntry<int>>("maxStacks", config.Bind<int>("Items", "Relentless Malice max stacks",  10, "max buff stacks per item stack"));
            // timer is not among this item's placeholders, so the description never shows it.
            relentlessMaliceValues.AddValue<ConfigEntry<float>>("timer", config.Bind<float>("Items", "Relentless Malice timer", 3f, "time buff is applied for"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["RelentlessMalice"], delegate (bool newValue)
                {
                    itemsEnabled["RelentlessMalice"].Value = newValue;
                });
            }
            itemsEnabled.Add("ShatteredBlade", config.Bind<bool>("Items", "enable Shattered Blade", true, "enable this item in game"));
            // blotAmount is not among this item's placeholders, so only blotChance appears in the
            // text.
            shatteredBladeValues.AddValue<ConfigEntry<float>>("blotChance", config.Bind<float>("Items", "Shattered Blade blot chance", 20f, "chance to apply blot"));
            shatteredBladeValues.AddValue<ConfigEntry<int>>("blotAmount", config.Bind<int>("Items", "Shattered Blade blot amount", 1, "blot applied"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["ShatteredBlade"], delegate (bool newValue)
                {
                    itemsEnabled["ShatteredBlade"].Value = newValue;
                });
            }
            itemsEnabled.Add("TaintedWill", config.Bind<bool>("Items", "enable Tainted Will", true, "enable this item in game"));
            // damageReductionStack is the only value for this item, and its placeholder scales it
            // by 100.
            taintedWillValues.AddValue<ConfigEntry<float>>("damageReductionStack", config.Bind<float>("Items", "Tainted Will damage reduction stack", 0.05f, "damage reduction increase per stack"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["TaintedWill"], delegate (bool newValue)
                {
                    itemsEnabled["TaintedWill"].Value = newValue;
                });
            }
            itemsEnabled.Add("TelescopicSight", config.Bind<bool>("Items", "enable Telescopic Sight", true, "enable this item in game"));
            // The interval and damage values are registered under the same names as their
            // placeholders so Description can find both.
            telescopicSightValues.AddValue<ConfigEntry<float>>("distanceInterval", config.Bind<float>("Items", "Telescopic Sight distance interval", 20f, "distance interval of damage bonus"));
            telescopicSightValues.AddValue<ConfigEntry<float>>("distanceDamage", config.Bind<float>("Items", "Telescopic Sight distance damage", 0.2f, "damage per distance interval"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["TelescopicSight"], delegate (bool newValue)
                {
                    itemsEnabled["TelescopicSight"].Value = newValue;
                });
            }
            itemsEnabled.Add("TwilightSpear", config.Bind<bool>("Items", "enable Twilight Spear", true, "enable this item in game"));
            // blotAmount is int and percentHealth is float, matching the types in the placeholder
            // list.
            twilightSpearValues.AddValue<ConfigEntry<int>>("blotAmount", config.Bind<int>("Items", "Twilight Spear blot amount", 1, "blot applied"));
            twilightSpearValues.AddValue<ConfigEntry<float>>("percentHealth", config.Bind<float>("Items", "Twilight Spear percent health", 0.5f, "percent health to apply blot at"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["TwilightSpear"], delegate (bool newValue)
                {
                    itemsEnabled["TwilightSpear"].Value = newValue;
                });
            }
            itemsEnabled.Add("WeedWacker", config.Bind<bool>("Items", "enable Weed Wacker", true, "enable this item in game"));
            // hitInterval is an int entry, so GetInt must be used for it, not GetFloat.
            weedWackerValues.AddValue<ConfigEntry<int>>("hitInterval", config.Bind<int>("Items", "Weed Wacker hit interval", 5, "number attacks required for effect to occur"));
            weedWackerValues.AddValue<ConfigEntry<float>>("baseDamage", config.Bind<float>("Items", "Weed Wacker damage", 20f, "damage dealt when effect occurs"));
            weedWackerValues.AddValue<ConfigEntry<float>>("damageIncrease", config.Bind<float>("Items", "Weed Wacker damage increase", 2f, "damage increase when effect occurs"));
            if (SoftDependencies.RiskOfOptionsDep.enabled)
            {
                SoftDependencies.RiskOfOptionsDep.AddCheckBoxOption(itemsEnabled["WeedWacker"], delegate (bool newValue)
                {
                    itemsEnabled["WeedWacker"].Value = newValue;
                });
            }
            // Runs each time a run's rulebook is set and reads each flag's current value, so a
            // flag changed mid-run takes effect the next time a rulebook is set.
            Run.onRunSetRuleBookGlobal += delegate (Run run, RuleBook rulebook)
            {
                foreach (KeyValuePair<string, ConfigEntry<bool>> item in itemsEnabled)
                {
                    if (!item.Value.Value)
                    {
                        // Main.ItemDict[item.Key] throws for an unknown key; Main.Awake fills that
                        // dictionary in Instantiate right after this Init. The Contains check
                        // skips items already absent from the pool.
                        if (run.availableItems.Contains(Main.ItemDict[item.Key].itemIndex))
                        {
                            run.availableItems.Remove(Main.ItemDict[item.Key].itemIndex);
                        }
                    }
                }
            };
        }
    }
}

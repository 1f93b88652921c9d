/*
 * Covers settings: the config file written on the first load and read on later ones, edited values
 * that count only when custom stats is on, filled-in item texts, the run's item pool and the
 * options-menu toggles. Most tests start the example in a fresh folder, so the config is absent or
 * holds just what the test wrote; the describe test uses the shared loaded game, and the last
 * builds ConfigValues by hand.
 */
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using evraRo;
using Xunit;

namespace Tests
{
    /// <summary>The config file, item texts, item pool and options menu; each start is an example process of its own.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// One run both hits with the spear, whose Blot amount shows on m, and prints the Shattered
        /// Blade text, whose chance shows the value in use.
        /// </summary>
        private static readonly string[] twilightHit = { "spawn s player 0", "spawn m monster 5 1000", "give s TwilightSpear", "hit s m 1", "show m", "describe ShatteredBlade" };

        [Fact]
        public void ConfigFileIsWrittenThenReadAndEditedValuesCountOnlyWithCustomStats()
        {
            string folder = Example.NewFolder(), path = Path.Combine(folder, Example.ConfigPath);
            Example.Run(folder, "load");
            string[] entries = File.ReadAllLines(path).Where(line => line.Contains(" = ")).ToArray();
            // The first load writes 50 "name = value" entries, at their defaults.
            Assert.Equal(50, entries.Length);
            Assert.Contains("Twilight Spear blot amount = 1", entries);
            Assert.Contains("Clown Nose percent damage stack = 5", entries);

            // Both values are edited while custom stats is still False, so the next run must still
            // show Blot 1 and 20%.
            File.WriteAllText(path, File.ReadAllText(path).Replace("Twilight Spear blot amount = 1", "Twilight Spear blot amount = 3").Replace("Shattered Blade blot chance = 20", "Shattered Blade blot chance = 55"));
            string defaults = Example.Run(folder, new[] { "load" }.Concat(twilightHit).ToArray());
            Assert.Contains("buffs: Blot 1;", defaults);
            Assert.Contains("<style=cIsUtility>20%</style>", defaults);

            // A lower-case true is accepted, and the edited 3 and 55 then show in the hit and in
            // the text.
            File.WriteAllText(path, File.ReadAllText(path).Replace("use custom stats = False", "use custom stats = true"));
            string custom = Example.Run(folder, new[] { "load" }.Concat(twilightHit).ToArray());
            Assert.Contains("buffs: Blot 3;", custom);
            Assert.Contains("<style=cIsUtility>55%</style> <style=cStack>(+55% per stack)</style> chance to apply blot", custom);
        }

        [Fact]
        public void DescribePrintsTheRegisteredTextsWithTheTemplateFilled()
        {
            string output = Loaded.Play("describe ClownNose");
            Assert.StartsWith("Clown Nose\n  pickup: increase attack by a lot BUT", output);
            // Clown Nose's stored percent damage stack of 5 shows as 500% per stack.
            Assert.Contains("description: increase attack by <style=cIsDamage>1000%</style> <style=cStack>(+500% per stack)</style> BUT if you take damage from <style=cIsUtility>3</style> enemies within <style=cIsUtility>4</style> <style=cStack>(+2 per stack)</style> seconds", output);
            Assert.Contains("lore: i swear it's funny", output);
        }

        [Fact]
        public void RunPoolLeavesOutItemsWhoseEnableFlagIsOff()
        {
            string folder = Example.NewFolder();
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, Example.ConfigPath)));
            // Only Weed Wacker is switched off; the pool is the second output line, after the load
            // line, and Clown Nose is absent too, as it starts off, as the options test shows.
            File.WriteAllText(Path.Combine(folder, Example.ConfigPath), "[Items]\nenable Weed Wacker = false\n");
            string pool = Example.Run(folder, "load", "run").Split('\n')[1];
            Assert.Equal("run started, pool: TelescopicSight, QuantumBonsaiTree, CompanyShieldGenerator, BloodyPillow, ContractOfCommand, PrettyStopwatch, DevouringJar, EternalDread, RelentlessMalice, ShatteredBlade, TaintedWill, TwilightSpear", pool);
        }

        [Fact]
        public void OptionsMenuTogglesEntriesAndRebuildsTheLogbookOncePerChange()
        {
            string folder = Example.NewFolder();
            string[] lines = Example.Run(folder, "load options", "logbook", "logbook", "option enable Clown Nose on", "run", "logbook", "logbook").Split('\n');
            Assert.Equal("loaded beltetro items 3.0.0: 14 items, 9 buffs; options menu \"ixdevan's items settings\", with icon, 15 options", lines[0]);
            // The first logbook rebuilds data and the second does not; the toggle echoes its new
            // value.
            Assert.Equal(new[] { "logbook opened, data rebuilt", "logbook opened, data not rebuilt", "enable Clown Nose = true" }, lines[1..4]);
            // The run's pool now includes Clown Nose, and the next logbook rebuilds once more.
            Assert.Contains("ContractOfCommand, ClownNose, WeedWacker", lines[4]);
            Assert.Equal(new[] { "logbook opened, data rebuilt", "logbook opened, data not rebuilt" }, lines[5..7]);
            // The toggle is saved to the file, written as True.
            Assert.Contains("enable Clown Nose = True", File.ReadAllText(Path.Combine(folder, Example.ConfigPath)));

            string without = Example.Run(Example.NewFolder(), "load", "option enable Clown Nose on", "logbook");
            // Without "options" in load there is no checkbox, so the option fails and the logbook
            // is not rebuilt.
            Assert.EndsWith("error: no options-menu checkbox for 'enable Clown Nose'\nlogbook opened, data not rebuilt\n", without);
        }

        [Fact]
        public void DescriptionFillsPlaceholdersByTypeAndMultiplierFromDefaultsOrCustomValues()
        {
            ConfigFile file = new ConfigFile(Path.Combine(Example.NewFolder(), "values.cfg"), true);
            ConfigEntry<bool> custom = file.Bind("Items", "custom", false, "");
            // Each placeholder spec reads name.type*multiplier; with no multiplier, as for
            // sources, the value shows unscaled.
            ConfigValues values = new ConfigValues(custom, "hit for percentDamage% (+percentDamageStack%) from sources within time s",
                new[] { "percentDamageStack.float*100", "percentDamage.float*100", "sources.int*", "time.float*1" });
            values.AddValue<ConfigEntry<float>>("percentDamage", file.Bind("Items", "damage", 10f, ""));
            values.AddValue<ConfigEntry<float>>("percentDamageStack", file.Bind("Items", "stack", 0.05f, ""));
            values.AddValue<ConfigEntry<int>>("sources", file.Bind("Items", "sources", 3, ""));
            values.AddValue<ConfigEntry<float>>("time", file.Bind("Items", "time", 4f, ""));
            // 10 × 100 = 1000, 0.05 × 100 = 5, 3 as is, and 4 × 1 = 4.
            Assert.Equal("hit for 1000% (+5%) from 3 within 4 s", values.Description);

            // While custom is false, GetInt ignores the edit to 7 and gives the default 3; once
            // custom is on, the text shows 7.
            values.GetIntConfig("sources").Value = 7;
            Assert.Equal(3, values.GetInt("sources"));
            custom.Value = true;
            Assert.Equal("hit for 1000% (+5%) from 7 within 4 s", values.Description);
        }
    }
}

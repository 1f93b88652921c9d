// The host: loads the plug-in as BepInEx would and plays the game's part through the stand-in in
// stubs/, from commands read on standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using evraRo;
using R2API;
using RiskOfOptions;
using RiskOfOptions.Options;
using RoR2;
using RoR2.UI.LogBook;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Runs script commands against the stub game: spawned bodies are kept by name, and every
    /// result, damage report and error goes to the writer given at construction.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Each key is a command word; a command that reads past its last given word throws
        /// IndexOutOfRangeException, and Execute prints that command's entry from here.
        /// </summary>
        private static readonly Dictionary<string, string> usage = new Dictionary<string, string>
        {
            ["load"] = "load [options]",
            ["spawn"] = "spawn NAME player|ally|monster X [HEALTH [DAMAGE]]",
            ["give"] = "give NAME ITEM [COUNT]",
            ["hit"] = "hit ATTACKER VICTIM DAMAGE [PROC]",
            ["wait"] = "wait SECONDS",
            ["show"] = "show NAME",
            ["describe"] = "describe ITEM",
            ["option"] = "option KEY on|off",
        };

        private readonly TextWriter output;
        private readonly Dictionary<string, CharacterBody> bodies = new Dictionary<string, CharacterBody>();
        private bool loaded;

        public bool Closed { get; private set; }

        public Game(TextWriter output)
        {
            this.output = output;
            // The handlers are added once, in the constructor, so a hit from any command is
            // reported; a hit with no attacker body prints '-' as its source.
            GlobalEventManager.onServerDamageDealt += report => output.WriteLine($"{report.victimBody.name} took {Number(report.damageDealt)} from {(report.attackerBody ? report.attackerBody.name : "-")}");
            GlobalEventManager.onCharacterDeathGlobal += report => output.WriteLine($"{report.victimBody.name} died");
            Application.quitting += () =>
            {
                if (!Closed) output.WriteLine("game closed");
                Closed = true;
            };
        }

        public void Execute(string line)
        {
            // A null separator splits on any whitespace and empty entries are dropped, so 'hit  a
            // b 5' gives four words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            try
            {
                switch (words[0])
                {
                    case "load": Load(words.Contains("options")); break;
                    case "run": StartRun(); break;
                    case "spawn": Spawn(words); break;
                    case "give": Give(words); break;
                    case "hit": Hit(words); break;
                    case "wait": Wait(Parse(words[1])); break;
                    case "show": Show(Body(words[1])); break;
                    case "describe": Describe(words[1]); break;
                    // The key is every word between the command and the last one, so a key may
                    // hold spaces: 'option Enable Foo on' gives key 'Enable Foo' and value 'on'; a
                    // lone 'option' gives key '' and value 'option', which Option rejects.
                    case "option": Option(string.Join(" ", words.Skip(1).Take(words.Length - 2)), words[words.Length - 1]); break;
                    case "logbook": OpenLogBook(); break;
                    default: throw new ArgumentException($"unknown command '{words[0]}'");
                }
            }
            catch (IndexOutOfRangeException)
            {
                // A bare 'wait' fails on words[1] and prints 'error: usage: wait SECONDS'.
                output.WriteLine("error: usage: " + usage[words[0]]);
            }
            catch (Exception e)
            {
                // Bad numbers, unknown names and other failures print one error line, and the
                // script goes on with the next line.
                output.WriteLine("error: " + e.Message);
            }
        }

        private void Load(bool options)
        {
            // Set by the first load, so a second load throws instead of creating the plug-in
            // again.
            if (loaded) throw new InvalidOperationException("the plug-in is already loaded");
            loaded = true;
            BepInPlugin plugin = typeof(evraRo.Main).GetCustomAttribute<BepInPlugin>();
            // The stub BaseUnityPlugin writes BepInEx/config/GUID.cfg under the working directory
            // when the plug-in is constructed, so this folder must exist before the component is
            // added.
            Directory.CreateDirectory(Path.Combine("BepInEx", "config"));
            // These entries are in Chainloader.PluginInfos before the plug-in component is
            // created; the RiskOfOptions entry is added only for 'load options'.
            Chainloader.PluginInfos[plugin.GUID] = new PluginInfo();
            if (options) Chainloader.PluginInfos["com.rune580.riskofoptions"] = new PluginInfo();
            new GameObject(plugin.Name).AddComponent<evraRo.Main>();
            // The description, icon and option count are read back from what the plug-in gave
            // ModSettingsManager while loading.
            string menu = options ? $"; options menu \"{ModSettingsManager.description}\", {(ModSettingsManager.icon ? "with" : "without")} icon, {ModSettingsManager.options.Count} options" : "";
            output.WriteLine($"loaded {plugin.Name} {plugin.Version}: {ContentAddition.items.Count} items, {ContentAddition.buffs.Count} buffs{menu}");
        }

        private void StartRun()
        {
            Run run = new GameObject("run").AddComponent<Run>();
            // The pool lists ItemDict entries whose itemIndex is still in availableItems, which
            // the stub Run's Awake fills from every registered item before raising
            // onRunSetRuleBookGlobal, so an index a handler removes drops out here.
            IEnumerable<string> pool = evraRo.Main.ItemDict.Where(item => run.availableItems.Contains(item.Value.itemIndex)).Select(item => item.Key);
            output.WriteLine("run started, pool: " + string.Join(", ", pool));
        }

        private void Spawn(string[] words)
        {
            string name = words[1], kind = words[2];
            // Names must be unique; this check, the kind check and the X parse all come before any
            // object is made.
            if (bodies.ContainsKey(name)) throw new ArgumentException($"'{name}' is already spawned");
            if (kind != "player" && kind != "ally" && kind != "monster") throw new ArgumentException("usage: " + usage["spawn"]);
            float x = Parse(words[3]);

            CharacterMaster master = new GameObject(name + " master").AddComponent<CharacterMaster>();
            master.gameObject.AddComponent<Inventory>();
            GameObject bodyObject = new GameObject(name);
            bodyObject.transform.position = new Vector3(x, 0f, 0f);
            // Allies and players share the Player team and differ only in isPlayerControlled.
            bodyObject.AddComponent<TeamComponent>().teamIndex = kind == "monster" ? TeamIndex.Monster : TeamIndex.Player;
            CharacterBody body = bodyObject.AddComponent<CharacterBody>();
            body.master = master;
            body.isPlayerControlled = kind == "player";
            if (words.Length > 4) body.baseMaxHealth = Parse(words[4]);
            if (words.Length > 5) body.baseDamage = Parse(words[5]);
            // healthComponent is a GetComponent lookup, so the HealthComponent must be added
            // before the hurt box reads it.
            bodyObject.AddComponent<HealthComponent>();
            bodyObject.AddComponent<HurtBox>().healthComponent = body.healthComponent;
            Engine.StartPending();
            bodies[name] = body;
            // maxHealth and damage are the values the stub's RecalculateStats computed, stat
            // handlers included: base 100 health with a healthMultAdd of 0.5 prints 150.
            output.WriteLine($"spawned {name}, {kind} at {Number(x)}, {Number(body.maxHealth)} health, {Number(body.damage)} damage");
        }

        private void Give(string[] words)
        {
            CharacterBody body = Body(words[1]);
            ItemDef item = Item(words[2]);
            // COUNT may be negative to take items away; the stub Inventory stops at 0, and the
            // line shows the count after that.
            body.inventory.GiveItem(item, words.Length > 3 ? int.Parse(words[3]) : 1);
            output.WriteLine($"{body.name} has {body.inventory.GetItemCount(item)} {words[2]}");
        }

        private void Hit(string[] words)
        {
            CharacterBody attacker = words[1] == "-" ? null : Body(words[1]);
            CharacterBody victim = Body(words[2]);
            // Prints nothing itself; the damage and death lines come from the global handlers
            // added in the constructor.
            victim.healthComponent.TakeDamage(new DamageInfo
            {
                attacker = attacker ? attacker.gameObject : null,
                damage = Parse(words[3]),
                procCoefficient = words.Length > 4 ? Parse(words[4]) : 1f,
                position = victim.corePosition,
            });
        }

        private void Wait(float seconds)
        {
            // Seconds become whole fixed steps, rounded to nearest with midpoints to even: at a
            // 0.02 s step, 'wait 1' runs 50 steps, and a wait under half a step runs none.
            int steps = (int)Math.Round(seconds / Time.fixedDeltaTime);
            // Stops as soon as a step quits the game, so 'waited' is not printed after 'game
            // closed'.
            for (int i = 0; i < steps && !Closed; i++) Engine.FixedStep();
            if (!Closed) output.WriteLine($"waited {Number(seconds)} s");
        }

        private void Show(CharacterBody body)
        {
            HealthComponent health = body.healthComponent;
            IEnumerable<string> buffs = evraRo.Main.BuffDict.Where(buff => body.HasBuff(buff.Value)).Select(buff => $"{buff.Key} {body.GetBuffCount(buff.Value)}");
            IEnumerable<string> items = evraRo.Main.ItemDict.Where(item => body.inventory.GetItemCount(item.Value) > 0).Select(item => $"{item.Key} {body.inventory.GetItemCount(item.Value)}");
            output.WriteLine($"{body.name}: health {Number(health.health)}/{Number(health.fullHealth)}, barrier {Number(health.barrier)}, damage {Number(body.damage)}, moveSpeed {Number(body.moveSpeed)}, attackSpeed {Number(body.attackSpeed)}, armor {Number(body.armor)}; buffs: {List(buffs)}; items: {List(items)}");
        }

        private void Describe(string token)
        {
            ItemDef item = Item(token);
            // GetString gives back the token itself when no text was added, so a missing text
            // shows as its key.
            output.WriteLine($"{LanguageAPI.GetString(item.nameToken)}\n  pickup: {LanguageAPI.GetString(item.pickupToken)}\n  description: {LanguageAPI.GetString(item.descriptionToken)}\n  lore: {LanguageAPI.GetString(item.loreToken)}");
        }

        private void Option(string key, string value)
        {
            if (value != "on" && value != "off") throw new ArgumentException("usage: " + usage["option"]);
            // Only checkbox options can be set, found by their config entry's Key; any other kind
            // of option gives this error.
            CheckBoxOption option = ModSettingsManager.options.OfType<CheckBoxOption>().FirstOrDefault(o => o.configEntry.Key == key)
                ?? throw new ArgumentException($"no options-menu checkbox for '{key}'");
            // In the stub, setting the value it already has neither saves the file nor raises
            // SettingChanged.
            option.SetValue(value == "on");
            output.WriteLine($"{key} = {option.configEntry.Value.ToString().ToLowerInvariant()}");
        }

        private void OpenLogBook()
        {
            // Comparing the build count before and after a controller is made tells whether
            // anything in its Awake chain called BuildStaticData; the object is destroyed right
            // after.
            int builds = LogBookController.staticDataBuilds;
            UnityEngine.Object.Destroy(new GameObject("logbook").AddComponent<LogBookController>().gameObject);
            output.WriteLine(LogBookController.staticDataBuilds > builds ? "logbook opened, data rebuilt" : "logbook opened, data not rebuilt");
        }

        private CharacterBody Body(string name) => bodies.TryGetValue(name, out CharacterBody body) ? body : throw new ArgumentException($"no body named '{name}'");

        private static ItemDef Item(string token) => evraRo.Main.ItemDict.TryGetValue(token, out ItemDef item) ? item : throw new ArgumentException($"no item named '{token}'");

        private static float Parse(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// At most two decimals and no trailing zeros: 150 prints as 150 and 2.5 as 2.5.
        /// </summary>
        private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        private static string List(IEnumerable<string> parts) => parts.Any() ? string.Join(", ", parts) : "none";
    }

    public static class Program
    {
        public static void Main()
        {
            Game game = new Game(Console.Out);
            // Reads until end of input or until the game closes, whichever comes first.
            for (string line; !game.Closed && (line = Console.ReadLine()) != null;) game.Execute(line);
        }
    }
}

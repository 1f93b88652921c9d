/*
 * BepInEx plugin whose Awake sets up the mod in a fixed order. It loads an embedded asset bundle,
 * then runs soft-dependency and event setup and binds config through ConfigManager. Finally it
 * initializes every item and buff, recording their definitions in the static ItemDict and BuffDict
 * by name. ConfigManager's run hook later looks items up in ItemDict by its own keys, so each
 * item's token name must match one of those keys.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using System.Collections.Generic;
using R2API.Utils;
using System.Reflection;

namespace evraRo
{
    //Standards are here. Unsure of their utility, but it doesn't hurt to leave these here.
    [BepInPlugin(ModGUID, ModName, ModVersion)]
    [BepInDependency("com.bepis.r2api", "5.0.6")]
    [BepInDependency("com.rune580.riskofoptions", BepInDependency.DependencyFlags.SoftDependency)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    public class Main : BaseUnityPlugin
    {
        //change the names and values in this section, but make sure to keep it as a constant and public string
        //GUID stands for 'Globally Unique IDentifier' which is basically unique ID for your mod
        public const string ModGUID = "com.ixdevan.beltetroItems";
        public const string ModName = "beltetro items";
        public const string ModVersion = "3.0.0";

        /// <summary>
        /// Filled by VerifyBuffs under each buff's BuffName; a repeated name throws.
        /// </summary>
        public static Dictionary<string, BuffDef> BuffDict = new Dictionary<string, BuffDef>();
        public static Dictionary<string, ItemDef> ItemDict = new Dictionary<string, ItemDef>();
        
        /// <summary>
        /// Stays null when the embedded resource stream cannot be found.
        /// </summary>
        public static AssetBundle Assets;

        //first function that runs when used with BepInEx
        public void Awake()
        {
            //initializing asset bundle
            using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("evraRo.oigsitemsbundle"))
            {
                if (assetStream != null)
                {
                    Assets = AssetBundle.LoadFromStream(assetStream);
                }
            }

            // Runs before Configs, whose code checks RiskOfOptionsDep.enabled to decide whether to
            // add checkboxes.
            SoftDependencies.SoftDepManager.Init();
            BeltetroExtraEvents.Init();
            Configs();
            // Must follow Configs only in the sense that ConfigManager's run hook needs ItemDict
            // filled before any run's rulebook is set.
            Instantiate();
            Hooks();
        }

        public void Configs() {
            ConfigManager.Init(Config);
        }

        public void Hooks() {

        }
        //init everything in here.
        public void Instantiate() {
            // Each item must yield a distinct ItemLangTokenName; a repeat makes Dictionary.Add
            // throw and aborts the rest of Awake.
            VerifyItems(new Items.TelescopicSight());
            VerifyItems(new Items.QuantumBonsaiTree());
            VerifyItems(new Items.CompanyShieldGenerator());
            VerifyItems(new Items.BloodyPillow());
            VerifyItems(new Items.ContractOfCommand());
            VerifyItems(new Items.ClownNose());
            VerifyItems(new Items.WeedWacker());
            VerifyItems(new Items.PrettyStopwatch());
            VerifyItems(new Items.DevouringJar());
            VerifyItems(new Items.EternalDread());
            VerifyItems(new Items.RelentlessMalice());
            VerifyItems(new Items.ShatteredBlade());
            VerifyItems(new Items.TaintedWill());
            VerifyItems(new Items.TwilightSpear());

            // Buffs are registered after all items, each under its BuffName in BuffDict.
            VerifyBuffs(new Buffs.ContractBuff());
            VerifyBuffs(new Buffs.WeedHitBuff());
            VerifyBuffs(new Buffs.WeedDamageBuff());
            VerifyBuffs(new Buffs.ClownNoseDebuff());
            VerifyBuffs(new Buffs.PrettyTimeBuff());
            VerifyBuffs(new Buffs.Blot());
            VerifyBuffs(new Buffs.DreadHitBuff());
            VerifyBuffs(new Buffs.DevouringJarBuff());
            VerifyBuffs(new Buffs.RelentlessMaliceBuff());
        }
        public void VerifyItems(Base_Classes.ItemBase item) {
            // Init runs first, so the itemDef stored is whatever Init left in that field.
            item.Init();
            ItemDict.Add(item.ItemLangTokenName, item.itemDef);
        }
        public void VerifyBuffs(Base_Classes.BaseBuff buff) {
            buff.Init();
            BuffDict.Add(buff.BuffName, buff.buffDef);
        }

        public void VerifyAchievements(Base_Classes.AchievementBase achievement) {
            // The key is enable joined to the token with no space, in the shared Items section;
            // Init is skipped when the flag reads false.
            var enabled = Config.Bind<bool>("Items", "enable" + achievement.AchievementNameToken, true , "Enable this achievement in game? Default: true").Value;
            if (enabled) {
                achievement.Init(Config);
            }
        }
    }
}

/*
 * Registers this mod's settings page with Risk of Options, and adds checkbox, integer slider and
 * float slider entries bound to config values. Each entry can take a callback that runs once at
 * registration and again on every change. Any such run raises a flag, and the next logbook Awake
 * then rebuilds the logbook's static data.
 */
using BepInEx.Configuration;
using Newtonsoft.Json.Utilities;
using RiskOfOptions;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using RoR2.UI.LogBook;
using System;
using UnityEngine;

namespace evraRo.SoftDependencies
{
    public static class RiskOfOptionsDep
    {
        /// <summary>
        /// Set to true by SoftDepManager when the options plugin is loaded.
        /// </summary>
        public static bool enabled = false;

        /// <summary>
        /// Raised by any option callback and consumed by the next logbook Awake, so several changes
        /// lead to a single rebuild.
        /// </summary>
        private static bool reloadLogBook = false;

        public static void Init()
        {
            ModSettingsManager.SetModDescription("ixdevan's items settings", Main.ModGUID, Main.ModName);
            ModSettingsManager.SetModIcon(Main.Assets.LoadAsset<Sprite>("Assets/profile/BeltetroItemsIcon.png"));

            On.RoR2.UI.LogBook.LogBookController.Awake += LogBookController_Awake;
        }

        private static void LogBookController_Awake(On.RoR2.UI.LogBook.LogBookController.orig_Awake orig, LogBookController self)
        {
            // The rebuild runs only after the original Awake has finished.
            orig(self);
            if (reloadLogBook)
            {
                reloadLogBook = false;
                LogBookController.BuildStaticData();
            }
        }

        public static void AddCheckBoxOption(ConfigEntry<bool> configEntry, Action<bool> onChanged = null)
        {
            if (onChanged != null)
            {
                configEntry.SettingChanged += (arg1, arg2) =>
                {
                    onChanged(configEntry.Value);
                    reloadLogBook = true;
                };
                // Running the callback immediately applies the stored value at startup, not only
                // after the player changes it.
                onChanged(configEntry.Value);
                reloadLogBook = true;
            }

            ModSettingsManager.AddOption(new CheckBoxOption(configEntry), Main.ModGUID, Main.ModName);
        }

        public static void AddIntOption(ConfigEntry<int> configEntry, int min, int max, Action<int> onChanged = null)
        {
            if (onChanged != null)
            {
                configEntry.SettingChanged += (arg1, arg2) =>
                {
                    onChanged(configEntry.Value);
                    reloadLogBook = true;
                };
                onChanged(configEntry.Value);
                reloadLogBook = true;
            }

            ModSettingsManager.AddOption(new IntSliderOption(configEntry, new IntSliderConfig { min = min, max = max }), Main.ModGUID, Main.ModName);
        }

        public static void AddFloatOption(ConfigEntry<float> configEntry, float min, float max, Action<float> onChanged = null)
        {
            if (onChanged != null)
            {
                configEntry.SettingChanged += (arg1, arg2) =>
                {
                    onChanged(configEntry.Value);
                    reloadLogBook = true;
                };
                onChanged(configEntry.Value);
                reloadLogBook = true;
            }

            // The slider moves in steps of 0.01 between min and max.
            ModSettingsManager.AddOption(new StepSliderOption(configEntry, new StepSliderConfig { min = min, max = max, increment = 0.01f }), Main.ModGUID, Main.ModName);
        }
    }
}

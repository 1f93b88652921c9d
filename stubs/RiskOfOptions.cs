// Stand-in for RiskOfOptions, not its menu: keeps the description, icon and options that a mod adds,
// and a checkbox sets its config entry as the menu's checkbox does.
using System.Collections.Generic;
using BepInEx.Configuration;
using RiskOfOptions.OptionConfigs;
using RiskOfOptions.Options;
using UnityEngine;

namespace RiskOfOptions
{
    public static class ModSettingsManager
    {
        public static string description;
        public static Sprite icon;
        public static readonly List<BaseOption> options = new List<BaseOption>();

        public static void SetModDescription(string description, string modGuid, string modName) => ModSettingsManager.description = description;

        public static void SetModIcon(Sprite iconSprite) => icon = iconSprite;

        public static void AddOption(BaseOption option, string modGuid, string modName) => options.Add(option);
    }
}

namespace RiskOfOptions.Options
{
    public abstract class BaseOption { }

    public class CheckBoxOption : BaseOption
    {
        public readonly ConfigEntry<bool> configEntry;

        public CheckBoxOption(ConfigEntry<bool> configEntry) { this.configEntry = configEntry; }

        public void SetValue(bool value) => configEntry.Value = value;
    }

    /// <summary>
    /// The slider constructors drop their entry and config, unlike RiskOfOptions, which keeps them
    /// to show and set the value.
    /// </summary>
    public class IntSliderOption : BaseOption
    {
        public IntSliderOption(ConfigEntry<int> configEntry, IntSliderConfig config) { }
    }

    public class StepSliderOption : BaseOption
    {
        public StepSliderOption(ConfigEntry<float> configEntry, StepSliderConfig config) { }
    }
}

namespace RiskOfOptions.OptionConfigs
{
    public class IntSliderConfig
    {
        public int min, max;
    }

    public class StepSliderConfig
    {
        public float min, max, increment;
    }
}

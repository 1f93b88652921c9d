// Stand-in for BepInEx: the plug-in attributes, the plug-in base class with its config file, the list
// of loaded plug-ins, and a config file of plain [Section] and key = value lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        /// <summary>
        /// Both constructors drop their arguments, so this stub checks no dependency and orders no
        /// loading, which BepInEx's chainloader does from them.
        /// </summary>
        public BepInDependency(string DependencyGUID, string MinimumDependencyVersion) { }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    /// <summary>
    /// Empty here; BepInEx's PluginInfo holds the plug-in's metadata and instance.
    /// </summary>
    public class PluginInfo { }

    public class BaseUnityPlugin : MonoBehaviour
    {
        /// <summary>BepInEx/config/GUID.cfg under the working directory.</summary>
        protected ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin plugin = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine("BepInEx", "config", plugin.GUID + ".cfg"), true);
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            path = configPath;
            if (File.Exists(path))
            {
                string section = "";
                foreach (string text in File.ReadAllLines(path))
                {
                    string line = text.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                    else if (!line.StartsWith("#") && line.Contains("=")) saved[section + "\n" + line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            else if (saveOnInit)
            {
                Save();
            }
        }

        /// <summary>Takes the value saved in the file, else the default, which is then written.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
            // Values convert with Convert.ChangeType, so a saved enum setting fails here, where
            // BepInEx's TOML converters read enums.
            if (saved.TryGetValue(section + "\n" + key, out string text)) entry.value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            // Every Bind adds a new entry, even for a section and key already bound, where BepInEx
            // hands back the existing entry.
            entries.Add(entry);
            Save();
            return entry;
        }

        internal void Save()
        {
            List<string> lines = new List<string>();
            foreach (IGrouping<string, ConfigEntryBase> section in entries.GroupBy(entry => entry.Section))
            {
                lines.Add("[" + section.Key + "]");
                foreach (ConfigEntryBase entry in section)
                {
                    lines.Add("");
                    lines.Add("## " + entry.Description);
                    lines.Add(entry.Key + " = " + Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture));
                }
                lines.Add("");
            }
            File.WriteAllLines(path, lines);
        }
    }

    public abstract class ConfigEntryBase
    {
        public string Section { get; }
        public string Key { get; }
        public string Description { get; }
        public object DefaultValue { get; }
        internal abstract object BoxedValue { get; }

        protected ConfigEntryBase(string section, string key, object defaultValue, string description)
        {
            Section = section;
            Key = key;
            DefaultValue = defaultValue;
            Description = description;
        }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        internal T value;

        public event EventHandler SettingChanged;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description) : base(section, key, defaultValue, description)
        {
            this.file = file;
            value = defaultValue;
        }

        internal override object BoxedValue => value;

        /// <summary>Setting a new value saves the file and raises SettingChanged; the same value does neither.</summary>
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                file.Save();
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

/*
 * Holds one item's config entries by name and type and renders its description from a template.
 * Entries are added after construction with AddValue and read back by name. GetFloat, GetInt and
 * GetBool return the live value only while the shared custom-stats toggle is on, and the bound
 * default otherwise. Description applies the same rule to every placeholder each time it is read,
 * so the text follows config changes.
 */
using BepInEx.Configuration;
using System;
using System.Collections.Generic;
namespace evraRo
{
    public class ConfigValues
    {
        private Dictionary<string, ConfigEntry<float>> floatEntries;
        private Dictionary<string, ConfigEntry<int>> intEntries;
        private Dictionary<string, ConfigEntry<bool>> boolEntries;

        /// <summary>
        /// May be null; the getters then treat it as off and return defaults.
        /// </summary>
        private ConfigEntry<bool> useCustomStats;

        private string descTemplate;

        private string[] descPlaceHolders; //e.g. percentHealth

        public ConfigValues(ConfigEntry<bool> useCustomStats, string descTemplate, string[] descPlaceHolders)
        {
            //Initialization: Creation of empty dictionary, storage of entern param 
            floatEntries = new Dictionary<string, ConfigEntry<float>>();
            intEntries = new Dictionary<string, ConfigEntry<int>>();
            boolEntries = new Dictionary<string, ConfigEntry<bool>>();
            this.useCustomStats = useCustomStats;
            this.descTemplate = descTemplate;
            this.descPlaceHolders = descPlaceHolders;
        }
        /// <summary>
        /// The overload is picked by the entry's type, not by T; adding a name twice for the same
        /// type throws.
        /// </summary>
        public void AddValue<T>(string name, ConfigEntry<float> configEntry)
        {
            floatEntries.Add(name, configEntry);
        }
        public void AddValue<T>(string name, ConfigEntry<bool> configEntry)
        {
            boolEntries.Add(name, configEntry);
        }
        public void AddValue<T>(string name, ConfigEntry<int> configEntry)
        {
            intEntries.Add(name, configEntry);
        }
        /// <summary>
        /// Returns the entry itself whatever the toggle says; an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public ConfigEntry<float> GetFloatConfig(string name)
        {
            return floatEntries[name];
        }
        public ConfigEntry<bool> GetBoolConfig(string name)
        {
            return boolEntries[name];
        }
        public ConfigEntry<int> GetIntConfig(string name)
        {
            return intEntries[name];
        }
        public float GetFloat(string name)
        {
            if (useCustomStats != null && useCustomStats.Value)
            {
                return floatEntries[name].Value;
            }
            // DefaultValue is typed object, hence the cast; it holds the default given to Bind,
            // such as 0.05 for Bloody Pillow.
            return (float)floatEntries[name].DefaultValue;
        }
        public int GetInt(string name)
        {
            if (useCustomStats != null && useCustomStats.Value)
            {
                return intEntries[name].Value;
            }
            return (int)intEntries[name].DefaultValue;
        }
        public bool GetBool(string name)
        {
            if (useCustomStats != null && useCustomStats.Value)
            {
                return boolEntries[name].Value;
            }
            return (bool)boolEntries[name].DefaultValue;
        }
        public string Description
        {
            get
            {
                string temDesc = descTemplate;
                for (int i = 0; i < descPlaceHolders.Length; i++)
                {
                    // For radius.float*1, '.' is at index 6 and '*' at 12, so type is .float (6
                    // characters from index 6), name is radius and multiplier is 1. A placeholder
                    // lacking either character makes Substring throw.
                    string type = descPlaceHolders[i].Substring(descPlaceHolders[i].IndexOf('.'), descPlaceHolders[i].IndexOf('*') - descPlaceHolders[i].IndexOf('.'));
                    string name = descPlaceHolders[i].Substring(0, descPlaceHolders[i].IndexOf('.'));
                    string multiplier = descPlaceHolders[i].Substring(descPlaceHolders[i].IndexOf('*') + 1);
                    switch (type)  //example.float*100
                    {
                        case ".float":
                            // Replace swaps every occurrence, even inside longer words, which is
                            // why Clown Nose lists its longer names first.
                            temDesc = temDesc.Replace(name, (GetFloat(name) * float.Parse(multiplier)).ToString());
                            break;
                        case ".int":
                            // The multiplier is ignored for ints; a type matching no case leaves
                            // the text unchanged.
                            temDesc = temDesc.Replace(name, GetInt(name).ToString());
                            break;
                        case ".bool":
                            temDesc = temDesc.Replace(name, GetBool(name).ToString());
                            break;
                    }
                }
                return temDesc;
            }
        }
    }
}

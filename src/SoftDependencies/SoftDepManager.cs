/*
 * Marks the Risk of Options integration as enabled when a plugin with its GUID is loaded.
 */
using BepInEx;
using BepInEx.Bootstrap;

namespace evraRo.SoftDependencies
{
    public static class SoftDepManager
    {
        public static void Init()
        {
            var plugInfos = Chainloader.PluginInfos;
            if (plugInfos.ContainsKey("com.rune580.riskofoptions"))
            {
                RiskOfOptionsDep.enabled = true;
            }
        }
    }
}

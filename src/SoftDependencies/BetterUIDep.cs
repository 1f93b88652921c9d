using BepInEx;
using Newtonsoft.Json.Utilities;
using RiskOfOptions.Options;

namespace evraRo.SoftDependencies
{
    /// <summary>
    /// Holds no code. Nothing shown calls it.
    /// </summary>
    class BetterUIDep
    {

    }
}

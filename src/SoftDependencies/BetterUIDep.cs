using BepInEx;
using Newtonsoft.Json.Utilities;
using RiskOfOptions.Options;

namespace evraRo.SoftDependencies
{
    /// <summary>
    /// Holds no code. Nothing calls it.
    /// </summary>
    class BetterUIDep
    {

    }
}

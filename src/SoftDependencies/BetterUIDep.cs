using BepInEx;
using Newtonsoft.Json.Utilities;
using R2API;
using RiskOfOptions.Options;
using RoR2;
using RoR2.UI.LogBook;
using UnityEngine;

namespace evraRo.SoftDependencies
{
    /// <summary>
    /// Holds no code. Nothing shown calls it.
    /// </summary>
    class BetterUIDep
    {

    }
}

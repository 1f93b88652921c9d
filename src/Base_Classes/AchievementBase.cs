using BepInEx.Configuration;

namespace evraRo.Base_Classes
{
    /// <summary>
    /// An achievement that Main.VerifyAchievements binds an enable flag for and initialises.
    /// </summary>
    public abstract class AchievementBase
    {
        public abstract string AchievementNameToken { get; }

        public abstract void Init(ConfigFile config);
    }
}

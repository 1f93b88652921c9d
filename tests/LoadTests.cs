/*
 * Checks the one-time load of the shared game: the printed counts of 14 items and 9 buffs match
 * the dictionaries, each item's four text tokens resolve to a registered text other than the
 * token, and the config file in the load folder holds defaults such as custom stats off and Weed
 * Wacker on.
 */
using System.IO;
using evraRo;
using R2API;
using Xunit;

namespace Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadRegistersEveryItemAndBuffWithItsTextsAndWritesTheConfig()
        {
            _ = Loaded.Game;
            Assert.Contains("14 items, 9 buffs", Loaded.LoadOutput);
            Assert.Equal(14, Main.ItemDict.Count);
            Assert.Equal(9, Main.BuffDict.Count);
            foreach (var item in Main.ItemDict.Values)
            {
                foreach (string token in new[] { item.nameToken, item.pickupToken, item.descriptionToken, item.loreToken })
                {
                    Assert.NotEqual(token, LanguageAPI.GetString(token));
                }
            }
            string config = File.ReadAllText(Path.Combine(Loaded.Folder, Example.ConfigPath));
            Assert.Contains("use custom stats = False", config);
            Assert.Contains("enable Weed Wacker = True", config);
            Assert.Contains("Weed Wacker damage increase = 2", config);
        }
    }
}

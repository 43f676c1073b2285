/*
 * Checks that player data saved through PlayerDataConnector to dat.dat in the test data directory
 * loads into a new connector. The check covers defaults for unset values, the default unlocked
 * item ids, custom int lists and per-level statistics. It also checks that a file holding a
 * different serialized type makes NewPlayerData.Load throw a SerializationException.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class PersistenceTests : GameTest {
    [Fact]
    public void SavedProgressLoadsIntoAFreshConnector() {
        PlayerDataConnector saved = new PlayerDataConnector(new NewPlayerData(), new NewPlayerDataGUI());
        saved.Load();
        saved.SetInt("Points", 40);
        saved.SetInt("musicOn", 0);
        // The returned list is the one that gets saved, so adding 7 here is persisted.
        saved.GetUnlockedItemIds().Add(7);
        saved.playerData.intLists["scores"] = new List<int> { 4, 9 };
        // Statistics are changed through the returned object and saved along with it.
        NewPlayerData.PlayerLevelStatistics level = saved.GetLevelStatistics(2);
        level.played = true;
        level.starCount = 2;
        level.bestScore = 23;
        saved.Save();
        Assert.True(File.Exists(Path.Combine(dataDirectory, "dat.dat")));

        PlayerDataConnector loaded = new PlayerDataConnector(new NewPlayerData(), new NewPlayerDataGUI());
        loaded.Load();
        Assert.Equal(40, loaded.GetInt("Points"));
        Assert.Equal(0, loaded.GetInt("musicOn"));
        // soundOn was never set and loads as 1.
        Assert.Equal(1, loaded.GetInt("soundOn"));
        // Ids 0 to 2 are unlocked by default, and 7 follows them.
        Assert.Equal(new List<int> { 0, 1, 2, 7 }, loaded.GetUnlockedItemIds());
        Assert.Equal(new List<int> { 4, 9 }, loaded.playerData.intLists["scores"]);
        Assert.True(loaded.ItemIsUnlocked(7));
        Assert.False(loaded.ItemIsUnlocked(8));
        NewPlayerData.PlayerLevelStatistics statistics = loaded.GetLevelStatistics(2);
        Assert.True(statistics.played);
        Assert.Equal(2, statistics.starCount);
        Assert.Equal(23, statistics.bestScore);
        Assert.False(loaded.GetLevelStatistics(3).played);
    }

    [Fact]
    public void AFileHoldingAnotherTypeIsRefused() {
        using (FileStream file = File.Create(Path.Combine(dataDirectory, "dat.dat"))) {
            // BinaryFormatter writes a dictionary of DateTime values under the save file's name.
            new BinaryFormatter().Serialize(file, new Dictionary<string, System.DateTime> { { "Points", System.DateTime.Now } });
        }
        NewPlayerData data = new NewPlayerData();
        Assert.Throws<SerializationException>(() => data.Load());
    }
}

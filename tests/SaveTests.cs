using Xunit;

public class SaveTests
{
    [Fact]
    public void SavedGameIsLoadedBackThroughTheApplicationModel()
    {
        Game.Fresh();
        var data = ApplicationModel.SaveData;
        data.Coins = 321;
        data.HighScore = 45;
        new SaveGame<SaveData>(data).Save();

        Game.Static(typeof(ApplicationModel), "saveData", null);

        Assert.Equal(321, ApplicationModel.SaveData.Coins);
        Assert.Equal(45, ApplicationModel.SaveData.HighScore);
        Assert.Contains(ApplicationModel.SaveData.PowerUpPool, p => p.powerUpID == 0);
    }

    [Fact]
    public void NewSaveSeedsItsListsOnce()
    {
        var data = new SaveData();
        Assert.True(data.InitializeLists());
        Assert.False(data.InitializeLists());
        Assert.Equal(new[] { 0 }, data.OwnedCharacters.ToArray());
    }
}

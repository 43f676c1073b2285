using System.Linq;
using Xunit;

public class MenuTests : GameTest {
    static void AssertCards(int unlocked, int selected) {
        var cards = All<LevelButton>();
        Assert.Equal(10, cards.Count);
        for (int i = 0; i < cards.Count; i++) {
            Assert.Equal(i < unlocked, cards[i].button.interactable);
            Assert.Equal(i >= unlocked, cards[i].lockImage.activeSelf);
            Assert.Equal(i == selected, cards[i].selectedFrame.activeSelf);
        }
    }

    [Fact]
    public void J1_StartShowsTheMenuWithTheSavedProgress() {
        string output = Output(StartGame);
        MenuManager menu = Game.menuManager;
        Assert.True(menu.gameObject.activeInHierarchy);
        Assert.Equal("0", menu.pointsText.text);
        Assert.Equal("0", menu.highScoreText.text);
        Assert.Equal("0", menu.shopManager.pointsText.text);
        Assert.Equal("0", Game.hud.pointsText.text);
        AssertCards(1, 0);
        Assert.Equal("sound_on", menu.soundButton.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("music_on", menu.musicButton.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(Game.soundManager.audioSource.isPlaying);
        Assert.Contains("[ads] banner shown", output);

        Game.pData.SetInt("Points", 40);
        Game.pData.SetInt("highscore", 12);
        Game.pData.SetInt("unlockedLevelCount", 3);
        Game.pData.Save();
        StartGame();
        Assert.Equal("40", Game.menuManager.pointsText.text);
        Assert.Equal("40", Game.hud.pointsText.text);
        Assert.Equal("12", Game.menuManager.highScoreText.text);
        AssertCards(3, 2);
    }
}

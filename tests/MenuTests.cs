/*
 * Checks the main menu and its panels through the GameTest harness. It covers saved progress shown
 * at start, the level cards, the shop, the settings and tutorial panels both in the menu and
 * during a level, keyboard shortcuts, ad behaviour read from the captured log, the remove-ads
 * purchase and the visual theme. When a later start must see progress, the values are set in
 * Game.pData and saved before StartGame. Results are checked on screen and also by loading a fresh
 * NewPlayerData from disk.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest {
    /// <summary>
    /// Checks all ten level cards. The first unlocked cards are interactable and show no lock, the
    /// rest are locked, and only the selected index shows its frame. For example, AssertCards(3, 2)
    /// expects cards 0 to 2 open and card 2 framed.
    /// </summary>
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
    public void StartShowsTheMenuWithTheSavedProgress() {
        // Output captures the log written while StartGame runs; the banner check below reads it.
        string output = Output(StartGame);
        MenuManager menu = Game.menuManager;
        Assert.True(menu.gameObject.activeInHierarchy);
        Assert.Equal("0", menu.pointsText.text);
        Assert.Equal("0", menu.highScoreText.text);
        Assert.Equal("0", menu.shopManager.pointsText.text);
        Assert.Equal("0", Game.hud.pointsText.text);
        AssertCards(1, 0);
        Assert.Equal("sound_on", menu.soundButton.GetComponent<Image>().sprite.name);
        Assert.Equal("music_on", menu.musicButton.GetComponent<Image>().sprite.name);
        Assert.True(Game.soundManager.audioSource.isPlaying);
        Assert.Contains("[ads] banner shown", output);

        // These values are saved before the second StartGame so the restart reads them back. With
        // three levels open, the selection lands on index 2.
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

    [Fact]
    public void TheShopSellsItemsForPoints() {
        StartGame();
        // 250 points are enough for the item at index 3, priced 200, and leave 50.
        Game.pData.SetInt("Points", 250);
        Assert.True(Engine.Click("ShopButton"));
        Engine.Frame();
        var items = All<ShopItemUI>();
        Assert.Equal(18, items.Count);
        Assert.Equal("200", items[3].priceLabel.text);
        Assert.Equal("2", items[3].plusPoint1.text);
        // The first three items, ids 0 to 2, start unlocked.
        Assert.Equal(new[] { true, true, true, false, false }, items.Take(5).Select(i => i.unlockedPanel.activeSelf));

        // The fourth ShopItem clone is items[3]. Buying it takes its price from the points and
        // saves id 3.
        Assert.True(Engine.Click("ShopItem(Clone)", 4));
        Assert.True(items[3].unlockedPanel.activeSelf);
        Assert.Equal("50", Game.menuManager.shopManager.pointsText.text);
        Assert.Equal("50", Game.menuManager.pointsText.text);
        NewPlayerData saved = new NewPlayerData();
        saved.Load();
        Assert.Equal(50, saved.GetInt("Points"));
        Assert.Contains(3, saved.unlockedItemIds);
        // With 50 points left, clicking the fifth item buys nothing, and clicking the owned fourth
        // item again takes no points.
        Engine.Click("ShopItem(Clone)", 5);
        Engine.Click("ShopItem(Clone)", 4);
        Assert.False(items[4].unlockedPanel.activeSelf);
        Assert.Equal(50, Game.pData.GetInt("Points"));

        Assert.True(Engine.Click("ShopTutorialButton"));
        Assert.True(Game.menuManager.shopManager.tutorialPanel.activeSelf);
        Assert.True(Engine.Click("ShopTutorialCloseButton"));
        Assert.False(Game.menuManager.shopManager.tutorialPanel.activeSelf);
        Assert.True(Engine.Click("ShopCloseButton"));
        Assert.False(Game.menuManager.shopManager.gameObject.activeSelf);

        // Car4 matches item id 3, bought above, so it can now appear in traffic. The 90-second
        // limit gives it a long window.
        Play(1);
        RunUntil(() => All<MovingObject>().Any(c => c.name == "Car4(Clone)"), 90f);
    }

    [Fact]
    public void SettingsAndTutorialInTheMenuAndInALevel() {
        StartGame();
        MenuManager menu = Game.menuManager;
        Assert.True(Engine.Click("SettingsButton"));
        Assert.True(menu.settingsPanel.activeSelf);
        // Turning sound off is stored as 0 under soundOn.
        Engine.Click("SoundButton");
        Assert.Equal(0, Game.pData.GetInt("soundOn"));
        Assert.Equal("sound_off", menu.soundButton.GetComponent<Image>().sprite.name);
        // With music off the music source stops, yet an effect played on the SoundFx group still
        // plays, so the two settings act separately.
        Engine.Click("MusicButton");
        Assert.False(Game.soundManager.audioSource.isPlaying);
        AudioSource effect = Game.soundManager.InitializeSoundFXAudioSource(Game.soundManager.gameObject, SoundManager.MixerGroups.SoundFx);
        Game.soundManager.PlaySound(effect);
        Assert.True(effect.isPlaying);
        Assert.Equal("music_off", menu.musicButton.GetComponent<Image>().sprite.name);
        NewPlayerData saved = new NewPlayerData();
        saved.Load();
        Assert.Equal(0, saved.GetInt("musicOn"));
        Engine.Click("MusicButton");
        Assert.True(Game.soundManager.audioSource.isPlaying);
        Assert.Equal("music_on", menu.musicButton.GetComponent<Image>().sprite.name);
        Assert.True(Engine.Click("SettingsCloseButton"));
        Assert.False(menu.settingsPanel.activeSelf);
        Assert.True(Engine.Click("TutorialButton"));
        Assert.True(menu.tutorialPanel.activeSelf);
        Assert.True(Engine.Click("TutorialCloseButton"));
        Assert.False(menu.tutorialPanel.activeSelf);

        // During a level the HUD buttons open the same menu panels over the game and pause it,
        // with the menu's own background image disabled.
        Play(1);
        Assert.True(Engine.Click("HudSettingsButton"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menu.gameObject.activeSelf && menu.settingsPanel.activeSelf);
        Assert.False(menu.GetComponent<Image>().enabled);
        Assert.True(Engine.Click("SettingsCloseButton"));
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Engine.Click("HudTutorialButton"));
        Assert.True(menu.tutorialPanel.activeSelf);
        Assert.True(Engine.Click("TutorialCloseButton"));
        Assert.False(menu.gameObject.activeSelf);

        // X opens the tutorial and C closes it; A opens settings and S closes them. Each key needs
        // a frame to take effect.
        Engine.PressKey(KeyCode.X);
        Engine.Frame();
        Assert.True(menu.tutorialPanel.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.PressKey(KeyCode.C);
        Engine.Frame();
        Assert.False(menu.gameObject.activeSelf);
        Engine.PressKey(KeyCode.A);
        Engine.Frame();
        Assert.True(menu.settingsPanel.activeSelf);
        Engine.PressKey(KeyCode.S);
        Engine.Frame();
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Plays Level1 three times and returns to the menu after each play. Only the first two returns
    /// get a frame here, so the third scene change is handled inside the captured 0.1 s run whose
    /// log is returned.
    /// </summary>
    static string ThreePlaysAndBack() {
        for (int i = 0; i < 3; i++) {
            Play(1);
            Game.LoadScene("MenuScene");
            if (i < 2) Engine.Frame();
        }
        return Output(() => Engine.Run(0.1f));
    }

    [Fact]
    public void BannerAtStartAndAnInterstitialAfterThreePlays() {
        Assert.Contains("[ads] banner shown", Output(StartGame));
        // After three plays the interstitial is shown and GameManager.gamePlayAmountForAds is back
        // at 0.
        Assert.Contains("[ads] interstitial shown", ThreePlaysAndBack());
        Assert.Equal(0, GameManager.gamePlayAmountForAds);

        // With noAds saved as 1, the next start loads neither the banner nor the interstitial, but
        // the rewarded video still loads.
        Game.pData.SetInt("noAds", 1);
        Game.pData.Save();
        string output = Output(StartGame);
        Assert.DoesNotContain("[ads] banner shown", output);
        Assert.DoesNotContain("[ads] interstitial loaded", output);
        Assert.Contains("[ads] rewarded video loaded", output);
        Assert.DoesNotContain("[ads] interstitial shown", ThreePlaysAndBack());
    }

    [Fact]
    public void RemoveAdsIsBoughtOnlyWhenTheStoreTakesPayment() {
        StartGame();
        string output = Output(() => {
            // Without accepted payment nothing is logged within 3.9 s. The failure arrives in the
            // following 0.2 s, and noAds stays 0.
            Assert.True(Engine.Click("RemoveAdsButton"));
            Engine.Run(3.9f);
        });
        Assert.DoesNotContain("trying to buy", output);
        output = Output(() => Engine.Run(0.2f));
        Assert.Contains("OnPurchaseFailed", output);
        Assert.Equal(0, Game.pData.GetInt("noAds"));

        // Once the store accepts payment, the purchase destroys the banner and the interstitial
        // and saves noAds as 1.
        UnityPurchasing.AcceptPaymentInTests(true);
        output = Output(() => {
            Engine.Click("RemoveAdsButton");
            Engine.Run(4.1f);
        });
        Assert.Contains("[ads] banner destroyed", output);
        Assert.Contains("[ads] interstitial destroyed", output);
        NewPlayerData saved = new NewPlayerData();
        saved.Load();
        Assert.Equal(1, saved.GetInt("noAds"));
    }

    [Fact]
    public void TheThemeDressesTheLevelHudShopAndCars() {
        // A Themeable enabled before any game manager exists logs "game manager null" and throws
        // nothing. The object stays inactive until its group id is set, so enabling it runs with
        // that id.
        GameObject early = new GameObject("Early");
        early.SetActive(false);
        early.AddComponent<SpriteRenderer>();
        early.AddComponent<Themeable>().themeGroupId = "background";
        string output = Output(() => early.SetActive(true));
        Assert.Contains("game manager null", output);
        Assert.DoesNotContain("Exception", output);

        StartGame();
        VisualManager visuals = Game.visualManager;
        var keys = new[] { "background", "theme_preview", "crosswalk", "road_border", "road_texture", "ui_bar_full", "ui_popup_background_white", "shop_coins_border", "shop_panel_background", "random_item1", "random_item5", "item1", "item18_shadow" };
        // Keys with a ui_ or shop_ prefix map to sprites named without it: ui_bar_full gives
        // bar_full and shop_coins_border gives coins_border.
        foreach (string key in keys) Assert.Equal(key.Substring(key.StartsWith("ui_") ? 3 : key.StartsWith("shop_") ? 5 : 0), visuals.GetSprite(key).name);
        Assert.Equal("bar_full", Game.hud.filledBar.sprite.name);

        Engine.Click("ShopButton");
        Engine.Frame();
        ShopItemUI item = All<ShopItemUI>()[6];
        Assert.Equal("item7", item.itemImage.sprite.name);
        Assert.Equal("item7_shadow", item.lockedItemImage.sprite.name);

        Play(1);
        Assert.Equal("background", GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
        Assert.All(All<Lane>(), lane => Assert.Equal("road_texture", lane.GetComponent<SpriteRenderer>().sprite.name));
        Engine.Frame();
        MovingObject car = Road(0).movingObjects[0];
        // A car's second SpriteRenderer holds its shadow sprite, so "Car4(Clone)" expects
        // item4_shadow.
        Assert.Equal(car.name.Replace("Car", "item").Replace("(Clone)", "_shadow"), car.GetComponentsInChildren<SpriteRenderer>()[1].sprite.name);
    }
}

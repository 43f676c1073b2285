/*
 * Drives whole gameplay scenarios through the shared GameTest harness: each test starts the game,
 * loads a level, advances simulated time and then checks the scene, the HUD, the static
 * GameManager counters and the saved player data. The tests cover the level strip, car spawning,
 * tapping cars, scoring and stars, pooling, the night level, and the crash flow with its result
 * panels and second-chance offer. They rely on Play(n) loading Level n at zero-based index n - 1.
 * Several tests lower Level1's star limits through StarLimits before Play, so that a few cars are
 * enough to reach the thresholds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest {
    /// <summary>Level1's star limits, lowered so that a few cars reach them.</summary>
    static void StarLimits(int one, int two, int three) {
        // Index 0 belongs to Level1, because Play(n) makes levelProperties[n - 1] the current
        // Game.levelProperty. Call this before Play so the run uses the new limits.
        LevelProperty limits = Game.levelProperties[0];
        limits.oneStarLimit = one;
        limits.twoStarLimit = two;
        limits.threeStarLimit = three;
    }

    [Fact]
    public void TheStripSelectsALevelAndTheButtonsLoadIt() {
        // The argument leaves three levels open here, which decides which cards and selections can
        // play below.
        StartGame(3);
        MenuManager menu = Game.menuManager;
        // Scrolling the strip sets the selection. At 0.12 it lands on zero-based level 2 (Level3),
        // which is unlocked, so only the enabled play button is active.
        menu.sr.horizontalNormalizedPosition = 0.12f;
        Assert.Equal(2, menu.currentlySelectedLevel);
        Assert.True(menu.enabledPlay.gameObject.activeSelf);
        Assert.False(menu.disabledPlay.gameObject.activeSelf);
        // At 0.4 the selection moves to zero-based level 5, past the three unlocked levels, so
        // only the disabled play button shows.
        menu.sr.horizontalNormalizedPosition = 0.4f;
        Assert.Equal(5, menu.currentlySelectedLevel);
        Assert.False(menu.enabledPlay.gameObject.activeSelf);
        Assert.True(menu.disabledPlay.gameObject.activeSelf);

        // The click on the fourth card reports failure because that level is locked. The third
        // card loads Level3, whose currentLevelIndex is the zero-based 2.
        Assert.False(Engine.Click("LevelCard(Clone)", 4));
        Assert.True(Engine.Click("LevelCard(Clone)", 3));
        Engine.Frame();
        Assert.Equal("Level3", Game.currentScene.name);
        Assert.Equal(2, Game.currentLevelIndex);

        // Returning to the menu and letting a frame pass before the next Play checks that a new
        // choice replaces index 2.
        Game.LoadScene("MenuScene");
        Engine.Frame();
        Play(2);
        Assert.Equal(1, Game.currentLevelIndex);
    }

    [Fact]
    public void ALevelStartsAfreshAndSpawnsUnlockedCarsOnBothRoads() {
        StartGame(2);
        // Leftovers from an earlier run: points, a star count, a lit star and an open end panel.
        // Play must reset all of them.
        Game.LocalPoints = 5;
        GameManager.starCount = 2;
        Game.hud.ActivateStar(1);
        Game.hud.endGamePanel.SetActive(true);
        Play(2);
        Assert.Same(Game.levelProperties[1], Game.levelProperty);
        Assert.Equal(0, GameManager.starCount);
        Assert.Equal(0, Game.LocalPoints);
        Assert.Equal("star_left_off", Game.hud.starLeft.sprite.name);
        Assert.False(Game.hud.endGamePanel.activeSelf);
        Assert.False(Game.menuManager.gameObject.activeSelf);
        // For Level2 only the second of the five mid-point labels is shown.
        Assert.Equal(new[] { false, true, false, false, false }, Game.hud.midPointsTexts.Select(t => t.gameObject.activeSelf));
        Assert.Equal(0.2f, Game.soundManager.audioSource.volume, 3);

        // One frame is enough for both roads to spawn their first cars.
        Engine.Frame();
        Assert.NotEmpty(Road(0).movingObjects);
        Assert.NotEmpty(Road(1).movingObjects);
        // Samples every car on both roads once per simulated second for twelve seconds. The loop
        // increment runs Engine.Run(1f) after each pass.
        for (int second = 0; second < 12; second++, Engine.Run(1f)) {
            for (int road = 0; road < 2; road++) {
                foreach (MovingObject car in Road(road).movingObjects) {
                    // Car names have the form CarN(Clone), and the text between index 3 and '(' is
                    // N; "Car2(Clone)" gives 2. Cars 1 to 3 match the item ids 0 to 2 that are
                    // unlocked by default.
                    Assert.Contains(int.Parse(car.name.Substring(3, car.name.IndexOf('(') - 3)), new[] { 1, 2, 3 });
                    Assert.InRange(car.velocity, 2.5f, 3.0f);
                    // Road 0 carries traffic to the right and road 1 carries it upward.
                    Assert.Equal(road == 0 ? Vector3.right : Vector3.up, car.direction);
                }
            }
        }
    }

    [Fact]
    public void ATapStopsACarAndTheNextSendsItOn() {
        StartGame();
        Play(1);
        UpRoadSpawns(false);
        MovingObject car = null;
        // The assignment inside the lambda keeps the first car on road 0. Unity's bool conversion
        // of the object stays false until a car exists, and the wait ends once that car has passed
        // x = -2.
        RunUntil(() => (car = Road(0).movingObjects.FirstOrDefault()) && car.transform.position.x > -2f);
        Tap(car);
        Assert.True(car.stopped);
        Engine.Run(1f);
        float x = car.transform.position.x;
        Engine.Run(1f);
        // Over two one-second runs the position stays equal to two decimals, so a stopped car does
        // not move.
        Assert.Equal(x, car.transform.position.x, 2);

        Tap(car);
        Assert.False(car.stopped);
        Engine.Run(0.5f);
        // Half a second after the second tap the car has gained more than one unit, so it is
        // moving again at over 2 units per second.
        Assert.True(car.transform.position.x > x + 1f);

        // A tap at a screen point away from the car leaves the car moving.
        Engine.Tap(540, 1600);
        Engine.Frame();
        Assert.False(car.stopped);
        // After Crash the car reports stopped, and a tap does not release it.
        car.Crash();
        Tap(car);
        Assert.True(car.crashed);
        Assert.True(car.stopped);
    }

    [Fact]
    public void ACarLeavingTheCrosswalkScoresAndLightsStars() {
        StartGame();
        StarLimits(1, 2, 3);
        Play(1);
        UpRoadSpawns(false);
        // With limits 1, 2, 3, the first point already reaches the one-star limit.
        RunUntil(() => Game.LocalPoints == 1);
        // The point is written to pData at once and shown on the HUD, on the menu label and on the
        // first mid-point label.
        Assert.Equal(1, Game.pData.GetInt("Points"));
        Assert.Equal("1", Game.hud.pointsText.text);
        Assert.Equal("1", Game.menuManager.pointsText.text);
        Assert.Equal("1", Game.hud.midPointsTexts[0].text);
        // One point against a three-star limit of 3 fills a third of the bar, and at 3 points the
        // bar is full.
        Assert.Equal(1f / 3f, Game.hud.filledBar.fillAmount, 3);
        Assert.Equal(1, GameManager.starCount);
        Assert.Equal("starleft_on", Game.hud.starLeft.sprite.name);
        Assert.Equal("star_mid_off", Game.hud.starMid.sprite.name);
        // The crosswalk tint and the party particles appear after one more frame.
        Engine.Frame();
        Assert.True(Road(0).crosswalkAttached.color.b < 1f);
        Assert.True(Road(0).partyParticles.isPlaying);

        // The longer limit of 40 is there because two more cars must cross.
        RunUntil(() => Game.LocalPoints == 3, 40f);
        Assert.Equal(3, GameManager.starCount);
        Assert.Equal("starmid_on", Game.hud.starMid.sprite.name);
        Assert.Equal("starright_on", Game.hud.starRight.sprite.name);
        Assert.Equal(1f, Game.hud.filledBar.fillAmount, 3);
    }

    [Fact]
    public void ACarLeavingItsRoadGoesBackToItsPool() {
        StartGame();
        Play(1);
        UpRoadSpawns(false);
        MovingObject car = null;
        RunUntil(() => (car = Road(0).movingObjects.FirstOrDefault()) != null);
        // Waits first for a car to appear, then for that same car to be deactivated after it
        // leaves the road.
        RunUntil(() => !car.gameObject.activeSelf);
        Assert.DoesNotContain(car, Road(0).movingObjects);
        // Car names count from 1 and pool indices from 0, so "Car3(Clone)" gives 3 - 1 = 2.
        int itemId = int.Parse(car.name.Substring(3, car.name.IndexOf('(') - 3)) - 1;
        // The pool hands back the very instance that was deactivated.
        Assert.Same(car, Game.poolManager.GetByIndex(itemId));
    }

    [Fact]
    public void Level7IsTheNightLevel() {
        // Ten open levels make Level7 playable.
        StartGame(10);
        Play(7);
        Engine.Frame();
        Assert.All(Road(0).movingObjects, car => Assert.True(car.headlights.gameObject.activeSelf));
        // Assert.All also passes on an empty list, so this line requires that cars exist.
        Assert.NotEmpty(Road(0).movingObjects);
        Game.LoadScene("MenuScene");
        Engine.Frame();
        // Level6 afterwards shows that headlights do not carry over from the night level.
        Play(6);
        Engine.Frame();
        Assert.NotEmpty(Road(0).movingObjects);
        Assert.All(Road(0).movingObjects, car => Assert.False(car.headlights.gameObject.activeSelf));
    }

    [Fact]
    public void ACrashSavesTheRunAndShowsTheResultPanels() {
        StartGame();
        // Limits 1, 2, 30 let two points earn two stars but never three.
        StarLimits(1, 2, 30);
        Play(1);
        // Marking the second chance as used skips the rewarded-video offer, so the result panels
        // follow the crash directly.
        GameManager.secondChanceUsed = true;
        UpRoadSpawns(false);
        RunUntil(() => Game.LocalPoints == 2);
        CrashAtTheCrossing();

        Assert.Equal(2, Road(0).movingObjects.Concat(Road(1).movingObjects).Count(c => c.crashed));
        Assert.Contains(Game.soundManager.GetComponentsInChildren<AudioSource>(), s => s.clip == Game.soundManager.crashSound && s.isPlaying);
        // A fresh NewPlayerData loaded from disk shows the run was saved at crash time, before any
        // panel closes.
        NewPlayerData saved = new NewPlayerData();
        saved.Load();
        Assert.Equal(2, saved.GetInt("highscore"));
        // Two stars on Level1 raise unlockedLevelCount from 1 to 2.
        Assert.Equal(2, saved.GetInt("unlockedLevelCount"));
        NewPlayerData.PlayerLevelStatistics statistics = saved.GetLevelStatistics(0);
        Assert.True(statistics.played);
        Assert.Equal(2, statistics.starCount);
        Assert.Equal(2, statistics.bestScore);

        // The panel opens between 2.9 and 3.1 seconds after the crash and pauses the game with
        // timeScale 0.
        Engine.Run(2.9f);
        Assert.False(Game.hud.endGameMessagePanel.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Game.hud.endGameMessagePanel.gameObject.activeSelf);
        Assert.False(Game.hud.endGamePanel.activeSelf);
        // Because a level was unlocked, the message panel replaces the plain end panel.
        Assert.Equal("YOU HAVE UNLOCKED\n NEXT LEVEL!", Game.hud.endGameMessagePanel.messageText.text);
        Assert.Equal(2, Game.hud.endGameMessagePanel.stars.Count(s => s.activeSelf));
        Assert.Equal(0f, Time.timeScale);

        // Closing the panel returns to the menu and restores timeScale 1. Card 0 shows the saved
        // stars and best score, card 1 is open and card 2 stays locked.
        Assert.True(Engine.Click("MessageCloseButton"));
        Engine.Frame();
        Assert.Equal("MenuScene", Game.currentScene.name);
        Assert.Equal(1f, Time.timeScale);
        LevelButton[] cards = All<LevelButton>().ToArray();
        Assert.Equal(2, cards[0].stars.Count(s => s.activeSelf));
        Assert.Equal("2", cards[0].bestScoreText.text);
        Assert.True(cards[1].button.interactable);
        Assert.False(cards[2].button.interactable);
    }

    [Fact]
    public void ACrashWithoutStarsShowsTheEndPanelAndKeepsTheLevelsLocked() {
        StartGame();
        Play(1);
        GameManager.secondChanceUsed = true;
        UpRoadSpawns(false);
        // No point is scored, so no star is earned and unlockedLevelCount stays at 1.
        CrashAtTheCrossing();
        Assert.Equal(1, Game.pData.GetInt("unlockedLevelCount"));
        // Without stars, the plain end panel appears after about three seconds.
        Engine.Run(3.1f);
        Assert.True(Game.hud.endGamePanel.activeSelf);
        Assert.False(Game.hud.endGameMessagePanel.gameObject.activeSelf);
        Assert.True(Engine.Click("EndGameBackButton"));
        Engine.Frame();
        Assert.Equal("MenuScene", Game.currentScene.name);
        Assert.True(All<LevelButton>()[0].lockImage.activeSelf == false && All<LevelButton>()[1].lockImage.activeSelf);
    }

    /// <summary>Starts Level1 with a star limit of 1 and crashes after the first point.</summary>
    static void CrashWithOneStar() {
        // One point earns one star, and the other two limits stay out of reach. The second chance
        // is left unused, so the offer follows the crash.
        StarLimits(1, 20, 30);
        Play(1);
        UpRoadSpawns(false);
        RunUntil(() => Game.LocalPoints == 1);
        CrashAtTheCrossing();
    }

    [Fact]
    public void TheRewardedVideoBuysOneSecondChance() {
        StartGame();
        CrashWithOneStar();
        Engine.Run(2.9f);
        Assert.False(Game.hud.secondChancePanel.gameObject.activeSelf);
        // The offer appears within 0.2 s after the 2.9 s mark, in place of the message panel, and
        // the game is paused.
        RunUntil(() => Game.hud.secondChancePanel.gameObject.activeSelf, 0.2f);
        Assert.False(Game.hud.endGameMessagePanel.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(1f);
        // One second in, the fill is between 0.72 and 0.76. It drains about a quarter per second
        // and empties in roughly four seconds, which fits the 4.1 s wait in the next test.
        Assert.InRange(Game.hud.secondChancePanel.imageToFill.fillAmount, 0.72f, 0.76f);

        // The click is logged as a rewarded video and resumes Level1 with its point and star kept.
        Assert.Contains("[ads] rewarded video shown", Output(() => Assert.True(Engine.Click("PlayVideoButton"))));
        Engine.Frame();
        Assert.Equal("Level1", Game.currentScene.name);
        Assert.False(Game.IsCrashed);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Game.LocalPoints);
        Assert.Equal(1, GameManager.starCount);
        UpRoadSpawns(false);
        Engine.Run(0.5f);
        // Half a second later Level1 is still the scene, so the resume did not end the run.
        Assert.Equal("Level1", Game.currentScene.name);

        // The single second chance is spent, so this crash leads straight to the message panel.
        CrashAtTheCrossing();
        Engine.Run(3.1f);
        Assert.False(Game.hud.secondChancePanel.gameObject.activeSelf);
        Assert.True(Game.hud.endGameMessagePanel.gameObject.activeSelf);
        Assert.StartsWith("GREAT JOB", Game.hud.endGameMessagePanel.messageText.text);
    }

    [Fact]
    public void TheOfferRunsOutOrIsDeclinedToTheMenu() {
        StartGame();
        CrashWithOneStar();
        // 3.1 s for the offer to appear plus 4.1 s for it to run out leads back to the menu.
        Engine.Run(3.1f + 4.1f);
        Assert.Equal("MenuScene", Game.currentScene.name);
        Assert.False(Game.hud.secondChancePanel.gameObject.activeSelf);

        // The same setup again from the menu, this time declined with the back button.
        CrashWithOneStar();
        Engine.Run(3.1f);
        Assert.True(Engine.Click("SecondChanceBackButton"));
        Engine.Frame();
        Assert.Equal("MenuScene", Game.currentScene.name);
    }
}

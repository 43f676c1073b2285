using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew on its own data folder, through the player's scenes.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string dataDirectory = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest() {
        Directory.CreateDirectory(dataDirectory);
        Application.persistentDataPath = dataDirectory;
        GameManager.applicationDirectory = dataDirectory;
    }

    protected static GameManager Game { get { return GameManager.Instance; } }

    /// <summary>A new start of the program: the game's statics as a new process has them.</summary>
    protected static void StartGame() {
        GameManager.secondChanceUsed = false;
        GameManager.videoCompleted = false;
        GameManager.starCount = 0;
        GameManager.gamePlayAmountForAds = 0;
        GameManager.nightMode = false;
        GameManager.adsQueueAction.Clear();
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    /// <summary>The components of that type on active objects, in creation order.</summary>
    protected static List<T> All<T>() where T : Component {
        return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c).ToList();
    }

    /// <summary>Starts anew with that many levels unlocked, as saved progress.</summary>
    protected static void StartGame(int unlockedLevels) {
        StartGame();
        Game.pData.SetInt("unlockedLevelCount", unlockedLevels);
        Game.pData.Save();
        StartGame();
    }

    /// <summary>Chooses the level on the strip and presses the start button.</summary>
    protected static void Play(int level) {
        Game.menuManager.sr.horizontalNormalizedPosition = (level - 1) * 0.1094788f;
        Assert.True(Engine.Click("PlayButton"));
        Engine.Frame();
        Assert.Equal("Level" + level, Game.currentScene.name);
    }

    protected static RoadBehavior Road(int index) { return All<RoadBehavior>()[index]; }

    /// <summary>Lets the up-driving road's spawner bring cars or not, so cars of the other road can pass alone.</summary>
    protected static void UpRoadSpawns(bool spawning) { Road(1).GetComponentsInChildren<Spawner>()[0].SetSpawning(spawning); }

    /// <summary>Runs frames until the condition holds; fails after that many seconds.</summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 30f) {
        for (int frame = 0; !condition(); frame++) {
            Assert.True(frame < seconds * 60, "condition not reached in " + seconds + " s");
            Engine.Frame();
        }
    }

    /// <summary>Touches the screen where the camera shows the car.</summary>
    protected static void Tap(Component target) {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        Engine.Tap(p.x, p.y);
        Engine.Frame();
    }

    /// <summary>Stops a car of the right-driving road on the crossing, so the next car driving up hits it.</summary>
    protected static void CrashAtTheCrossing() {
        MovingObject car = null;
        RunUntil(() => (car = Road(0).movingObjects.FirstOrDefault(c => c.transform.position.x > -0.4f && c.transform.position.x < 0f)) != null);
        Tap(car);
        UpRoadSpawns(true);
        RunUntil(() => Game.IsCrashed);
    }

    /// <summary>What the program printed while the action ran.</summary>
    protected static string Output(Action action) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            action();
        } finally {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Dispose() {
        Engine.Reset();
        Directory.Delete(dataDirectory, true);
    }
}

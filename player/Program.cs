// The start: does the host's part for the game in src/. Loads MenuScene, runs frames at 60 a
// second and reads typed commands from standard input (README.md lists them).
using System;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main calls Start once and then hands each input line to Execute. Every command that acts on the
/// game is followed by exactly one Engine.Frame, except wait, which passes time through Engine.Run,
/// and show, which only prints.
/// </summary>
public static class Program {
    /// <summary>A new start: the engine and the SDK stand-ins forget everything, MenuScene loads and runs its first frame.</summary>
    public static void Start() {
        Engine.Reset();
        RewardBasedVideoAd.ResetStandIn();
        // Each start resets the store to decline payment, so a test that wants a purchase to go
        // through must call AcceptPaymentInTests(true) after Start.
        UnityPurchasing.AcceptPaymentInTests(false);
        Scenes.Register();
        Engine.LoadFirstScene("MenuScene");
        Engine.Frame();
    }

    public static void Main(string[] args) {
        Start();
        Console.WriteLine("ready: show, click NAME [N], tap X Y, key A|S|X|C, scroll P, wait S, quit");
        string line;
        // The loop ends at end of input, where ReadLine gives null, or when Execute returns false
        // for quit; the null check comes first, so Execute never sees null.
        while ((line = Console.ReadLine()) != null && Execute(line)) { }
    }

    /// <summary>
    /// Invariant culture makes 0.5 parse the same under any system locale; text that is not a
    /// number throws FormatException, which Execute turns into the usage line.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>Runs one typed command; false for quit.</summary>
    public static bool Execute(string line) {
        // Empty entries are dropped, so extra spaces do not shift the words, and a blank line
        // gives no words and is skipped.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try {
            switch (words[0]) {
                case "quit":
                    return false;
                case "click":
                    // A missing NAME throws IndexOutOfRangeException and a non-numeric N throws
                    // FormatException, both ending in the usage line; when no button was pressed
                    // the frame still runs.
                    bool pressed = Engine.Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    Console.WriteLine(pressed ? "clicked " + words[1] : "no active interactable button " + words[1]);
                    Engine.Frame();
                    break;
                case "tap":
                    Engine.Tap(Number(words[1]), Number(words[2]));
                    Engine.Frame();
                    break;
                case "key":
                    // Upper-casing lets key a match KeyCode.A; a name that KeyCode lacks makes
                    // Enum.Parse throw ArgumentException, answered with the usage line.
                    Engine.PressKey(Enum.Parse<KeyCode>(words[1].ToUpperInvariant()));
                    Engine.Frame();
                    break;
                case "scroll":
                    GameManager.Instance.menuManager.sr.horizontalNormalizedPosition = Number(words[1]);
                    Engine.Frame();
                    break;
                case "wait":
                    // No extra frame here: Engine.Run takes the S seconds itself.
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
            Console.WriteLine("usage: show | click NAME [N] | tap X Y | key A|S|X|C | scroll P | wait S | quit");
        }
        return true;
    }

    /// <summary>Prints the scene: active texts, buttons (level cards with their stars and selection) and cars (at their screen pixel), and whether music plays.</summary>
    static void Show() {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale);
        foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy)) {
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            MovingObject car = go.GetComponent<MovingObject>();
            if (text) Console.WriteLine("  text " + go.name + ": " + text.text.Replace("\n", " / "));
            if (button) {
                Image image = go.GetComponent<Image>();
                string sprite = image && image.sprite ? " [" + image.sprite.name + "]" : string.Empty;
                LevelButton card = go.GetComponent<LevelButton>();
                // The count is the number of active star objects, so with the three stars of
                // Scenes.BuildLevelCard a card prints 0 to 3.
                string stars = card ? " stars " + card.stars.Count(star => star.activeSelf) + (card.selectedFrame.activeSelf ? " (selected)" : string.Empty) : string.Empty;
                Console.WriteLine("  button " + go.name + sprite + (button.interactable ? string.Empty : " (locked)") + stars);
            }
            if (car) {
                // With the stub camera at (0, 0, -10), size 5 and a 1920-pixel-high screen, a unit
                // is 192 pixels, so a car at world (1, 0) prints at 732 960.
                Vector3 p = Camera.main.WorldToScreenPoint(car.transform.position);
                string state = car.crashed ? "crashed" : car.stopped ? "stopped" : "moving";
                Console.WriteLine("  car " + go.name + " at " + (int) p.x + " " + (int) p.y + " " + state);
            }
        }
        AudioSource music = GameManager.Instance ? GameManager.Instance.soundManager.audioSource : null;
        Console.WriteLine("  music " + (music && music.isPlaying ? "playing" : "stopped"));
    }
}

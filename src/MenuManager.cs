/*
 * Builds and drives the level-select menu: one card per level from GameManager.levelCount, inside
 * a horizontal scroll view. The card nearest the scroll position is marked selected, and the play
 * button is enabled only for unlocked levels. Unlock counts and statistics come from GameManager's
 * stored player data, and UpdateLevels or UpdateLevelData refresh the cards later. The same
 * settings and tutorial panels serve the in-game pause. The Open methods set Time.timeScale to 0
 * and show this object over gameplay, and outside MenuScene the close buttons route through the
 * Close methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public LevelButton levelButtonPrototype;

    public Button shopButton;
    public Button shopCloseButton;
    public Button settingsButton;
    public Button tutorialButton;
    public StoreManager shopManager;
    public GameObject levelContent;
    public Text pointsText;
    public Text highScoreText;

    public List<Sprite> levelScreenshots;

    public Button soundButton;
    public Button musicButton;

    public Sprite soundEnabledSprite, musicEnabledSprite,
        soundDisabledSprite, musicDisabledSprite;

    public RectTransform shopButtonTransform;

    public GameObject topParty;
    public GameObject middleParty;
    public GameObject bottomParty;

    public GameObject settingsPanel;
    public GameObject tutorialPanel;

    public Button settingsCloseButton;
    public Button tutorialCloseButton;
    public Button startButton;

    private List<LevelButton> levelButtons;
    public GameObject playButtonContainer;
    public int currentlySelectedLevel = 1;
    public UnityEngine.UI.Button enabledPlay;
    public UnityEngine.UI.Button disabledPlay;
    public UnityEngine.UI.ScrollRect sr;

    /// <summary>
    /// Each enable hides both panels and shows the party objects. When InGamePanel is what enabled
    /// this object, it then hides the party objects again, because it activates the object before
    /// setting them.
    /// </summary>
    private void OnEnable()
    {
        settingsPanel.SetActive(false);
        tutorialPanel.SetActive(false);

        topParty.SetActive(true);
        middleParty.SetActive(true);
        bottomParty.SetActive(true);
    }


    private void Start()
    {

        var contentRt = levelContent.GetComponent<RectTransform>();
        // Content width is 500 units per level; for example, 16 levels give 8000.
        contentRt.sizeDelta = new Vector2(500f * GameManager.Instance.levelCount, contentRt.sizeDelta.y);

        sr.horizontalNormalizedPosition = 0;

        // Captured by the scroll listener and kept between its calls; holds the 1-based level last
        // marked selected.
        int lastSelected = 1;

        sr.onValueChanged.AddListener((Vector2 newPos) =>
        {
            float pos = newPos.x;
            int selected = 1;
            bool found = false;
            for (int i = 1; !found && i <= GameManager.Instance.levelCount; i++)
            {
                // Card k sits at scroll position (k−1)·0.1094788, and subtracting half that step
                // makes each threshold the midpoint to the next card. Example: x = 0.12 fails for
                // k = 1 (0.0547) and passes for k = 2 (0.1642), selecting level 2.
                if (pos < i * 0.1094788f - 0.0547394f)
                {
                    selected = i;
                    found = true;
                }
            }
            // Past the last threshold, the last level is selected.
            if (!found)
            {
                selected = GameManager.Instance.levelCount;
            }

            // Work happens only when the selection changes. Cards are 0-based, hence the −1.
            if(lastSelected != selected)
            {
                SetLevelSelected(lastSelected - 1, false);

                lastSelected = selected;
                currentlySelectedLevel = lastSelected;

                SetLevelSelected(currentlySelectedLevel - 1, true);

                // Levels are 1-based here, so with 3 unlocked, levels 1 to 3 show the enabled play
                // button and level 4 shows the disabled one.
                if (currentlySelectedLevel > GameManager.Instance.pData.GetInt("unlockedLevelCount"))
                {
                    enabledPlay.gameObject.SetActive(false);
                    disabledPlay.gameObject.SetActive(true);
                }
                else
                {
                    enabledPlay.gameObject.SetActive(true);
                    disabledPlay.gameObject.SetActive(false);
                }


            }
        });

        levelButtons = new List<LevelButton>();

        GameManager gameManager = GameManager.Instance;

        // Each iteration declares its own button variable, so every click closure loads its own
        // level rather than the last one.
        for (int i = 0; i < gameManager.levelCount; i++)
        {
            var button = Instantiate(levelButtonPrototype);
            button.LevelIndex = i;

            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                gameManager.currentLevelIndex = button.LevelIndex;
                gameManager.LoadScene(gameManager.LevelToSceneName(button.LevelIndex));
            });

            button.SetLocked(i >= gameManager.pData.GetInt("unlockedLevelCount"));
            // levelScreenshots needs an entry for every level index, or this line throws.
            button.screenshot.sprite = levelScreenshots[i];
            button.button.interactable = (i < gameManager.pData.GetInt("unlockedLevelCount"));

            var data = gameManager.GetLevelStatistics(i);
            button.UpdateData(data.played, data.starCount, data.bestScore);

            // Passing false keeps the card's local layout values instead of preserving its world
            // position.
            button.transform.SetParent(levelContent.transform, false);
            levelButtons.Add(button);
        }
     
        settingsPanel.SetActive(false);
        tutorialPanel.SetActive(false);

        shopButton.onClick.AddListener(() => {
            shopManager.gameObject.SetActive(true);
        });

        shopCloseButton.onClick.AddListener(() => {
            shopManager.gameObject.SetActive(false);
        });

        settingsButton.onClick.AddListener(() => {
            settingsPanel.SetActive(true);
        });

        UnityEngine.Events.UnityAction settingsCloseInGame = () => { CloseInGameSettings(); };
        UnityEngine.Events.UnityAction settingsCloseDefault = () => { settingsPanel.SetActive(false); };

        // Outside MenuScene the panel belongs to the in-game pause, so closing must also restore
        // Time.timeScale through CloseInGameSettings.
        settingsCloseButton.onClick.AddListener(() =>
        {
            if (!gameManager.currentScene.name.Equals("MenuScene"))
            {
                settingsCloseInGame.Invoke();
            }
            else
            {
                settingsCloseDefault.Invoke();
            }
        });

        tutorialButton.onClick.AddListener(() => {
            tutorialPanel.SetActive(true);
        });

        UnityEngine.Events.UnityAction tutorialCloseInGame = () => { CloseInGameTutorial(); };
        UnityEngine.Events.UnityAction tutorialCloseDefault = () => { tutorialPanel.SetActive(false); };

        tutorialCloseButton.onClick.AddListener(() =>
        {
            if (!gameManager.currentScene.name.Equals("MenuScene"))
            {
                tutorialCloseInGame.Invoke();
            }
            else
            {
                tutorialCloseDefault.Invoke();
            }
        });

        startButton.onClick.AddListener(() =>
        {
            // Only levels 1 through 16 start; the selection is converted to the 0-based index
            // GameManager uses.
            if(currentlySelectedLevel > 0 && currentlySelectedLevel < 17)
            {
                gameManager.currentLevelIndex = currentlySelectedLevel - 1;
                gameManager.LoadScene(gameManager.LevelToSceneName(currentlySelectedLevel - 1));
            }
        });

        int lastUnlocked = GameManager.Instance.pData.GetInt("unlockedLevelCount");
        // Clamping to the count - 1 turns it into the 0-based index of the last unlocked card; with
        // 3 unlocked it gives index 2. If the count is 0 or less, the upper bound falls below 0 and
        // Clamp returns the count - 1.
        lastUnlocked = Mathf.Clamp(lastUnlocked, 0, lastUnlocked - 1);

        Debug.Log("unlocked level : " + lastUnlocked);

        var scrollPosition = sr.normalizedPosition;
        // Uses the same per-card step as the scroll listener, so 0-based index k scrolls to card
        // k's position.
        scrollPosition.x = lastUnlocked * 0.1094788f;

        sr.normalizedPosition = scrollPosition;

        // Marks that card selected directly rather than waiting on the scroll listener.
        SetLevelSelected(lastUnlocked , true);
    }

    /// <summary>
    /// levelIndex is 0-based and must be within the cards Start created.
    /// </summary>
    public void UpdateLevelData(int levelIndex, NewPlayerData.PlayerLevelStatistics data)
    {
        levelButtons[levelIndex].UpdateData(data.played, data.starCount, data.bestScore);
    }

    public void UpdateLevels()
    {
        GameManager gameManager = GameManager.Instance;
        for (int i = 0; i < levelButtons.Count; i++)
        {
            var data = gameManager.GetLevelStatistics(i);
            levelButtons[i].UpdateData(data.played, data.starCount, data.bestScore);
            levelButtons[i].SetLocked(i >= gameManager.pData.GetInt("unlockedLevelCount"));
            levelButtons[i].button.interactable = (i < gameManager.pData.GetInt("unlockedLevelCount"));
        }
    }

    public void SetLevelSelected(int index, bool state)
    {
        try
        {
            // Any exception is ignored, such as an index outside the cards or a call before Start
            // built the list.
            levelButtons[index].SetSelected(state);
        }
        catch { }
    }

    public void SetSoundState(bool state)
    {
        if (state)
        {
            soundButton.GetComponent<Image>().sprite = soundEnabledSprite;
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundDisabledSprite;
        }
    }

    public void SetMusicState(bool state)
    {
        if (state)
        {
            musicButton.GetComponent<Image>().sprite = musicEnabledSprite;
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = musicDisabledSprite;
        }
    }

    /// <summary>
    /// true shows this menu over gameplay, with its own background image off and the party objects
    /// hidden; false hides the menu again.
    /// </summary>
    void InGamePanel(bool state)
    {
        gameObject.SetActive(state);
        gameObject.GetComponent<Image>().enabled = !state;
        topParty.SetActive(!state);
        middleParty.SetActive(!state);
        bottomParty.SetActive(!state);
    }

    public void OpenInGameSettings()
    {
        // Pausing happens before the panel opens. The matching Close method sets the time scale to
        // 1, not back to any earlier value.
        Time.timeScale = 0;
        InGamePanel(true);
        settingsPanel.SetActive(true);
    }

    public void OpenInGameTutorial()
    {
        Time.timeScale = 0;
        InGamePanel(true);
        tutorialPanel.SetActive(true);
    }

    public void CloseInGameSettings()
    {
        InGamePanel(false);
        settingsPanel.SetActive(false);
        Time.timeScale = 1;
    }

    public void CloseInGameTutorial()
    {
        InGamePanel(false);
        tutorialPanel.SetActive(false);
        Time.timeScale = 1;
    }
}

/*
 * Runs the game session as one persistent object that survives scene loads: Awake loads player
 * data, creates the shared UI, camera, pool and ad objects and wires their buttons.
 * OnLevelWasLoaded then resets the HUD and score for each level. During play, taps toggle
 * MovingObjects, VolaItemPassed adds points and lights stars, and Crashed saves scores, unlocks
 * levels and schedules one of three end panels, which pause time until LoadScene moves on. Player
 * values live in pData, and every change goes through SetInt so that the linked texts refresh. Ad
 * callbacks hand work back to the main thread through adsQueueAction, which Update drains.
 */
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set to Application.persistentDataPath in the first instance's Awake.
    /// </summary>
    public static string applicationDirectory = string.Empty;
    public static string playerDataFile = "dat.dat";

    /// <summary>
    /// Set only by the Instance getter or by the first Awake; later copies compare against it and
    /// destroy themselves.
    /// </summary>
    private static GameManager instance = null;
    public GameAnalytics gameAnalytics;

    public PoolManager poolManager;
    public SoundManager soundManager;

    public ParticleSystem sparkleTrails;

    public Camera mainCamera;
    public Camera uiCamera;
    public Canvas hudCanvas;

    public Scene currentScene;
    public HUDManager hud;

    public VisualManager visualManager;
    public MenuManager menuManager;
    public MenuManager menuManagerPrefab;

    /// <summary>
    /// Field only: the fixed numbers that decide the level flow come from levelProperties and
    /// unlockedLevelCount.
    /// </summary>
    public int levelCount = 5;

    /// <summary>
    /// Zero-based index into levelProperties and level statistics; the menu buttons set it back to
    /// -1.
    /// </summary>
    public int currentLevelIndex = -1;

    public int[] itemPoints = new int[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 5, 5, 6, 6, 6 };

    public LevelProperty levelProperty = null;
    public List<LevelProperty> levelProperties;

    /// <summary>
    /// Static and locked in Update, so code that may run off the main thread can enqueue work that
    /// Update then runs.
    /// </summary>
    public static Queue<Action> adsQueueAction = new Queue<Action>();

    private int localPoints;

    /// <summary>
    /// Set outside this file; while true, a scene load keeps the score, stars and HUD of the run in
    /// progress. MenuSceneLoaded clears it.
    /// </summary>
    public static bool secondChanceUsed = false;

    public static bool videoCompleted = false;

    public static int starCount = 0;

    /// <summary>
    /// Counts level scene loads; MenuSceneLoaded shows an interstitial once it reaches 3.
    /// </summary>
    public static int gamePlayAmountForAds = 0;

    public static bool nightMode = false;

    public AdManager adManager = null;

    public PlayerDataConnector pData = null;

    /// <summary>
    /// Falls back to a scene search when accessed before Awake has assigned the instance.
    /// </summary>
    public static GameManager Instance {
        get {
            if (GameManager.instance == null)
                GameManager.instance = GameObject.FindObjectOfType<GameManager>();
            return GameManager.instance;
        }
    }

    public int LocalPoints {
        get {
            return this.localPoints;
        }
        // Any failure while updating the HUD is swallowed, so the value is always stored even
        // without a HUD or levelProperty. Example: 15 points with threeStarLimit 30 fill the bar
        // to 0.5.
        set {
            this.localPoints = value;
            try {
                try {
                    foreach (Text t in hud.midPointsTexts) {
                        t.text = string.Empty + LocalPoints;
                    }
                } catch {
                    //text not set
                }
                hud.BlinkMidText();
                hud.filledBar.fillAmount = (float) localPoints / (float) this.levelProperty.threeStarLimit;
            } catch (Exception) { }

        }
    }

    /// <summary>
    /// Execute when a scene is loaded
    /// </summary>
    /// <param name="level"></param>
    void OnLevelWasLoaded(int level) {

        // Duplicate GameManagers destroyed in Awake may still receive this message, and only the
        // persistent one may reset state.
        if (this != instance) {
            return;
        }

        if (menuManager) {
            menuManager.UpdateLevels();
        }

        try {
            // Build index 1 maps to levelProperties[0]; an index of 0 gives -1, which throws and
            // is swallowed, leaving the previous levelProperty in place.
            this.levelProperty = this.levelProperties[level - 1];
        } catch (Exception) { }

        currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        if (!secondChanceUsed) {
            //scores menu, scores level1, scores level2, etc.
            //notice that inside between " " I wrote the same string everywhere but only append the name of the scene to it
            //this allows you to see which scenes are getting played the most according to your analytics data

            if (FB.IsInitialized) {
                FB.LogAppEvent("scene loaded : " + currentScene.name);
            }

            starCount = 0;
            hud.DeactiveStar(0);
            hud.DeactiveStar(1);
            hud.DeactiveStar(2);
            hud.DeactiveStar(3);

            // Goes through the property so the mid texts and fill bar reset too.
            LocalPoints = 0;

            if (hud && hud.endGamePanel) {
                hud.endGamePanel.gameObject.SetActive(false);
                hud.secondChancePanel.gameObject.SetActive(false);
                hud.endGameMessagePanel.gameObject.SetActive(false);
            }

            // The menu itself is handled once, after this block, second chance or not.
            if (!currentScene.name.Equals("MenuScene")) {
                // Non-menu scenes hide the persistent menu and count toward the interstitial
                // threshold.
                menuManager.gameObject.SetActive(false);
                gamePlayAmountForAds++;
            }

            if (currentScene.name.Equals("Level7")) {
                nightMode = true;
            } else {
                nightMode = false;
            }

            // Each pair of levels shares one of the five mid-score texts; the chosen one is shown
            // and the rest hidden. Scenes not listed leave the texts as they were.
            if (currentScene.name.Equals("Level1") || currentScene.name.Equals("Level6")) {
                hud.midPointsTexts[0].gameObject.SetActive(true);
                hud.midPointsTexts[1].gameObject.SetActive(false);
                hud.midPointsTexts[2].gameObject.SetActive(false);
                hud.midPointsTexts[3].gameObject.SetActive(false);
                hud.midPointsTexts[4].gameObject.SetActive(false);
            } else if (currentScene.name.Equals("Level2") || currentScene.name.Equals("Level7")) {
                hud.midPointsTexts[0].gameObject.SetActive(false);
                hud.midPointsTexts[1].gameObject.SetActive(true);
                hud.midPointsTexts[2].gameObject.SetActive(false);
                hud.midPointsTexts[3].gameObject.SetActive(false);
                hud.midPointsTexts[4].gameObject.SetActive(false);
            } else if (currentScene.name.Equals("Level3") || currentScene.name.Equals("Level8")) {
                hud.midPointsTexts[0].gameObject.SetActive(false);
                hud.midPointsTexts[1].gameObject.SetActive(false);
                hud.midPointsTexts[3].gameObject.SetActive(false);
                hud.midPointsTexts[4].gameObject.SetActive(false);
                hud.midPointsTexts[2].gameObject.SetActive(true);
            } else if (currentScene.name.Equals("Level4") || currentScene.name.Equals("Level9")) {
                hud.midPointsTexts[0].gameObject.SetActive(false);
                hud.midPointsTexts[1].gameObject.SetActive(false);
                hud.midPointsTexts[2].gameObject.SetActive(false);
                hud.midPointsTexts[4].gameObject.SetActive(false);
                hud.midPointsTexts[3].gameObject.SetActive(true);
            } else if (currentScene.name.Equals("Level5") || currentScene.name.Equals("Level10")) {
                hud.midPointsTexts[0].gameObject.SetActive(false);
                hud.midPointsTexts[1].gameObject.SetActive(false);
                hud.midPointsTexts[2].gameObject.SetActive(false);
                hud.midPointsTexts[3].gameObject.SetActive(false);
                hud.midPointsTexts[4].gameObject.SetActive(true);
            }
        } //end of secondChance not used

        if (currentScene.name.Equals("MenuScene")) {
            MenuSceneLoaded();
            soundManager.SetMusicVolume(1f);
        } else {
            soundManager.SetMusicVolume(0.2f);
        }

        // Each scene brings its own main camera, so the reference is refreshed here before it is
        // used for the shake and the aspect fix.
        mainCamera = Camera.main;
        AudioListener al = mainCamera.GetComponent<AudioListener>();//to prevent error popup
        if (al) {
            al.enabled = false;
        }

        float targetAspect = (float) Screen.height / (float) Screen.width;
        // Keeps the view width of a 16:9 design. Example: a 2340x1080 screen gives 2.167 / 1.778 ≈
        // 1.22, so orthographicSize grows by about 22%; a 1920x1080 screen leaves it unchanged.
        mainCamera.orthographicSize *= targetAspect / (16f / 9f);

        poolManager.Init();
        // Undoes the pause that the end-game and second-chance panels set.
        Time.timeScale = 1;
    }

    void Awake() {

        // Lets the tap raycast in HitAnObj hit trigger colliders.
        Physics2D.queriesHitTriggers = true;

        if (instance == null) {
            DontDestroyOnLoad(this);
            Application.targetFrameRate = 60;
            GameManager.applicationDirectory = Application.persistentDataPath;

            currentScene = SceneManager.GetActiveScene();
            GameAnalytics.Initialize();
            // pData must exist before CreateOtherPanels, because MenuSceneLoaded reads and writes
            // Points through it.
            this.pData = new PlayerDataConnector(new NewPlayerData(), new NewPlayerDataGUI());
            this.pData.Load();

            // Makes sure at least the first level is playable on a fresh save.
            if (pData.GetInt("unlockedLevelCount") < 1) {
                pData.SetInt("unlockedLevelCount", 1);
            }

            FB.Init(() => {
                FB.ActivateApp();
                FB.LogAppEvent("App Started");
            });

            // Assigned before CreateOtherPanels, so anything that reads Instance during that setup
            // finds this object.
            GameManager.instance = this;
            CreateOtherPanels();

            // Text bindings are registered before the values are rewritten below, so the writes
            // show up on screen.
            pData.SetTextGUI("Points", menuManager.shopManager.pointsText);
            pData.SetTextGUI("Points", menuManager.pointsText);
            pData.SetTextGUI("Points", hud.pointsText);
            pData.SetTextGUI("highscore", menuManager.highScoreText);

            //to set visual values
            pData.SetInt("highscore", pData.GetInt("highscore"));

            pData.SetInt("Points", pData.GetInt("Points"));

            if (pData.GetInt("noAds") == 1) {
                adManager.RemoveAds();
            }

            // Replays every stored unlock through ForceUnlockItem, which saves the data again.
            List<int> unlockedItemIds = pData.GetUnlockedItemIds();
            for (int i = 0; i < unlockedItemIds.Count; ++i) {
                int itemId = unlockedItemIds[i];
                ForceUnlockItem(itemId);
            }
        } else if (instance != this) {
            // Later copies that come with reloaded scenes remove themselves, so only the first
            // instance runs.
            Destroy(base.gameObject);
        }

    }

    /// <summary>
    /// Replaces the prefab references with live instances, so it must run only once, on the first
    /// instance; a second call would clone the clones.
    /// </summary>
    public void CreateOtherPanels() {

        uiCamera = Instantiate(uiCamera);
        mainCamera = Camera.main;

        poolManager = Instantiate(poolManager);
        visualManager = Instantiate(visualManager);
        visualManager.LoadTheme("TestTheme");
        visualManager.ApplyTheme();
        menuManager = Instantiate(menuManagerPrefab);
        MenuSceneLoaded();
        pData.SetInt("Points", pData.GetInt("Points"));

        hudCanvas = Instantiate(hudCanvas);
        hudCanvas.worldCamera = uiCamera;
        if (!hud) {
            hud = hudCanvas.GetComponent<HUDManager>();
        }
        // A failure here is logged and setup goes on without the ad manager.
        try {//prevent error during pool usage
            adManager = Instantiate(adManager);
            adManager.gameObject.SetActive(true);
        } catch (Exception e) {
            Debug.LogException(e);
        }

        hudCanvas.gameObject.SetActive(true);
        hudCanvas.GetComponent<Canvas>().enabled = true;
        hud.endGamePanel.gameObject.SetActive(false);
        hud.endGameMessagePanel.gameObject.SetActive(false);
        hud.secondChancePanel.gameObject.SetActive(false);

        // These objects are marked persistent so they survive each LoadScene together with this
        // manager.
        DontDestroyOnLoad(adManager);
        DontDestroyOnLoad(poolManager);
        DontDestroyOnLoad(visualManager);
        DontDestroyOnLoad(hudCanvas);
        DontDestroyOnLoad(uiCamera);
        DontDestroyOnLoad(menuManager);
        DontDestroyOnLoad(sparkleTrails);
        DontDestroyOnLoad(soundManager);

        SetEndGameCanvasButtons();
        SetSecondChanceButtons();
        SetEndGameMessageButtons();
        SetSettingsButtons();
        SetHudButtons();
    }

    /// <summary>
    /// Relies on child order: the first Button found under the panel is the back button. Listeners
    /// accumulate, so this is set up once, from CreateOtherPanels.
    /// </summary>
    public void SetEndGameCanvasButtons() {

        Button[] buttons = hud.endGamePanel.GetComponentsInChildren<Button>();

        Button backButton = buttons[0];

        backButton.onClick.AddListener(delegate {
            LoadScene("MenuScene");
            currentLevelIndex = -1;
        });
    }

    public void SetSecondChanceButtons() {
        Button[] buttons = hud.secondChancePanel.GetComponentsInChildren<Button>();

        // Order matters: the first child Button plays the rewarded video and the second returns to
        // the menu.
        Button playVideoButton = buttons[0];
        Button backButton = buttons[1];

        playVideoButton.onClick.AddListener(delegate {
            hud.secondChancePanel.gameObject.SetActive(false);
            // The panel is hidden before the ad starts; what happens after the reward is left to
            // the ad manager.
            adManager.ShowRewarded();
        });

        backButton.onClick.AddListener(delegate {
            LoadScene("MenuScene");
            currentLevelIndex = -1;
        });

    }

    public void SetEndGameMessageButtons() {

        hud.endGameMessagePanel.closeButton.onClick.AddListener(delegate {
            hud.endGameMessagePanel.gameObject.SetActive(false);
            LoadScene("MenuScene");
        });

    }

    public void SetSettingsButtons() {

        Button soundButton = menuManager.soundButton;
        Button musicButton = menuManager.musicButton;

        //no need to remove listeners
        soundButton.onClick.AddListener(delegate {
            // Toggles the stored flag: 1 becomes 0, any other value becomes 1. It is saved right
            // away and mirrored in the menu.
            int soundPreference = pData.GetInt("soundOn");

            if (soundPreference == 1) {
                soundPreference = 0;
            } else {
                soundPreference = 1;
            }

            pData.SetInt("soundOn", soundPreference);
            pData.Save();
            menuManager.SetSoundState(soundPreference == 1);
        });

        // Same toggle as sound, and it also starts or stops the background music at once.
        musicButton.onClick.AddListener(delegate {
            int musicPreference = pData.GetInt("musicOn");

            if (musicPreference == 1) {
                musicPreference = 0;
            } else {
                musicPreference = 1;
            }

            pData.SetInt("musicOn", musicPreference);
            pData.Save();
            menuManager.SetMusicState(musicPreference == 1);

            if (musicPreference == 1) {
                soundManager.PlayBackgroundMusic();
            } else {
                soundManager.StopBackgroundMusic();
            }

        });
    }

    public void SetHudButtons() {

        hud.settingsButton.onClick.AddListener(delegate {
            menuManager.OpenInGameSettings();
        });

        hud.tutorialButton.onClick.AddListener(delegate {
            menuManager.OpenInGameTutorial();
        });
    }

    /// <summary>
    /// Applies the stored sound and music settings once. Duplicates skip this because their state
    /// was never set up.
    /// </summary>
    void Start() {
        if (instance != this) {
            return;
        }

        int soundPreference = pData.GetInt("soundOn");
        int musicPreference = pData.GetInt("musicOn");

        menuManager.SetSoundState(soundPreference == 1);
        menuManager.SetMusicState(musicPreference == 1);

        // Takes whichever AudioSource the scene search finds first.
        soundManager.audioSource = FindObjectOfType<AudioSource>();
        soundManager.audioSource.loop = false;

        if (musicPreference == 1) {
            soundManager.PlayBackgroundMusic();
        } else {
            soundManager.StopBackgroundMusic();
        }

    }

    // Update is called once per frame
    void Update() {

        MouseController();

        // Keyboard shortcuts for opening and closing the settings and tutorial panels.
        if (Input.GetKeyDown(KeyCode.A)) {
            menuManager.OpenInGameSettings();
        } else if (Input.GetKeyDown(KeyCode.S)) {
            menuManager.CloseInGameSettings();
        }

        if (Input.GetKeyDown(KeyCode.X)) {
            menuManager.OpenInGameTutorial();
        } else if (Input.GetKeyDown(KeyCode.C)) {
            menuManager.CloseInGameTutorial();
        }

        // Only one queued action runs per frame; ad callbacks enqueue under the same lock.
        Action queuedAction = null;
        lock (adsQueueAction) {
            if (adsQueueAction.Count > 0) {
                queuedAction = adsQueueAction.Dequeue();
            }
        }
        // Runs after the lock is released, so the lock is not held during the action.
        if (queuedAction != null) {
            queuedAction();
        }
    }

    /// <summary>
    /// Ignored after a crash. The saved Points grow by point, but LocalPoints grows by exactly 1,
    /// so it passes every value and the equality checks below fire once each. Example: oneStarLimit
    /// 10 lights the first star on the tenth call.
    /// </summary>
    public void VolaItemPassed(int point = 1) {
        if (IsCrashed)
            return;

        pData.SetInt("Points", pData.GetInt("Points") + point);

        LocalPoints++;
        LevelProperty levelProperty = null;

        try {
            levelProperty = this.levelProperties[this.currentLevelIndex];
        } catch {

        }

        if (LocalPoints == this.levelProperty.oneStarLimit) {
            Debug.Log("one star is reached");
            starCount = 1;
            hud.ActivateStar(1);
        } else if (LocalPoints == this.levelProperty.twoStarLimit) {
            Debug.Log("two star is reached");
            starCount = 2;
            hud.ActivateStar(2);
        } else if (LocalPoints == this.levelProperty.threeStarLimit) {
            Debug.Log("three star is reached");
            starCount = 3;
            hud.ActivateStar(3);
        }
    }

    /// <summary>
    /// Returns the object's MovingObject to the pool; a null argument is ignored.
    /// </summary>
    public void ObjPoolPutBack(TCGameObject tcGameObject) {
        if (tcGameObject) {
            poolManager.PutBack(tcGameObject.GetComponent<MovingObject>());
        }
    }

    void MouseController() {
        if (Input.GetMouseButtonDown(0)) {
            HitAnObj();
        }
    }

    bool HitAnObj() {

        //Is target tapped
        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A zero-length ray tests only the tapped point, so it finds a collider under the finger.
        RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);

        if (hit.collider) {
            // Searches parents so a tap on any child collider toggles the owning MovingObject.
            MovingObject objectHit = hit.collider.GetComponentInParent<MovingObject>();
            if (objectHit) {
                objectHit.Toggle();
            }
        }

        return false;

    }

    /// <summary>
    /// Use Instead of SceneManager.LoadScene()
    /// </summary>
    /// <param name="sceneName"></param>
    public void LoadScene(string sceneName) {
        // Clears the crash flag before loading so the next level accepts points and can crash
        // again.
        this.crashed = false;
        hud.endGamePanel.gameObject.SetActive(false);
        SceneManager.LoadScene(sceneName);

    }

    private bool crashed = false;

    public bool IsCrashed {
        get {
            return crashed;
        }
    }



    /// <summary>
    /// Runs once per run thanks to the crashed flag. It records scores, unlocks the next level when
    /// two or more stars were earned, and schedules a panel three seconds later.
    /// </summary>
    public void Crashed() {

        if (crashed)
            return;

        StartCameraShake();

        soundManager.PlayCrashSound();
        crashed = true;

        if (LocalPoints > pData.GetInt("highscore")) {
            pData.SetInt("highscore", LocalPoints);
        }

        // Rewrites the value even when it did not change, so the bound highscore text refreshes.
        pData.SetInt("highscore", pData.GetInt("highscore"));
        pData.Save();

        // The result is a reference type (GetLevelStatistics may return null), so the fields set
        // below change the instance pData handed out.
        NewPlayerData.PlayerLevelStatistics levelStatistics = pData.GetLevelStatistics(currentLevelIndex);

        if (LocalPoints > levelStatistics.bestScore) {
            levelStatistics.bestScore = LocalPoints;
        }

        if (starCount > levelStatistics.starCount) {
            levelStatistics.starCount = starCount;
        }

        levelStatistics.played = true;

        hud.MakeBlink();

        float timeSeconds = 3f;

        if (starCount > 1) {
            // Example: on level index 2 with two stars, newLevelCount is 3 and unlockedLevelCount
            // is raised to 4 if it was lower.
            int levelCount = pData.GetInt("unlockedLevelCount");
            int newLevelCount = currentLevelIndex + 1;
            if (newLevelCount + 1 > levelCount) {
                pData.SetInt("unlockedLevelCount", newLevelCount + 1);
            }
        }

        hud.endGameMessagePanel.SetStarAmount(starCount);

        // The second-chance offer takes priority, once per run and only if a rewarded ad is ready;
        // otherwise the star count picks the panel.
        if (!secondChanceUsed && adManager.IsRewardedLoaded()) {
            // Invoke runs on scaled time, which is still 1 here; the panel itself then sets
            // timeScale to 0.
            Invoke("ActivateSecondChancePanel", timeSeconds);
            //NOTE: activation logic is inside ActivateSecondChancePanel
        } else {
            if (starCount == 1) {
                hud.endGameMessagePanel.SetMessage("GREAT JOB\nEARN TWO STARS\nTO UNLOCK\nA NEW LEVEL!");
                Invoke("ActivateEndGameMessagePanel", timeSeconds);
            } else if (starCount > 1) {
                hud.endGameMessagePanel.SetMessage("YOU HAVE UNLOCKED\n NEXT LEVEL!");
                Invoke("ActivateEndGameMessagePanel", timeSeconds);
            } else {
                Invoke("ActivateEndGamePanel", timeSeconds);
            }
        }

        pData.Save();
    }

    /// <summary>
    /// Each Activate method pauses the game by setting timeScale to 0; OnLevelWasLoaded sets it
    /// back to 1.
    /// </summary>
    void ActivateEndGamePanel() {
        hud.DisableWhiteBackground();
        hud.DisableBrokenScreen();
        hud.endGamePanel.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    void ActivateSecondChancePanel() {
        hud.secondChancePanel.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    void ActivateEndGameMessagePanel() {
        hud.endGameMessagePanel.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Changes the list that pData returns, in place. The Contains check skips duplicates, so for
    /// an id already present it only saves.
    /// </summary>
    public void ForceUnlockItem(int id) {

        List<int> unlockedItemIds = pData.GetUnlockedItemIds();

        if (!unlockedItemIds.Contains(id)) {
            unlockedItemIds.Add(id);
            pData.SetInt("unlockedItemCount", unlockedItemIds.Count);
        }

        pData.Save();
    }

    public void LockItems() {
        //all locked
        for (int i = 0; i < 18; i++) {
            pData.GetUnlockedItemIds().Clear();
            pData.SetInt("unlockedItemCount", 0);
        }
    }

    /// <summary>
    /// Points are deducted only when the item is not yet owned and the balance covers the price;
    /// otherwise nothing changes except a log line.
    /// </summary>
    public void YouCanUnlockIfYouWant(int id, int price) {
        List<int> unlockedItemIds = pData.GetUnlockedItemIds();

        if (pData.GetInt("Points") >= price) {
            if (!unlockedItemIds.Contains(id)) {
                unlockedItemIds.Add(id);
                pData.SetInt("Points", pData.GetInt("Points") - price, true);
                pData.SetInt("unlockedItemCount", unlockedItemIds.Count);
            }

            pData.Save();
        } else {
            UnityEngine.Debug.Log("you want unlock? you give " + price + " money");
        }
    }

    public bool IsItemUnlocked(int id) {
        return pData.ItemIsUnlocked(id);
    }

    /// <summary>
    /// Example: levelIndex 0 gives "Level1".
    /// </summary>
    public string LevelToSceneName(int levelIndex) {
        int levelNo = levelIndex + 1;
        string name = "Level" + levelNo;
        return name;
    }

    /// <summary>
    /// Any exception from pData becomes null, so callers must check for it.
    /// </summary>
    public NewPlayerData.PlayerLevelStatistics GetLevelStatistics(int levelIndex) {
        try {
            return this.pData.GetLevelStatistics(levelIndex);
        } catch {
            return null;
        }
    }

    /// <summary>
    /// Leaves the second-chance offer and returns to the menu through LoadScene, which also clears
    /// the crash flag.
    /// </summary>
    public void SecondChanceTimeUp() {
        hud.secondChancePanel.gameObject.SetActive(false);
        LoadScene("MenuScene");
    }

    private void StartCameraShake() {
        StartCoroutine(CameraShake());
    }

    /// <summary>
    /// Moves the camera in four diagonal sweeps of 0.2, 0.4, 0.4 and 0.2 units of x travel. Speed
    /// is 5 units per second, so the shake lasts about 0.24 seconds, and since each loop stops
    /// after passing its limit, each sweep can overshoot by one frame's step.
    /// </summary>
    private IEnumerator CameraShake() {
        float speedMultiplier = 5f;


        float displacement = 0;
        float displacementAmount = 0.2f;

        //left-top to right-bottom
        while (displacement < displacementAmount) {
            float dt = Time.deltaTime * speedMultiplier;
            displacement += dt;
            Vector3 camPos = mainCamera.transform.position;
            camPos.x += dt;
            camPos.y += dt / 2;
            mainCamera.transform.position = camPos;
            yield return new WaitForEndOfFrame();
        }

        displacement = 0;

        //right-top to left-bottom
        while (displacement < 2 * displacementAmount) {
            float dt = Time.deltaTime * speedMultiplier;
            displacement += dt;
            Vector3 camPos = mainCamera.transform.position;
            camPos.x -= dt;
            camPos.y -= dt / 2;
            mainCamera.transform.position = camPos;
            yield return new WaitForEndOfFrame();
        }

        displacement = 0;

        //left-bottom to right-top
        while (displacement < 2 * displacementAmount) {
            float dt = Time.deltaTime * speedMultiplier;
            displacement += dt;
            Vector3 camPos = mainCamera.transform.position;
            camPos.x += dt;
            camPos.y += dt;
            mainCamera.transform.position = camPos;
            yield return new WaitForEndOfFrame();
        }

        displacement = 0;

        //right-top back toward the center
        while (displacement < displacementAmount) {
            float dt = Time.deltaTime * speedMultiplier;
            displacement += dt;
            Vector3 camPos = mainCamera.transform.position;
            camPos.x -= dt;
            camPos.y -= dt;
            mainCamera.transform.position = camPos;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Runs both at startup and on every menu load; it resets the per-run second-chance flags and
    /// rewrites Points to refresh its texts.
    /// </summary>
    private void MenuSceneLoaded() {
        if (menuManager) {
            menuManager.gameObject.SetActive(true);
        }

        secondChanceUsed = false;

        videoCompleted = false;
        pData.SetInt("Points", pData.GetInt("Points"));

        try {
            // Ad errors are swallowed so that returning to the menu never fails because of them.
            if (gamePlayAmountForAds >= 3) {
                if (adManager.IsInterstitialLoaded()) {
                    adManager.ShowInterstitial();
                }
            }
        } catch {
            //no ad
        }

    }

}

// The scenes and prefabs that Unity would keep in scene and prefab files, built in code with just
// what the game's fields expect: MenuScene (camera, GameManager, SoundManager, sparkle trail) and
// Level1..Level10 (camera, background, two crossing roads). Art and sounds are blank placeholders.
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene is a builder method registered with Engine by name. MenuScene also gives its
/// GameManager the shared prefab set, which is built once per Register, while every level scene is
/// made by the same BuildLevel.
/// </summary>
public static class Scenes {
    public const int LevelCount = 10;
    /// <summary>
    /// Cache of the prefab objects. It is null until the first MenuScene build after Register, and
    /// Register sets it back to null, so each new start builds fresh prefabs while later MenuScene
    /// loads in one run reuse the same ones.
    /// </summary>
    static Prefabs prefabs;

    /// <summary>Registers MenuScene (build index 0) and Level1..Level10.</summary>
    public static void Register() {
        prefabs = null;
        Engine.RegisterScene("MenuScene", BuildMenuScene);
        // All ten level scenes share BuildLevel, so they get one identical layout and differ here
        // only by scene name.
        for (int i = 1; i <= LevelCount; i++) Engine.RegisterScene("Level" + i, BuildLevel);
    }

    /// <summary>
    /// Parent is optional: without one the object is a scene root and x and y are world
    /// coordinates, otherwise they are offsets from the parent.
    /// </summary>
    static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0) {
        GameObject go = new GameObject(name);
        // worldPositionStays false keeps the local position set below as given instead of
        // converting the object's current world position.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Panels made with active false start hidden, as the shop and its tutorial do; the others
    /// start shown.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, bool active = true) {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    static Text NewText(string name, GameObject parent) { return Node(name, parent).AddComponent<Text>(); }
    static Image NewImage(string name, GameObject parent) { return Node(name, parent).AddComponent<Image>(); }

    static Button NewButton(string name, GameObject parent) {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Prefab roots are made without Node and have no parent; they are handed to Engine.MarkPrefab,
    /// and their children still come from Node under them.
    /// </summary>
    static GameObject Prefab(string name) {
        GameObject go = new GameObject(name);
        Engine.MarkPrefab(go);
        return go;
    }

    static Camera NewCamera(string name, bool main) {
        GameObject go = Node(name);
        // At z -10 the camera sits in front of sprites at z 0; the stub camera's
        // WorldToScreenPoint then gives them a screen z of 10.
        go.transform.position = new Vector3(0, 0, -10);
        // Only tagged cameras can be found by Camera.main; the UICamera prefab is never tagged.
        if (main) go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    static void BuildMenuScene() {
        Camera camera = NewCamera("Main Camera", true);
        camera.gameObject.AddComponent<AudioListener>();

        GameManager gameManager = Node("GameManager").AddComponent<GameManager>();
        gameManager.mainCamera = camera;
        gameManager.levelCount = LevelCount;
        // SetPrefabs reads itemPoints from this new GameManager, so the length of that array
        // decides how many car prefabs and shop prices are built, once per Register.
        SetPrefabs(gameManager);

        GameObject sound = Node("SoundManager");
        sound.AddComponent<AudioSource>();
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.backgroundMusic = new AudioClip("background_music");
        soundManager.crashSound = new AudioClip("crash");
        soundManager.brakeSound = new AudioClip("brake");
        soundManager.deathMusic = new AudioClip("death");
        soundManager.brakeSounds = new[] { soundManager.brakeSound };
        gameManager.soundManager = soundManager;

        gameManager.sparkleTrails = Node("SparkleTrails").AddComponent<ParticleSystem>();
    }

    class Prefabs {
        public List<LevelProperty> levelProperties = new List<LevelProperty>();
        public Camera uiCamera;
        public PoolManager poolManager;
        public VisualManager visualManager;
        public MenuManager menuManager;
        public Canvas hudCanvas;
        public AdManager adManager;
    }

    /// <summary>The prefab assets, made once and kept across scene loads, as Unity keeps assets.</summary>
    static void SetPrefabs(GameManager gameManager) {
        // A change made to these objects during one MenuScene visit is still there on the next
        // MenuScene load, because they are not rebuilt.
        if (prefabs == null) {
            prefabs = new Prefabs();
            // Ten fresh LevelProperty assets, one per level, holding only their default values.
            for (int i = 0; i < LevelCount; i++) prefabs.levelProperties.Add(ScriptableObject.CreateInstance<LevelProperty>());
            prefabs.uiCamera = Prefab("UICamera").AddComponent<Camera>();
            prefabs.poolManager = BuildPoolManager(gameManager.itemPoints);
            prefabs.visualManager = Prefab("VisualManager").AddComponent<VisualManager>();
            prefabs.menuManager = BuildMenu(gameManager.itemPoints);
            prefabs.hudCanvas = BuildHud();
            prefabs.adManager = Prefab("AdManager").AddComponent<AdManager>();
        }
        // A new list each time, so a GameManager that adds to or removes from its list leaves the
        // cache alone; the LevelProperty objects in it are still shared.
        gameManager.levelProperties = new List<LevelProperty>(prefabs.levelProperties);
        gameManager.uiCamera = prefabs.uiCamera;
        gameManager.poolManager = prefabs.poolManager;
        gameManager.visualManager = prefabs.visualManager;
        gameManager.menuManagerPrefab = prefabs.menuManager;
        gameManager.hudCanvas = prefabs.hudCanvas;
        gameManager.adManager = prefabs.adManager;
    }

    static PoolManager BuildPoolManager(int[] itemPoints) {
        PoolManager pool = Prefab("PoolManager").AddComponent<PoolManager>();
        // One car prefab per itemPoints entry: with four entries, Car1 to Car4 get sprites item1
        // to item4 and points itemPoints[0] to itemPoints[3].
        for (int n = 1; n <= itemPoints.Length; n++) {
            GameObject car = Prefab("Car" + n);
            car.AddComponent<SpriteRenderer>().sprite = new Sprite("item" + n);
            Node("Shadow", car).AddComponent<SpriteRenderer>();
            SpriteRenderer overlay = Node("Overlay", car).AddComponent<SpriteRenderer>();
            overlay.color = new Color(1f, 1f, 1f, 0f);
            // Headlights sit 0.8 units ahead along the car's local y and start inactive.
            SpriteRenderer headlights = Node("Headlights", car, 0, 0.8f).AddComponent<SpriteRenderer>();
            headlights.gameObject.SetActive(false);
            car.AddComponent<Rigidbody2D>();
            // The 0.6 by 1.2 box is long along local y, the way the headlights point.
            car.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
            car.AddComponent<TCGameObject>();
            MovingObject moving = car.AddComponent<MovingObject>();
            moving.points = itemPoints[n - 1];
            moving.overlaySprite = overlay;
            moving.headlights = headlights;
            pool.objectPrototypes.Add(moving);
        }
        // The first car is the default prototype; itemPoints needs at least one entry, or indexing
        // [0] throws.
        pool.prototype = pool.objectPrototypes[0];
        return pool;
    }

    static MenuManager BuildMenu(int[] itemPoints) {
        GameObject root = Prefab("Menu");
        root.AddComponent<Image>();
        MenuManager menu = root.AddComponent<MenuManager>();
        menu.levelButtonPrototype = BuildLevelCard();
        menu.pointsText = NewText("PointsText", root);
        menu.highScoreText = NewText("HighScoreText", root);
        menu.topParty = Node("TopParty", root);
        menu.middleParty = Node("MiddleParty", root);
        menu.bottomParty = Node("BottomParty", root);

        menu.sr = Node("LevelStrip", root).AddComponent<ScrollRect>();
        menu.levelContent = Node("LevelContent", menu.sr.gameObject);
        menu.levelContent.AddComponent<RectTransform>();
        // Screenshots are added in level order, so index i-1 holds level i's sprite.
        for (int i = 1; i <= LevelCount; i++) menu.levelScreenshots.Add(new Sprite("level" + i));

        menu.playButtonContainer = Node("PlayButtons", root);
        menu.enabledPlay = NewButton("PlayButton", menu.playButtonContainer);
        menu.disabledPlay = NewButton("LockedPlayButton", menu.playButtonContainer);
        // Only the enabled play button shows at first, and startButton is that same Button, not a
        // third one.
        menu.disabledPlay.gameObject.SetActive(false);
        menu.startButton = menu.enabledPlay;

        menu.shopButton = NewButton("ShopButton", root);
        menu.shopButtonTransform = menu.shopButton.gameObject.AddComponent<RectTransform>();
        menu.settingsButton = NewButton("SettingsButton", root);
        menu.tutorialButton = NewButton("TutorialButton", root);

        menu.settingsPanel = Panel("SettingsPanel", root);
        menu.settingsCloseButton = NewButton("SettingsCloseButton", menu.settingsPanel);
        menu.soundButton = NewButton("SoundButton", menu.settingsPanel);
        menu.musicButton = NewButton("MusicButton", menu.settingsPanel);
        menu.soundEnabledSprite = new Sprite("sound_on");
        menu.soundDisabledSprite = new Sprite("sound_off");
        menu.musicEnabledSprite = new Sprite("music_on");
        menu.musicDisabledSprite = new Sprite("music_off");
        // Unlike the shop, the settings and tutorial panels are left active here.
        menu.tutorialPanel = Panel("TutorialPanel", root);
        menu.tutorialCloseButton = NewButton("TutorialCloseButton", menu.tutorialPanel);

        menu.shopManager = BuildShop(root, itemPoints);
        // The menu's shop close button is the StoreManager's own closeButton, so both fields refer
        // to one Button.
        menu.shopCloseButton = menu.shopManager.closeButton;

        GameObject store = Node("IAP", root);
        IAPProduct noAds = Node("NoAdsProduct", store).AddComponent<IAPProduct>();
        noAds.productID = CompleteProject.IAPManager.kProductIDNonConsumable;
        noAds.button = NewButton("RemoveAdsButton", noAds.gameObject);
        store.AddComponent<CompleteProject.IAPManager>().noAds = noAds;
        return menu;
    }

    static LevelButton BuildLevelCard() {
        GameObject card = Prefab("LevelCard");
        card.AddComponent<Image>();
        LevelButton levelButton = card.AddComponent<LevelButton>();
        levelButton.button = card.AddComponent<Button>();
        levelButton.screenshot = NewImage("Screenshot", card);
        levelButton.lockImage = NewImage("Lock", card).gameObject;
        // Exactly three stars, Star1 to Star3, each its own object; a card's star count is how
        // many of them are active.
        for (int i = 1; i <= 3; i++) levelButton.stars.Add(NewImage("Star" + i, card).gameObject);
        levelButton.bestScoreText = NewText("BestScore", card);
        levelButton.selectedFrame = NewImage("Selected", card).gameObject;
        // The selection frame starts hidden, so no card shows as selected until something
        // activates it.
        levelButton.selectedFrame.SetActive(false);
        return levelButton;
    }

    static StoreManager BuildShop(GameObject menu, int[] itemPoints) {
        GameObject root = Panel("Shop", menu, false);
        StoreManager shop = root.AddComponent<StoreManager>();
        shop.pointsText = NewText("ShopPointsText", root);
        shop.scrollRect = Node("ShopScroll", root).AddComponent<ScrollRect>();
        shop.contentContainer = Node("ShopContent", shop.scrollRect.gameObject);
        shop.closeButton = NewButton("ShopCloseButton", root);
        shop.tutorialButton = NewButton("ShopTutorialButton", root);
        shop.tutorialPanel = Panel("ShopTutorialPanel", root, false);
        shop.closeTutorialButton = NewButton("ShopTutorialCloseButton", shop.tutorialPanel);

        GameObject item = Prefab("ShopItem");
        item.AddComponent<Image>();
        item.AddComponent<Button>();
        ShopItemUI itemUI = item.AddComponent<ShopItemUI>();
        itemUI.unlockedPanel = Node("Unlocked", item);
        itemUI.itemImage = NewImage("ItemImage", itemUI.unlockedPanel);
        itemUI.lockedPanel = Node("Locked", item);
        itemUI.lockedItemImage = NewImage("LockedItemImage", itemUI.lockedPanel);
        itemUI.priceLabel = NewText("Price", itemUI.lockedPanel);
        itemUI.plusPoint1 = NewText("PlusPoint", itemUI.unlockedPanel);
        // Both texts are named PlusPoint and differ only by parent: one is under the unlocked
        // panel, the other under the locked one.
        itemUI.plusPoint2 = NewText("PlusPoint", itemUI.lockedPanel);
        shop.shopItemPrototype = itemUI;
        // Items 1-3 are free and owned from the start; the others cost 100 times their points.
        for (int i = 0; i < itemPoints.Length; i++) shop.itemPrices.Add(i < 3 ? 0 : 100 * itemPoints[i]);
        return shop;
    }

    static Canvas BuildHud() {
        GameObject root = Prefab("HUD");
        Canvas canvas = root.AddComponent<Canvas>();
        HUDManager hud = root.AddComponent<HUDManager>();
        hud.pointsText = NewText("HudPointsText", root);
        for (int i = 1; i <= 5; i++) hud.midPointsTexts.Add(NewText("MidPointsText" + i, root));
        hud.midPoints = hud.midPointsTexts[0];
        hud.filledBar = NewImage("FilledBar", root);
        hud.filledBar.gameObject.AddComponent<ThemeableUI>().themeGroupId = "bar_full";
        hud.fullScreenWhite = NewImage("FullScreenWhite", root);
        hud.brokenScreen = NewImage("BrokenScreen", root);
        hud.settingsButton = NewButton("HudSettingsButton", root);
        hud.tutorialButton = NewButton("HudTutorialButton", root);
        hud.starLeft = Star("StarLeft", root);
        hud.starMid = Star("StarMid", root);
        hud.starRight = Star("StarRight", root);
        hud.starLeftDisabled = new Sprite("star_left_off");
        hud.starMidDisabled = new Sprite("star_mid_off");
        hud.starRightDisabled = new Sprite("star_right_off");

        hud.endGamePanel = Panel("EndGamePanel", root);
        // This back button is kept in no field of HUDManager; only its name and parent identify
        // it.
        NewButton("EndGameBackButton", hud.endGamePanel);

        EndGameMessagePanel message = Panel("EndGameMessagePanel", root).AddComponent<EndGameMessagePanel>();
        message.closeButton = NewButton("MessageCloseButton", message.gameObject);
        message.messageText = NewText("MessageText", message.gameObject);
        for (int i = 1; i <= 3; i++) message.stars.Add(NewImage("MessageStar" + i, message.gameObject).gameObject);
        hud.endGameMessagePanel = message;

        GameObject secondChance = Panel("SecondChancePanel", root);
        Image fill = NewImage("SecondChanceFill", secondChance);
        NewButton("PlayVideoButton", secondChance);
        // The video and back buttons are not wired to anything here; SecondChanceBehavior gets
        // only the fill image.
        NewButton("SecondChanceBackButton", secondChance);
        SecondChanceBehavior behavior = secondChance.AddComponent<SecondChanceBehavior>();
        behavior.imageToFill = fill;
        hud.secondChancePanel = behavior;
        return canvas;
    }

    static Image Star(string name, GameObject parent) {
        Image star = NewImage(name, parent);
        // The on sprite takes the lowered node name, so StarLeft shows starleft_on, while the
        // disabled sprites set in BuildHud are named star_left_off and so on.
        star.sprite = new Sprite(name.ToLowerInvariant() + "_on");
        star.gameObject.AddComponent<Halo>();
        return star;
    }

    static void BuildLevel() {
        // Size 5 shows 10 units of height; on the stub's 1080 by 1920 screen that is 5.625 units
        // wide, so x runs from -2.8125 to 2.8125 and y from -5 to 5.
        NewCamera("Main Camera", true).orthographicSize = 5f;
        GameObject background = Node("Background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<Themeable>().themeGroupId = "background";
        // One road drives right along y = 0, the other up along x = 0; they cross at the centre.
        BuildRoad("RoadRight", Spawner.SpawnDirection.right, new Vector2(1, 0));
        BuildRoad("RoadUp", Spawner.SpawnDirection.up, new Vector2(0, 1));
    }

    static void BuildRoad(string name, Spawner.SpawnDirection direction, Vector2 along) {
        // Swapping the components gives the perpendicular for these axis-aligned roads: along (1,
        // 0) gives across (0, 1), and along (0, 1) gives (1, 0).
        Vector2 across = new Vector2(along.y, along.x);
        // The horizontal road is 10.5 long and the vertical one 15, each longer than the visible
        // 5.625 by 10 area.
        float length = along.x != 0 ? 10.5f : 15f;
        GameObject road = Node(name);
        RoadBehavior behavior = road.AddComponent<RoadBehavior>();

        GameObject lane = Node("Lane", road);
        lane.AddComponent<SpriteRenderer>();
        Lane laneBehavior = lane.AddComponent<Lane>();
        laneBehavior.themeGroupId = "road_texture";
        laneBehavior.direction = direction;

        // The crosswalk and point line sit 1.5 units past the centre in the driving direction:
        // (1.5, 0) on RoadRight and (0, 1.5) on RoadUp.
        Vector2 crossing = along * 1.5f;
        behavior.crosswalkAttached = Node("Crosswalk", road, crossing.x, crossing.y).AddComponent<SpriteRenderer>();
        behavior.partyParticles = Node("Party", road).AddComponent<ParticleSystem>();

        // Spawners start 1.25 units in from the back end. RoadRight gets -(5.25 - 1.25) = -4, so
        // (-4, 0), and RoadUp gets -(7.5 - 1.25) = -6.25, so (0, -6.25); both lie outside the
        // visible area.
        Vector2 start = along * -(length / 2 - 1.25f);
        Spawner spawner = Node("Spawner", road, start.x, start.y).AddComponent<Spawner>();
        spawner.spawnDirection = direction;

        GameObject pointLine = Node("PointLine", road, crossing.x, crossing.y);
        // A thin box across the road: (0.2, 1.5) on RoadRight and (1.5, 0.2) on RoadUp.
        pointLine.AddComponent<BoxCollider2D>().size = along * 0.2f + across * 1.5f;
        pointLine.AddComponent<PointLine>();

        GameObject antiSpawner = Node("AntiSpawner", road);
        BoxCollider2D area = antiSpawner.AddComponent<BoxCollider2D>();
        // This box covers the whole road around its origin, 10.5 by 1.5 for RoadRight and 1.5 by
        // 15 for RoadUp; of the colliders built here, only this one has isTrigger set.
        area.size = along * length + across * 1.5f;
        area.isTrigger = true;
        antiSpawner.AddComponent<AntiSpawner>();
    }
}

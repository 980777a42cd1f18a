// The host's part: builds what the main scene, its prefabs and the mission scenes would hold in
// the engine, and plays the parts the engine plays (UI animator panels, pointer events, the shot
// animation's event, the throw state). Art is blank: sprites are empty placeholders.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameScene
{
    public const int LayerPlatform = 8, LayerGround = 9, LayerPlayer = 10, LayerEnemy = 11, LayerObstacle = 12, LayerWallCamera = 14;

    public Camera camera;
    public CameraMove cameraMove;
    public GameManager gameManager;
    public UIManager ui;
    public AdsUIController ads;
    public AudioManager audio;
    public UILoadingProcess loading;
    public GameObject map;
    public List<LevelSaga> levels = new List<LevelSaga>();
    public JoyStickManager joystick;
    public ButtonHandleEvent jumpButton, shotButton, grenadeButton;
    public MissionActivator mission;

    /// <summary>
    /// Builds the main scene. Each root is built inactive and woken once its fields are set, in
    /// the order the scripts' Awake calls need: camera, sound, resources, UI, game manager, and
    /// the loading screen last, whose Awake starts the first loading.
    /// </summary>
    public static GameScene Build()
    {
        GameScene scene = new GameScene();
        RegisterResources();
        scene.BuildCamera();
        scene.BuildAudio();
        GameObject managers = Root("Managers");
        managers.AddComponent<ResouresManager>();
        MapManager mapManager = managers.AddComponent<MapManager>();
        mapManager.missionTextAssets = new List<TextAsset> { new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", "Mission01.json"))) };
        managers.SetActive(true);
        GameObject loadingRoot = scene.BuildUI();
        GameObject game = Root("GameManager");
        scene.gameManager = game.AddComponent<GameManager>();
        game.SetActive(true);
        loadingRoot.SetActive(true);
        SceneManager.sceneLoaded += scene.OnSceneLoaded;
        return scene;
    }

    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<Text>();
    }

    static Sprite Blank(string name)
    {
        return new Sprite(name, new Vector2(1f, 1f));
    }

    static AudioSource Source(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    static BoxCollider2D Box(GameObject go, Vector2 size, int layer)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        go.layer = layer;
        return box;
    }

    void BuildCamera()
    {
        GameObject root = Root("Main Camera");
        root.tag = "MainCamera";
        root.transform.position = new Vector3(0f, 1.5f, -10f);
        camera = root.AddComponent<Camera>();
        camera.orthographicSize = 5f;
        cameraMove = root.AddComponent<CameraMove>();
        cameraMove.posStart = Node("PosStart", root.transform).transform;
        cameraMove.posStart.localPosition = new Vector3(-6f, -1f, 10f);
        cameraMove.posRespawn = Node("PosRespawn", root.transform).transform;
        cameraMove.posRespawn.localPosition = new Vector3(-4f, 1f, 10f);
        // The view's edges stop the player on the horizontal rays.
        float range = camera.orthographicSize * Screen.width / Screen.height;
        Box(Node("WallLeft", root.transform), new Vector2(1f, 20f), LayerWallCamera).transform.localPosition = new Vector3(-range - 0.5f, 0f, 10f);
        Box(Node("WallRight", root.transform), new Vector2(1f, 20f), LayerWallCamera).transform.localPosition = new Vector3(range + 0.5f, 0f, 10f);
        GameObject wallVictory = Node("WallVictory", root.transform);
        wallVictory.transform.localPosition = new Vector3(range - 2f, 0f, 10f);
        Box(wallVictory, new Vector2(1f, 20f), 0);
        wallVictory.AddComponent<FinishMissionDetect>();
        cameraMove.wallVictory = wallVictory;
        root.SetActive(true);
    }

    void BuildAudio()
    {
        GameObject root = Root("AudioManager");
        audio = root.AddComponent<AudioManager>();
        audio.weaponSounds = new[] { new AudioClip("pistol"), new AudioClip("ak"), new AudioClip("aks"), new AudioClip("shotgun"), new AudioClip("mortar") };
        audio.explosionSounds = new[] { new AudioClip("boom"), new AudioClip("vehicle"), new AudioClip("metrol") };
        audio.enemySounds = new[] { new AudioClip("hit"), new AudioClip("dead"), new AudioClip("alarm") };
        audio.soundHelicopter = new AudioClip("helicopter");
        audio.backgroundSound = new AudioClip("background");
        audio.stageSound = new AudioClip("stage");
        audio.winGameSound = new AudioClip("win");
        audio.gameOverSound = new AudioClip("gameover");
        audio.buttonClickSound = new AudioClip("click");
        audio.coinRunSound = new AudioClip("coin");
        audio.bonusSound = new AudioClip("bonus");
        audio.gunAudio = Source(root, "gun");
        audio.jumpAudio = Source(root, "jump");
        audio.moveAudio = Source(root, "move");
        audio.switchWeaponAudio = Source(root, "switch");
        audio.boomExplosionAudio = Source(root, "boom");
        audio.metrolExplosionAudio = Source(root, "metrol");
        audio.vehicleExplosionAudio = Source(root, "vehicle");
        audio.enemyHitAudio = Source(root, "enemyHit");
        audio.enemyDeadAudio = Source(root, "enemyDead");
        audio.enemyAlarmAudio = Source(root, "enemyAlarm");
        audio.helicopterAudio = Source(root, "helicopter");
        audio.backgroundAudio = Source(root, "background");
        audio.endGameAudio = Source(root, "endGame");
        audio.buttonClickAudio = Source(root, "click");
        audio.coinRunAudio = Source(root, "coin");
        audio.bonusAudio = Source(root, "bonus");
        audio.shopAudio = Source(root, "shop");
        audio.soundOnButtons = new[] { Node("SoundOn", root.transform) };
        audio.soundOffButtons = new[] { Node("SoundOff", root.transform) };
        root.SetActive(true);
    }

    /// <summary>
    /// Builds the canvas with UIManager and returns the loading screen's root, still asleep.
    /// </summary>
    GameObject BuildUI()
    {
        GameObject canvas = Root("Canvas");
        // The canvas moves with the view, so the joystick's world position follows the camera.
        canvas.transform.SetParent(camera.transform, false);
        canvas.transform.localPosition = new Vector3(0f, 0f, 10f);
        canvas.AddComponent<Animator>();
        Transform c = canvas.transform;

        GameObject home = Node("UIHome", c);
        GameObject gamePlay = Node("UIGamePlay", c, false);
        GameObject pause = Node("UIPause", c, false);
        GameObject gameOver = Node("UIGameOver", c, false);
        GameObject victory = Node("UIVictory", c, false);
        GameObject control = Node("UIControl", c, false);

        UIWeaponController weaponUI = canvas.AddComponent<UIWeaponController>();
        weaponUI.gunMainWeaponImage = Node("GunImage", gamePlay.transform).AddComponent<Image>();
        weaponUI.amountBulletsMWText = Label("MainAmmo", gamePlay.transform);
        weaponUI.amountBulletsSWText = Label("GrenadeAmmo", gamePlay.transform);

        ui = canvas.AddComponent<UIManager>();
        ui.UIHome = home;
        ui.UIGamePlay = gamePlay;
        ui.UIPause = pause;
        ui.UIGameOver = gameOver;
        ui.UIVictory = victory;
        ui.UIControl = control;
        ui.nextButton = Node("NextButton", victory.transform);
        ui.avatarsSprite = new[] { Blank("AvatarSoldier"), Blank("AvatarRanger") };
        ui.avatar = Node("Avatar", gamePlay.transform).AddComponent<Image>();
        ui.textLive = Label("Live", gamePlay.transform);
        ui.missionText = Label("Mission", gamePlay.transform);
        ui.currentScore = Node("Score", gamePlay.transform).AddComponent<SmartScore>();
        ui.currentCoin = Node("Coin", gamePlay.transform).AddComponent<SmartScore>();
        ui.scoreVictory = Node("ScoreVictory", victory.transform).AddComponent<SmartScore>();
        ui.totalScoreVictory = Node("TotalScoreVictory", victory.transform).AddComponent<SmartScore>();
        ui.maxComboVictoryText = Label("MaxCombo", victory.transform);
        ui.scoreGameOverText = Label("ScoreGameOver", gameOver.transform);
        ui.highScoreGameOverText = Label("HighScoreGameOver", gameOver.transform);

        GameObject health = Node("HealthBar", gamePlay.transform);
        health.AddComponent<RectTransform>();
        ui.uiHealthController = health.AddComponent<UIHealthController>();

        GameObject endStage = Node("UIEndStage", gamePlay.transform);
        ui.uiEndStage = endStage.AddComponent<UIEndStage>();
        ui.uiEndStage.anim = endStage.AddComponent<Animator>();
        ui.uiEndStage.UIGo = Node("Go", endStage.transform);
        ui.uiEndStage.UIFin = Node("Finish", endStage.transform);
        ui.uiEndStage.UIArrow = Node("Arrow", endStage.transform);

        GameObject combo = Node("Combo", gamePlay.transform);
        combo.AddComponent<Animator>();
        combo.AddComponent<UIComboRecord>().textCombo = Label("ComboText", combo.transform);

        // The controls: the joystick on the left and the three buttons.
        GameObject stick = Node("JoyStick", c);
        stick.transform.localPosition = new Vector3(-6f, -3f, 0f);
        joystick = stick.AddComponent<JoyStickManager>();
        joystick.joyStickType = JoyStickManager.TypeJoyStick.FixPositionLeft;
        joystick.joyStickUi = new JoyStickUi();
        joystick.joyStickUi.control = Node("Knob", stick.transform);
        ui.joystickManager = joystick;
        jumpButton = Button("Jump", control.transform, HandleButon.Jump);
        shotButton = Button("Shot", control.transform, HandleButon.Shot);
        grenadeButton = Button("Grenade", control.transform, HandleButon.Grenade);

        // The revive and reward offer panel, driven by AdsUIController on the canvas.
        ads = canvas.AddComponent<AdsUIController>();
        ads.UI_Ads = Node("UIAds", c, false);
        ads.buttonClick = Node("AdsButton", ads.UI_Ads.transform).AddComponent<Button>();
        ads.textDecripttion = Label("AdsText", ads.UI_Ads.transform);
        ads.textCoundown = Label("AdsCountdown", ads.UI_Ads.transform);

        // The coin panel with its packs, and the shops.
        GameObject coinPanel = Node("UICoin", c);
        coinPanel.AddComponent<Animator>();
        UICoin uiCoin = coinPanel.AddComponent<UICoin>();
        uiCoin.score = Node("Total", coinPanel.transform).AddComponent<SmartScore>();
        uiCoin.objContainCoins = Node("Packs", coinPanel.transform);
        uiCoin.coins = new CoinIAPs();
        int[] packs = { 500, 1200, 3000 };
        for (int i = 0; i < packs.Length; i++)
        {
            uiCoin.coins.coinIaps.Add(new CoinIAPs.CoinIAP { coin = packs[i], usd = 0.99f * (i + 1) });
            CoinElement element = Node("Pack" + i, uiCoin.objContainCoins.transform).AddComponent<CoinElement>();
            element.coinShop = new CoinShop();
            element.priceButton = Node("Buy", element.transform).AddComponent<Button>();
            element.coinText = Label("Coin", element.transform);
            element.priceText = Label("Price", element.transform);
        }
        ui.uiCoin = coinPanel;
        GameObject shop = Node("Shop", c);
        shop.AddComponent<Animator>();
        UIShopController shopController = shop.AddComponent<UIShopController>();
        shopController.uiCoinShop = coinPanel;
        shopController.uiShopUpgrade = Node("ShopUpgrade", shop.transform, false);
        shopController.uiShopGamePlay = Node("ShopGamePlay", shop.transform, false);

        // The mission map: one LevelSaga button per mission, named by its number.
        map = Node("Map", c);
        for (int i = 1; i <= 3; i++)
        {
            GameObject button = Node(i.ToString(), map.transform);
            button.AddComponent<Animator>();
            LevelSaga level = button.AddComponent<LevelSaga>();
            level.level = i;
            level.unLook = Node("Lock", button.transform).AddComponent<Image>();
            level.SpriteUnLook = new[] { Blank("Unlocked"), Blank("Locked") };
            level.levelSprite = new SetIntLevel();
            level.levelSprite.sprite1 = Node("Digit1", button.transform).AddComponent<Image>();
            level.levelSprite.sprite2 = Node("Digit2", button.transform).AddComponent<Image>();
            level.levelSprite.sprite3 = Node("Digit3", button.transform).AddComponent<Image>();
            level.levelSprite.SpriteLevel = new Sprite[10];
            for (int d = 0; d < 10; d++) level.levelSprite.SpriteLevel[d] = Blank("Number" + d);
            levels.Add(level);
        }
        map.AddComponent<UIMapController>();

        // The loading screen: its panel stays hidden until CommandWarLoading shows it.
        GameObject loadingRoot = Root("UILoading");
        loadingRoot.transform.SetParent(c, false);
        ui.UILoading = loadingRoot;
        GameObject panel = Node("Panel", loadingRoot.transform, false);
        GameObject process = Node("Process", panel.transform);
        loading = process.AddComponent<UILoadingProcess>();
        loading.loadingText = Label("LoadingText", process.transform);
        GameObject bar = Node("Bar", process.transform);
        loading.loadingFillBar = bar.AddComponent<RectTransform>();
        loading.loadingFillBar.sizeDelta = new Vector2(400f, 40f);
        loading.avatarLoading = Node("Avatar", process.transform);
        loadingRoot.AddComponent<CommandWarLoading>();

        canvas.SetActive(true);
        return loadingRoot;
    }

    static ButtonHandleEvent Button(string name, Transform parent, HandleButon type)
    {
        ButtonHandleEvent button = Node(name, parent).AddComponent<ButtonHandleEvent>();
        button.typeHanle = type;
        return button;
    }

    static void RegisterResources()
    {
    }

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene loaded, LoadSceneMode mode)
    {
    }
}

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
    /// <summary>
    /// Layer numbers that Box puts on objects and Mask turns into bit masks. For example,
    /// Mask(LayerGround, LayerEnemy) is (1 &lt;&lt; 9) | (1 &lt;&lt; 11) = 512 + 2048 = 2560. The
    /// camera walls use LayerWallCamera, and the player's horizontal mask includes it, so those
    /// walls stop the player.
    /// </summary>
    public const int LayerPlatform = 8, LayerGround = 9, LayerPlayer = 10, LayerEnemy = 11, LayerObstacle = 12, LayerWallCamera = 14;

    /// <summary>
    /// Set by BuildCamera. BuildUI parents the canvas to this camera's transform, so BuildCamera
    /// has to run before BuildUI.
    /// </summary>
    public Camera camera;
    public CameraMove cameraMove;
    public UIManager ui;
    public AdsUIController ads;
    public AudioManager audio;
    public UILoadingProcess loading;
    /// <summary>
    /// The mission map panel. PlayUIAnimator shows or hides it when the canvas animator receives
    /// one of its two triggers.
    /// </summary>
    public GameObject map;
    /// <summary>
    /// One LevelSaga per mission in page order, so mission i sits at index i - 1.
    /// </summary>
    public List<LevelSaga> levels = new List<LevelSaga>();
    public ScrollViewControl scroll;
    public JoyStickManager joystick;
    public ButtonHandleEvent jumpButton, shotButton, grenadeButton;
    /// <summary>
    /// Replaced by OnSceneLoaded each time a scene whose name starts with "Mission" loads.
    /// </summary>
    public MissionActivator mission;
    public UIComboRecord combo;
    /// <summary>
    /// The first of the three parallax tiles, Tile0.
    /// </summary>
    public Transform background;
    /// <summary>
    /// The enemy prefab that every mission's StageEnemy spawns. It is built once in Build, before
    /// any mission can load, and posts ENEMY_BASE_DEAD on death, unlike the registered "Rifleman",
    /// which posts ENEMY_DEAD.
    /// </summary>
    GameObject riflemanBase;

    /// <summary>
    /// The scene built last.
    /// </summary>
    public static GameScene Current { get; private set; }

    /// <summary>
    /// Builds the main scene. Each root is built inactive and woken once its fields are set, in
    /// the order the scripts' Awake calls need: camera, sound, resources, UI, game manager, and
    /// the loading screen last, whose Awake starts the first loading.
    /// </summary>
    public static GameScene Build()
    {
        // Current is set before any root wakes, so it already points at this scene while the
        // scripts' Awake calls run below.
        GameScene scene = new GameScene();
        Current = scene;
        // This must come before BuildUI. BuildShopRows loads the Soldier prefab through
        // Resources.Load and casts it to GameObject, and that prefab only exists once
        // RegisterResources has run.
        RegisterResources();
        scene.riflemanBase = BuildEnemy("RiflemanBase", EVENT_TYPE.ENEMY_BASE_DEAD);
        scene.BuildCamera();
        scene.BuildAudio();
        GameObject managers = Root("Managers");
        managers.AddComponent<ResouresManager>();
        MapManager mapManager = managers.AddComponent<MapManager>();
        mapManager.missionTextAssets = new List<TextAsset>();
        // Reads Data/Mission01.json to Mission03.json under the program's base directory;
        // i.ToString("00") turns 1 into "01". If any file is missing, File.ReadAllText throws, and
        // Build stops before the managers wake.
        for (int i = 1; i <= 3; i++)
            mapManager.missionTextAssets.Add(new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", "Mission" + i.ToString("00") + ".json"))));
        // The managers wake only after missionTextAssets is filled, so their Awake sees all three
        // missions.
        managers.SetActive(true);
        // The canvas and its panels are awake after this call, but the loading screen's root is
        // still inactive.
        GameObject loadingRoot = scene.BuildUI();
        GameObject game = Root("GameManager");
        game.AddComponent<GameManager>();
        game.SetActive(true);
        // The loading root wakes last, after the game manager, because its Awake starts the first
        // loading.
        loadingRoot.SetActive(true);
        // Mission scenes are built on load from here on. Every call to Build adds its own scene's
        // handler.
        SceneManager.sceneLoaded += scene.OnSceneLoaded;
        return scene;
    }

    /// <summary>
    /// A parentless object made inactive. The caller fills its components' fields and then calls
    /// SetActive(true), so Awake sees those fields already set.
    /// </summary>
    static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local position at zero under the parent. An
    /// active node under an inactive root still waits to wake until that root is activated.
    /// </summary>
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

    /// <summary>
    /// A named placeholder sprite of size 1x1; it carries no art.
    /// </summary>
    static Sprite Blank(string name)
    {
        return new Sprite(name, new Vector2(1f, 1f));
    }

    /// <summary>
    /// Adds a separate AudioSource on the given object for each call, with a clip named after the
    /// sound.
    /// </summary>
    static AudioSource Source(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    /// <summary>
    /// Sets the collider's size and the object's layer together. Layer 0 is used where a box should
    /// be on none of the named layers.
    /// </summary>
    static BoxCollider2D Box(GameObject go, Vector2 size, int layer)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        go.layer = layer;
        return box;
    }

    /// <summary>
    /// The camera sits at z -10, and its children placed at local z 10 land on the world plane z 0,
    /// where the ground and the enemies live.
    /// </summary>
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
        // Placed 2 units inside the right edge, on layer 0, with FinishMissionDetect attached.
        // CameraMove receives this same object as its wallVictory.
        GameObject wallVictory = Node("WallVictory", root.transform);
        wallVictory.transform.localPosition = new Vector3(range - 2f, 0f, 10f);
        Box(wallVictory, new Vector2(1f, 20f), 0);
        wallVictory.AddComponent<FinishMissionDetect>();
        cameraMove.wallVictory = wallVictory;
        // The camera wakes only once posStart, posRespawn and all three walls exist under it.
        root.SetActive(true);

        // The parallax background, kept with the camera.
        GameObject back = Root("Background");
        back.AddComponent<BackgroundRegistMainCamera>();
        ParrallaxController parrallax = back.AddComponent<ParrallaxController>();
        parrallax.speedScale = 0.5f;
        parrallax.selfSpeed = 0f;
        // Three tiles, each with a 4x3 "City" sprite, under the background root that
        // ParrallaxController drives with speedScale 0.5 and no speed of its own.
        for (int i = 0; i < 3; i++)
            Node("Tile" + i, back.transform).AddComponent<SpriteRenderer>().sprite = new Sprite("City", new Vector2(4f, 3f));
        background = back.transform.GetChild(0);
        back.SetActive(true);
    }

    void BuildAudio()
    {
        GameObject root = Root("AudioManager");
        audio = root.AddComponent<AudioManager>();
        // Clips in the same order as the guns BuildCharacter builds: Pistol, AK, AKS, ShotGun,
        // Mortal.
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
        // Each Source call adds another AudioSource to the AudioManager's own object, so every
        // sound gets its own source there.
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
        // A single on toggle and a single off toggle, as one-element arrays.
        audio.soundOnButtons = new[] { Node("SoundOn", root.transform) };
        audio.soundOffButtons = new[] { Node("SoundOff", root.transform) };
        // The AudioManager wakes after every clip and source is assigned.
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
        // At local z 10 from the camera, the canvas sits on the z 0 plane, like the camera walls.
        canvas.transform.localPosition = new Vector3(0f, 0f, 10f);
        // The animator that PlayUIAnimator reads through ui.GetComponent<Animator>(), because
        // UIManager is added to this same canvas object.
        canvas.AddComponent<Animator>();
        Transform c = canvas.transform;

        // Only the home panel starts shown. Game play, pause, game over, victory and control are
        // created inactive until the scripts show them.
        GameObject home = Node("UIHome", c);
        GameObject gamePlay = Node("UIGamePlay", c, false);
        GameObject pause = Node("UIPause", c, false);
        GameObject gameOver = Node("UIGameOver", c, false);
        GameObject victory = Node("UIVictory", c, false);
        GameObject control = Node("UIControl", c, false);

        // The weapon HUD's image and its two ammo texts live under the game play panel, so they
        // appear with it.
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
        // The health bar gets its RectTransform before UIHealthController is added.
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
        // Written as this.combo because the local GameObject named combo hides the field.
        this.combo = combo.AddComponent<UIComboRecord>();
        this.combo.textCombo = Label("ComboText", combo.transform);

        // The controls: the joystick on the left and the three buttons.
        GameObject stick = Node("JoyStick", c);
        // Relative to the canvas, which itself sits at the camera's position plus (0, 0, 10).
        // HoldJoystick measures its finger offsets from this point.
        stick.transform.localPosition = new Vector3(-6f, -3f, 0f);
        joystick = stick.AddComponent<JoyStickManager>();
        joystick.joyStickType = JoyStickManager.TypeJoyStick.FixPositionLeft;
        joystick.joyStickUi = new JoyStickUi();
        joystick.joyStickUi.control = Node("Knob", stick.transform);
        ui.joystickManager = joystick;
        // The three buttons sit under the control panel, which starts hidden.
        jumpButton = Button("Jump", control.transform, HandleButon.Jump);
        shotButton = Button("Shot", control.transform, HandleButon.Shot);
        grenadeButton = Button("Grenade", control.transform, HandleButon.Grenade);

        // The revive and reward offer panel, driven by AdsUIController on the canvas.
        ads = canvas.AddComponent<AdsUIController>();
        // The offer panel starts hidden, and its button and texts are created inside it.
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
        // Three packs with prices of 0.99 * (i + 1): 500 coins for 0.99, 1200 for 1.98, 3000 for
        // 2.97. CoinElement i is created alongside coinIaps entry i.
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
        // This runs only after both shop panels exist, because the rows are placed inside
        // uiShopUpgrade and uiShopGamePlay.
        BuildShopRows(shopController);

        // The mission map: one LevelSaga button per mission, named by its number, one page each,
        // with the arrows that turn the pages.
        map = Node("Map", c);
        GameObject pages = Node("Pages", map.transform);
        pages.AddComponent<RectTransform>();
        scroll = pages.AddComponent<ScrollViewControl>();
        scroll.speedScroll = 10f;
        scroll.backButton = Node("Back", map.transform);
        scroll.nextButton = Node("Next", map.transform);
        for (int i = 1; i <= 3; i++)
        {
            GameObject page = Node("Page" + i, pages.transform);
            // Pages are 800 units apart: page 1 at x 0, page 2 at 800, page 3 at 1600.
            page.transform.localPosition = new Vector3((i - 1) * 800f, 0f, 0f);
            // The button is named by its number, "1", "2" or "3", and level.level holds that same
            // number.
            GameObject button = Node(i.ToString(), page.transform);
            button.AddComponent<Animator>();
            LevelSaga level = button.AddComponent<LevelSaga>();
            level.level = i;
            level.unLook = Node("Lock", button.transform).AddComponent<Image>();
            level.SpriteUnLook = new[] { Blank("Unlocked"), Blank("Locked") };
            level.levelSprite = new SetIntLevel();
            level.levelSprite.sprite1 = Node("Digit1", button.transform).AddComponent<Image>();
            level.levelSprite.sprite2 = Node("Digit2", button.transform).AddComponent<Image>();
            level.levelSprite.sprite3 = Node("Digit3", button.transform).AddComponent<Image>();
            // Ten digit sprites, indexed 0 to 9, shared by the three digit images.
            level.levelSprite.SpriteLevel = new Sprite[10];
            for (int d = 0; d < 10; d++) level.levelSprite.SpriteLevel[d] = Blank("Number" + d);
            levels.Add(level);
        }
        // Added to the map after every page and level exists. All of them wake together when the
        // canvas is activated.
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
        // The full size of the loading bar, 400 by 40.
        loading.loadingFillBar.sizeDelta = new Vector2(400f, 40f);
        loading.avatarLoading = Node("Avatar", process.transform);
        loadingRoot.AddComponent<CommandWarLoading>();

        // Everything under the canvas that was made active now wakes. The roots made with Root
        // stay asleep.
        canvas.SetActive(true);
        return loadingRoot;
    }

    /// <summary>
    /// The shops' rows, one per gun the character holds, sharing its gun settings: upgrade rows on
    /// two tabs (SmartButtons) and the gun shop's buy rows. They wake when their panel first shows.
    /// </summary>
    void BuildShopRows(UIShopController shop)
    {
        // Passing true includes the gun nodes, which BuildCharacter leaves inactive. The order
        // follows BuildCharacter's children: Pistol, AK, AKS, ShotGun, Mortal. Only the Soldier's
        // guns are read.
        GunPlayer[] guns = ((GameObject)Resources.Load("Characters/" + Characters.Soldier)).GetComponentsInChildren<GunPlayer>(true);
        // One star prefab, shared by every row through prefabStar.
        GameObject star = Prefab("Star");
        star.AddComponent<Image>();
        UITableShopUpgrade table = shop.uiShopUpgrade.AddComponent<UITableShopUpgrade>();
        table.arrayButtonLabels = new SmartButton[2];
        table.contents = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            table.arrayButtonLabels[i] = Node("Tab" + i, shop.uiShopUpgrade.transform).AddComponent<SmartButton>();
            table.arrayButtonLabels[i].activeSprite = Blank("TabOn");
            table.arrayButtonLabels[i].deactiveSprite = Blank("TabOff");
            table.contents[i] = Node("Content" + i, shop.uiShopUpgrade.transform);
        }
        for (int i = 0; i < guns.Length; i++)
        {
            // Guns 0 to 2 (Pistol, AK, AKS) go on tab 0, and guns 3 and 4 (ShotGun, Mortal) go on
            // tab 1. A sixth gun would index contents[1] as well.
            UpgradeElement upgrade = ShopRow<UpgradeElement>(table.contents[i < 3 ? 0 : 1].transform, guns[i].gunSetting, star);
            upgrade.starHide = Node("StarsRed", upgrade.transform);
            upgrade.maxSprite = Blank("Max");
            // Each gun gets a buy row too, and the buy row holds the same GunUpgradeSetting
            // instance as its upgrade row.
            BuyElement buy = ShopRow<BuyElement>(shop.uiShopGamePlay.transform, guns[i].gunSetting, star);
            buy.buySprite = Blank("Buy");
            buy.fillAmmoSprite = Blank("Refill");
            buy.buySpriteDisable = Blank("Full");
        }
    }

    static T ShopRow<T>(Transform parent, GunUpgradeSetting setting, GameObject star) where T : GunShopElement
    {
        // Each row is named after setting.name, which GunSetting sets to the weapon's name.
        GameObject row = Node(setting.name, parent);
        row.AddComponent<Animator>();
        T element = row.AddComponent<T>();
        element.gunSetting = setting;
        element.nameGunText = Label("Name", row.transform);
        element.imageGun = Node("Gun", row.transform).AddComponent<Image>();
        element.buttonClick = Node("Button", row.transform).AddComponent<Button>();
        element.buttonClick.gameObject.AddComponent<Image>();
        // The price text is nested as PriceTag/Coin/Price under the row.
        element.priceText = Label("Price", Node("Coin", Node("PriceTag", row.transform).transform).transform);
        element.starContainer = Node("Stars", row.transform);
        element.prefabStar = star;
        element.sprStarActive = Blank("StarOn");
        element.sprStarDeactive = Blank("StarOff");
        element.sprStarRed = Blank("StarRed");
        return element;
    }

    static ButtonHandleEvent Button(string name, Transform parent, HandleButon type)
    {
        ButtonHandleEvent button = Node(name, parent).AddComponent<ButtonHandleEvent>();
        button.typeHanle = type;
        return button;
    }

    #region Prefabs
    static LayerMask Mask(params int[] layers)
    {
        // Sets one bit per listed layer. For example, Mask(8, 9, 13) = 256 + 512 + 8192 = 8976. An
        // empty list gives 0, which matches no layer.
        int mask = 0;
        foreach (int layer in layers) mask |= 1 << layer;
        return mask;
    }

    /// <summary>
    /// Registers what the scripts load from Resources: the characters, the enemies, obstacles and
    /// each map's houses that a mission's data names.
    /// </summary>
    static void RegisterResources()
    {
        foreach (Characters character in new[] { Characters.Soldier, Characters.Ranger })
            Resources.Register("Characters/" + character, BuildCharacter(character.ToString()));
        Resources.Register("Prefabs/Enemys/Rifleman", BuildEnemy("Rifleman", EVENT_TYPE.ENEMY_DEAD));
        // One explosion prefab, shared by the truck and the shop truck.
        GameObject truckExplosion = BuildExplosion(Mask(LayerEnemy, LayerObstacle)).gameObject;
        foreach (GameObject obstacle in new[] { BuildBarrel(), BuildBox(), BuildMetrol(), BuildTruck(truckExplosion), BuildTruckShop(truckExplosion) })
            Resources.Register("Prefabs/Obstacles/" + obstacle.name, obstacle);
        // Keys "Prefabs/Houses/City/House" and "Prefabs/Houses/Jungle/Hut". These are made with
        // new GameObject, not through Prefab.
        foreach ((Map map, string name) in new[] { (Map.City, "House"), (Map.Jungle, "Hut") })
        {
            GameObject house = new GameObject(name);
            Node("Sprite", house.transform).AddComponent<SpriteRenderer>().sprite = Blank(name);
            Resources.Register("Prefabs/Houses/" + map + "/" + name, house);
        }
    }

    public static GameObject Prefab(string name)
    {
        // Hands a new, empty object of that name to Host.MakePrefab and returns whatever that call
        // gives back.
        return Host.MakePrefab(new GameObject(name));
    }

    /// <summary>
    /// A prefab with a particle system and FX_AutoDeactive, used for hits, shells, coins,
    /// explosions and obstacle ends.
    /// </summary>
    public static GameObject Effect(string name)
    {
        GameObject fx = Prefab(name);
        fx.AddComponent<ParticleSystem>();
        fx.AddComponent<FX_AutoDeactive>();
        return fx;
    }

    /// <summary>
    /// damage selects the layers the bullet hurts, and deactive selects the layers that end it.
    /// Each bullet prefab gets its own hit effect.
    /// </summary>
    static BulletGun Bullet(string name, LayerMask damage, LayerMask deactive)
    {
        GameObject bullet = Prefab(name);
        bullet.AddComponent<SpriteRenderer>().sprite = Blank(name);
        BulletGun gun = bullet.AddComponent<BulletGun>();
        gun.speed = 25f;
        gun.damage = 1;
        gun.bulletWidth = 0.3f;
        gun.layerDamage = damage;
        gun.layerDeactive = deactive;
        gun.fx_Hit = Effect("FxHit");
        return gun;
    }

    /// <summary>
    /// Three levels per gun. For the AK, level 1 has 30 bullets and a fire rate of 0.3, and level 3
    /// has 90 bullets and 0.2. Upgrades cost 200, 400 and 600. Only the ShotGun spawns 3 bullets
    /// per shot.
    /// </summary>
    static GunUpgradeSetting GunSetting(Weapon weapon, Bullet bullet)
    {
        GunUpgradeSetting setting = ScriptableObject.CreateInstance<GunUpgradeSetting>();
        setting.name = weapon.ToString();
        setting.weapon = weapon;
        setting.price = 100;
        setting.arrayGunConfigs = new GunConfig[3];
        for (int i = 0; i < setting.arrayGunConfigs.Length; i++)
        {
            setting.arrayGunConfigs[i] = new GunConfig
            {
                // 0 bullets means unlimited, as OnAfterDeserialize reads it.
                totalAmountBullet = weapon == Weapon.Pistol ? 0 : 30 * (i + 1),
                numberSpawn = weapon == Weapon.ShotGun ? 3 : 1,
                fireRate = 0.3f - 0.05f * i,
                bullet = bullet,
                priceUpgrade = 200 * (i + 1),
                spriteGun = Blank(weapon + "Level" + (i + 1)),
                typeActive = TypeActiveShot.NormalShot
            };
        }
        // Called directly, so whatever it derives from arrayGunConfigs is in place before the
        // setting is handed to a gun.
        setting.OnAfterDeserialize();
        return setting;
    }

    /// <summary>
    /// An inactive SpawnPoint at (0.8, 0.3) with the given number of child points, each tilted by
    /// (i - 1) * 10 degrees. For 3 points the tilts are -10, 0 and 10. With 0 points there are no
    /// children.
    /// </summary>
    static Transform SpawnPoint(Transform parent, int points)
    {
        Transform spawn = Node("SpawnPoint", parent, false).transform;
        spawn.localPosition = new Vector3(0.8f, 0.3f, 0f);
        for (int i = 0; i < points; i++)
            Node("Point" + i, spawn).transform.localEulerAngles = new Vector3(0f, 0f, (i - 1) * 10f);
        return spawn;
    }

    /// <summary>
    /// The player: physics on a 1x2 box, a gun per Weapon named after it, and the grenade.
    /// </summary>
    static GameObject BuildCharacter(string name)
    {
        GameObject root = Prefab(name);
        root.tag = TagManagers.PlayerTag;
        Box(root, new Vector2(1f, 2f), LayerPlayer);
        Animator anim = root.AddComponent<Animator>();
        // PlayAnimationEvents calls this behaviour's OnStateEnter when a throw is triggered.
        anim.AddBehaviour(ScriptableObject.CreateInstance<SMBDelegateEvent>());
        CharacterPhysicsController physics = root.AddComponent<CharacterPhysicsController>();
        // A mask of 0 means nothing blocks upward movement. Falling is stopped by platforms, the
        // ground and layer 13; sideways movement by the ground, layer 13 and the camera walls.
        // Drop-through jumps test only the ground and layer 13, leaving platforms out.
        physics.PlatformMaskUp = 0;
        physics.PlatformMaskDown = Mask(LayerPlatform, LayerGround, 13);
        physics.PlatformMaskHorizontal = Mask(LayerGround, 13, LayerWallCamera);
        physics.PlatformMaskDownJump = Mask(LayerGround, 13);
        physics.DefaultParameters = new ControllerParameters2D();
        CharacterWeaponController weapons = root.AddComponent<CharacterWeaponController>();
        weapons.fx_ChangeWeapon = Node("FxChangeWeapon", root.transform, false);
        weapons.fx_ChangeWeapon.AddComponent<ParticleSystem>();
        weapons.fx_ChangeWeapon.AddComponent<FX_AutoDeactive>();
        HealthController health = root.AddComponent<HealthController>();
        // The player has 10 health and posts PLAYER_DEAD.
        health.MaxHealth = 10;
        health.typePostcastEvent = EVENT_TYPE.PLAYER_DEAD;
        root.AddComponent<CharacterController>();

        // One bullet prefab, shared by all five guns. It hurts enemies and obstacles, and it stops
        // on ground, enemies and obstacles.
        BulletGun bullet = Bullet("BulletPlayer", Mask(LayerEnemy, LayerObstacle), Mask(LayerGround, LayerEnemy, LayerObstacle));
        foreach (Weapon weapon in new[] { Weapon.Pistol, Weapon.AK, Weapon.AKS, Weapon.ShotGun, Weapon.Mortal })
        {
            // Each gun node starts inactive and is named after its weapon; BuildShopRows later
            // finds these nodes.
            GameObject gunObject = Node(weapon.ToString(), root.transform, false);
            gunObject.AddComponent<SpriteRenderer>();
            GunPlayer gun = gunObject.AddComponent<GunPlayer>();
            gun.gunSetting = GunSetting(weapon, bullet);
            // The ShotGun gets three spread points to match its numberSpawn of 3. The other guns
            // use the SpawnPoint itself.
            gun.spawmPoint = SpawnPoint(gunObject.transform, weapon == Weapon.ShotGun ? 3 : 0);
            gun.fx_shot = Node("FxShot", gunObject.transform).AddComponent<ParticleSystem>();
            gun.fx_bulletFall = Effect("FxShell");
        }

        // The grenade node is active, unlike the gun nodes. It holds up to 3 grenades with a 0.5
        // cooldown and is aimed 45 degrees upward.
        GameObject grenadeObject = Node(Weapon.Grenade.ToString(), root.transform);
        SkillController grenade = grenadeObject.AddComponent<SkillController>();
        grenade.maxAmountAmmo = 3;
        grenade.colDowm = 0.5f;
        grenade.callAnimationShot = false;
        grenade.spawmPoint = SpawnPoint(grenadeObject.transform, 0);
        grenade.spawmPoint.localEulerAngles = new Vector3(0f, 0f, 45f);
        GameObject boom = Prefab("Grenade");
        BoomSkill boomSkill = boom.AddComponent<BoomSkill>();
        boomSkill.speed = 10f;
        // A negative gravity pulls the thrown grenade down along its arc.
        boomSkill.gravity = -20f;
        boomSkill.damage = 3;
        boomSkill.layerDamage = Mask(LayerEnemy, LayerObstacle);
        boomSkill.layerDeactive = Mask(LayerGround, LayerEnemy, LayerObstacle);
        // Each grenade prefab gets its own explosion, which damages enemies and obstacles.
        boomSkill.explosionDamage = BuildExplosion(Mask(LayerEnemy, LayerObstacle));
        grenade.skill = boomSkill;
        return root;
    }

    public static Explosion BuildExplosion(LayerMask layers)
    {
        GameObject root = Prefab("Explosion");
        // A 3x3 box on layer 0. The layers it acts on come only from layerInteract.
        Box(root, new Vector2(3f, 3f), 0);
        Explosion explosion = root.AddComponent<Explosion>();
        explosion.fx = Effect("FxExplosion");
        explosion.layerInteract = layers;
        return explosion;
    }

    /// <summary>
    /// An enemy rifleman: its gun under gunSlot/Gun, an arm with the IK, and its death posted as
    /// the given event.
    /// </summary>
    public static GameObject BuildEnemy(string name, EVENT_TYPE postDead)
    {
        GameObject root = Prefab(name);
        root.tag = TagManagers.EnemyTag;
        Box(root, new Vector2(1f, 2f), LayerEnemy);
        Animator anim = root.AddComponent<Animator>();
        SetStateSBM select = ScriptableObject.CreateInstance<SetStateSBM>();
        select.animParam = AnimatorParams.AnimaParam.SelectWeapon;
        anim.AddBehaviour(select);
        HealthController health = root.AddComponent<HealthController>();
        health.MaxHealth = 3;
        health.typePostcastEvent = postDead;
        // Builds the hierarchy root/slotWeapon/Gun/AK, using InventoryManager's slot name and the
        // weapon enum names, with the SkillController on the AK node.
        Transform slot = Node(Weapon.AK.ToString(), Node(TypeWeapon.Gun.ToString(), Node(InventoryManager.const_slotWeapon, root.transform).transform).transform).transform;
        SkillController gun = slot.gameObject.AddComponent<SkillController>();
        gun.colDowm = 1.2f;
        gun.spawmPoint = SpawnPoint(slot, 0);
        // SpawnPoint creates its node inactive; the enemy's spawn point is switched on here, while
        // the player's guns leave theirs as created.
        gun.spawmPoint.gameObject.SetActive(true);
        // The enemy bullet hurts only the player and stops on the player or the ground.
        gun.skill = Bullet("BulletEnemy", Mask(LayerPlayer), Mask(LayerPlayer, LayerGround));
        InventoryManager inventory = root.AddComponent<InventoryManager>();
        // Points at Gun, matching the TypeWeapon node built under the weapon slot.
        inventory.currentTypeWeapon = TypeWeapon.Gun;
        GameObject arm = Node("Arm", root.transform);
        EnemyGun enemy = root.AddComponent<EnemyGun>();
        enemy.distanceAttack = 64f;
        enemy.ikRoate = arm.transform;
        // A single SimpleCCD on the arm, which is also the transform set as ikRoate.
        enemy.listIk = new[] { arm.AddComponent<SimpleCCD>() };
        return root;
    }

    /// <summary>
    /// An obstacle on the obstacle layer standing on the ground: its box (a truck's required
    /// PolygonCollider2D, sized as one), its health, a sprite that plays the hit clip, and the
    /// effect of its end.
    /// </summary>
    static T Obstacle<T>(string name, Vector2 size, int health) where T : ObstacleController
    {
        GameObject root = Prefab(name);
        root.AddComponent<HealthController>().MaxHealth = health;
        T obstacle = root.AddComponent<T>();
        (root.GetComponent<BoxCollider2D>() ?? Box(root, size, LayerObstacle)).size = size;
        // Needed for the reused collider: Box only sets the layer when it adds a new one.
        root.layer = LayerObstacle;
        obstacle.spriteContainer = Node("Sprites", root.transform);
        Node("Body", obstacle.spriteContainer.transform).AddComponent<SpriteRenderer>().sprite = Blank(name);
        obstacle.animationHit = new AnimationClip(name + "Hit");
        // An effect named after the obstacle, for example "FxBarrel". The trucks replace it with
        // their shared explosion.
        obstacle.fx_Explosion = Effect("Fx" + name);
        return obstacle;
    }

    static GameObject BuildBarrel()
    {
        // A 1x1 barrel with 2 health.
        return Obstacle<GroupObstacles>("Barrel", new Vector2(1f, 1f), 2).gameObject;
    }

    /// <summary>
    /// A pickup as a drop holds it: a small box the player walks into and the item's script.
    /// </summary>
    static GameObject Pickup<T>(string name, System.Action<T> set) where T : Component
    {
        GameObject prefab = Prefab(name);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        set(prefab.AddComponent<T>());
        return prefab;
    }

    /// <summary>
    /// A box that drops one pickup where it stood: a coin most often, then health, a shotgun or
    /// grenades.
    /// </summary>
    static GameObject BuildBox()
    {
        BoxItem box = Obstacle<BoxItem>("Box", new Vector2(1.5f, 1.5f), 2);
        // Drops appear at the box's own position.
        box.postionSpawn = box.transform;
        GameObject coin = Pickup<CoinItems>("CoinItem", c => c.fxHitCoin = Effect("FxCoin"));
        // Only the coin gets a Rigidbody2D; the other pickups have none.
        coin.AddComponent<Rigidbody2D>();
        // The priorities sum to 8, and the coin holds 4 of them.
        box.gameObject.AddComponent<SpawnRandom>().randomObjects = new[]
        {
            new ObjectSpawn { prefab = coin, priority = 4 },
            new ObjectSpawn { prefab = Pickup<HealthItems>("HealthItem", h => h.numberHealthRestore = 5), priority = 2 },
            new ObjectSpawn { prefab = Pickup<WeaponItems>("WeaponItem", w => w.weapon = Weapon.ShotGun), priority = 1 },
            new ObjectSpawn { prefab = Pickup<WeaponItems>("GrenadeItem", w => w.weapon = Weapon.Grenade), priority = 1 }
        };
        return box.gameObject;
    }

    /// <summary>
    /// A metal drum, which breaks once no ground holds it.
    /// </summary>
    static GameObject BuildMetrol()
    {
        MetrolObstacles metrol = Obstacle<MetrolObstacles>("Metrol", new Vector2(1f, 1.5f), 3);
        // The drum checks for ground on the ground layer only.
        metrol.layerMask = Mask(LayerGround);
        return metrol.gameObject;
    }

    /// <summary>
    /// A truck whose end is an explosion; its body is the wreck that flies off.
    /// </summary>
    static GameObject BuildTruck(GameObject explosion)
    {
        TruckController truck = Obstacle<TruckController>("Truck", new Vector2(3f, 2f), 3);
        // The sprite container is the body that flies off. The truck's explosion effect is
        // replaced by the shared explosion prefab.
        truck.sprTransform = truck.spriteContainer.transform;
        truck.fx_Explosion = explosion;
        return truck.gameObject;
    }

    /// <summary>
    /// The shop truck: the truck's explosion, its sign, and its door on the body, which opens the
    /// gun shop to the player and flies off with the wreck.
    /// </summary>
    static GameObject BuildTruckShop(GameObject explosion)
    {
        TruckShop truck = Obstacle<TruckShop>("TruckShop", new Vector2(3f, 2f), 5);
        truck.sprTransform = truck.spriteContainer.transform;
        truck.fx_Explosion = explosion;
        // The shop sign is a separate child with its own Animation.
        truck.animationShopCar = Node("ShopSign", truck.transform).AddComponent<Animation>();
        // The door sits under the sprite container, so it moves with the wreck. Its box is on
        // layer 0 and carries ActiveShop.
        Box(Node("Door", truck.sprTransform), new Vector2(2f, 3f), 0).gameObject.AddComponent<ActiveShop>();
        return truck.gameObject;
    }
    #endregion

    #region Mission
    /// <summary>
    /// Builds a mission scene when the game loads it: the ground, a platform, one enemy stage and
    /// the MissionActivator, which reads the mission's data and spawns the rest. Mission 3 is
    /// on the jungle map.
    /// </summary>
    void OnSceneLoaded(UnityEngine.SceneManagement.Scene loaded, LoadSceneMode mode)
    {
        // Any other scene, including the main one, is left alone.
        if (!loaded.name.StartsWith("Mission")) return;
        GameObject ground = new GameObject("Ground");
        ground.tag = TagManagers.GroundTag;
        // The ground is 400 wide and centred at x 150, so it spans x -50 to 350. Being 1 high at y
        // -1.5, its top is at y -1.
        Box(ground, new Vector2(400f, 1f), LayerGround);
        ground.transform.position = new Vector3(150f, -1.5f, 0f);
        GameObject platform = new GameObject("Platform");
        platform.tag = TagManagers.PlatformTag;
        // The platform spans x 4 to 8, with its thin top at about y 1.5.
        Box(platform, new Vector2(4f, 0.1f), LayerPlatform);
        platform.transform.position = new Vector3(6f, 1.45f, 0f);

        GameObject stage = Root("Stage");
        // The stage sits at x 40, and its two spawn points at x 35 and x 45.
        stage.transform.position = new Vector3(40f, 0f, 0f);
        StageEnemy stageEnemy = stage.AddComponent<StageEnemy>();
        stageEnemy.posSpawnContainer = Node("SpawnPoints", stage.transform).transform;
        Node("Left", stageEnemy.posSpawnContainer).transform.localPosition = new Vector3(-5f, 0f, 0f);
        Node("Right", stageEnemy.posSpawnContainer).transform.localPosition = new Vector3(5f, 0f, 0f);
        // Only riflemanBase is spawned here, over two turns: 2 enemies at first, with
        // numberEnemyIncrease set to 1.
        stageEnemy.listEnemyPropertys = new List<EnemyProperty> { new EnemyProperty { prefabEnemy = riflemanBase } };
        stageEnemy.numberTurn = 2;
        stageEnemy.numberEnemyIntial = 2;
        stageEnemy.numberEnemyIncrease = 1;
        stage.SetActive(true);

        GameObject activator = Root("MissionActivator");
        mission = activator.AddComponent<MissionActivator>();
        // currentMap is set before the activator wakes. Only "Mission03" maps to Jungle; every
        // other mission scene uses City.
        mission.currentMap = loaded.name == "Mission03" ? Map.Jungle : Map.City;
        activator.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Adapts IListener to a plain action. The event type, sender and parameter are ignored.
    /// </summary>
    class Listener : IListener
    {
        public System.Action heard;
        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) { heard(); }
    }

    /// <summary>
    /// Runs heard each time the game posts the event.
    /// </summary>
    public static void Listen(EVENT_TYPE type, System.Action heard)
    {
        // Each call registers a new Listener, so listening twice runs the action twice per event.
        EventGame.Instance.AddListener(type, new Listener { heard = heard });
    }

    #region Engine's part
    /// <summary>
    /// One frame as the engine would run it: trigger contacts, the animators' parts, then the
    /// scripts.
    /// </summary>
    public void Step(float deltaTime)
    {
        // Triggers are checked against the positions left by the previous frame, before the
        // animator events and scripts move anything.
        SendTriggers();
        PlayAnimationEvents();
        PlayUIAnimator();
        Host.Step(deltaTime);
    }

    public void Run(float seconds, float deltaTime = 1f / 60f)
    {
        // Runs about seconds / deltaTime steps; Run(1f) takes about 60. A seconds value of zero or
        // less runs no step.
        for (float t = 0f; t < seconds; t += deltaTime) Step(deltaTime);
    }

    /// <summary>
    /// While IsShot holds, the shot clip's event fires the gun (its cooldown sets the rate); a
    /// Throw trigger enters the throw state, whose behaviour throws the grenade.
    /// </summary>
    void PlayAnimationEvents()
    {
        foreach (CharacterWeaponController weapons in Object.FindObjectsOfType<CharacterWeaponController>())
        {
            Animator anim = weapons.GetComponent<Animator>();
            // While ShotBool is set, the gun is asked to fire every frame.
            if (anim.GetBool(HashIDs.Instance.ShotBool)) weapons.AttackMainWeapon();
            if (anim.GetTrigger(HashIDs.Instance.ThrowTrigger))
            {
                // The trigger is reset first, so one Throw trigger enters the state once. A
                // default AnimatorStateInfo and layer 0 are passed.
                anim.ResetTrigger(HashIDs.Instance.ThrowTrigger);
                anim.GetBehaviour<SMBDelegateEvent>().OnStateEnter(anim, new AnimatorStateInfo(), 0);
            }
        }
    }

    /// <summary>
    /// The pairs that overlapped on the previous SendTriggers call. A pair only sends a new enter
    /// after it has separated for at least one frame.
    /// </summary>
    readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

    /// <summary>
    /// Sends OnTriggerEnter2D to both sides when two boxes start to overlap and one of them has a
    /// script that receives it.
    /// </summary>
    void SendTriggers()
    {
        // Compares every pair of boxes once, with j > i, so n boxes cost n(n-1)/2 checks per
        // frame.
        BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>();
        HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        for (int i = 0; i < boxes.Length; i++)
        {
            for (int j = i + 1; j < boxes.Length; j++)
            {
                BoxCollider2D a = boxes[i], b = boxes[j];
                // Boxes that share a root, such as a truck and its door, never trigger each other.
                if (!a.enabled || !b.enabled || a.transform.root == b.transform.root || !Overlap(a, b)) continue;
                bool receiveA = ReceivesTrigger(a.gameObject), receiveB = ReceivesTrigger(b.gameObject);
                // Pairs where neither side has an OnTriggerEnter2D are not recorded in touching
                // either.
                if (!receiveA && !receiveB) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                if (receiveA) a.gameObject.SendMessage("OnTriggerEnter2D", b);
                // The check on b uses UnityEngine.Object's bool conversion, which returns false
                // once an object is destroyed. This covers a's handler destroying b.
                if (receiveB && b) b.gameObject.SendMessage("OnTriggerEnter2D", a);
            }
        }
        // Replaced wholesale, so pairs that stopped overlapping drop out and can enter again
        // later.
        touching.Clear();
        touching.UnionWith(now);
    }

    static bool Overlap(BoxCollider2D a, BoxCollider2D b)
    {
        Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
        Vector3 ca = a.transform.position + new Vector3(a.offset.x * sa.x, a.offset.y * sa.y);
        Vector3 cb = b.transform.position + new Vector3(b.offset.x * sb.x, b.offset.y * sb.y);
        // An axis-aligned test on scaled sizes that ignores rotation. Two 1-wide boxes with
        // centres 0.9 apart overlap (1.8 < 2). Centres 1.0 apart only touch, and since 2 < 2 is
        // false, touching does not count.
        return Mathf.Abs(ca.x - cb.x) * 2f < Mathf.Abs(a.size.x * sa.x) + Mathf.Abs(b.size.x * sb.x)
            && Mathf.Abs(ca.y - cb.y) * 2f < Mathf.Abs(a.size.y * sa.y) + Mathf.Abs(b.size.y * sb.y);
    }

    /// <summary>
    /// Caches, per script type, whether it declares OnTriggerEnter2D, so reflection runs once per
    /// type.
    /// </summary>
    static readonly Dictionary<System.Type, bool> receivers = new Dictionary<System.Type, bool>();

    static bool ReceivesTrigger(GameObject go)
    {
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            System.Type type = behaviour.GetType();
            if (!receivers.TryGetValue(type, out bool receives))
            {
                // Public and non-public instance methods both count, matching how the engine finds
                // message methods.
                receives = type.GetMethod("OnTriggerEnter2D", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null;
                receivers[type] = receives;
            }
            if (receives) return true;
        }
        return false;
    }

    /// <summary>
    /// The UI animator's "gameplay" clip hides the mission map, its "selectMap" clip shows it.
    /// </summary>
    void PlayUIAnimator()
    {
        Animator anim = ui.GetComponent<Animator>();
        // The two triggers are checked in order. If both are set in the same frame, the map ends
        // up shown, because selectMap is handled second.
        foreach ((int trigger, bool show) in new[] { (HashIDs.Instance.UIGamePlayTrigger, false), (HashIDs.Instance.UISelectMapTrigger, true) })
        {
            if (!anim.GetTrigger(trigger)) continue;
            anim.ResetTrigger(trigger);
            map.SetActive(show);
        }
    }

    /// <summary>
    /// A finger on the joystick, offset in world units from its centre, as a touch in screen
    /// pixels; null lifts it.
    /// </summary>
    public void HoldJoystick(Vector2? offset, TouchPhase phase = TouchPhase.Moved)
    {
        if (offset == null)
        {
            // Called with no touches, this clears the input, which lifts the finger.
            Input.SetTouches();
            return;
        }
        // The touch point's offset from the camera. The joystick sits at the camera plus (-6, -3,
        // 10), so an offset of (1, 0) gives (-5, -3).
        Vector3 world = joystick.transform.position + (Vector3)offset.Value - camera.transform.position;
        float pixels = Screen.height / 2f / camera.orthographicSize;
        // At 1080 pixels high and size 5, pixels = 108. On a 1920x1080 screen, (-5, -3) becomes
        // (960 - 540, 540 - 324) = (420, 216).
        Input.SetTouches(new Touch { position = new Vector2(Screen.width / 2f + world.x * pixels, Screen.height / 2f + world.y * pixels), phase = phase });
    }
    #endregion
}

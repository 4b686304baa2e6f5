// The two scenes, built in code as Unity would load them from scene files: only the objects and
// values that the scripts look up or bind. Sprites and sounds are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Copied into GameManager._debug each time the menu is built, so it must be set before scene 0
    /// loads.
    /// </summary>
    public static bool DebugMode;
    /// <summary>
    /// GameManager and the settings panel share this one mixer. Being static, it is the same object
    /// across every rebuild of the menu.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer { name = "MainMixer" };
    /// <summary>
    /// Four colours, one for each of the four worlds, handed to both the menu backdrop and the
    /// in-game handler.
    /// </summary>
    static readonly Color[] WorldColors = { new Color(0.1f, 0.1f, 0.3f), new Color(0.3f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.1f), new Color(0.3f, 0.3f, 0.1f) };

    /// <summary>Scene 0: the menu.</summary>
    public static void Menu()
    {
        // New prefab assets are made each time a scene is built. EngineHost.Prefab takes them out
        // of the scene, so they never wake and only their copies do.
        var prefabs = new Prefabs();
        // Only the menu creates GameManager, BackgroundMusics, AudioManager and SCIAPStore; the
        // game scene builds none of them.
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.mainAudioMixer = Mixer;
        gm._ships = prefabs.Ships;
        // Five ships and four worlds, matching the five ship prefabs and four obstacle prefabs
        // that Prefabs builds.
        gm._numberOfShips = 5;
        gm._numberOfWorlds = 4;
        gm._shipImmortalTime = 3;
        gm._debug = DebugMode;
        // Each sound object gets its own AudioSource and the clips its script plays.
        Sound<BackgroundMusics>("BackgroundMusics", (m, source) => { m.audSource = source; m.audioMenu = Clip("MenuMusic"); m.audioGame = Clip("GameMusic"); });
        Sound<AudioManager>("AudioManager", (m, source) => { m.audSource = source; m.audioButtonClick = Clip("Click"); m.audioUserBought = Clip("Bought"); });
        new GameObject("SCIAPStore").AddComponent<SCIAPStore>();
        MainCamera();
        InGameMenuHandler backdrop = new GameObject("InGameMenuHandler").AddComponent<InGameMenuHandler>();
        // The menu uses the same InGameMenuHandler class as its backdrop, marked by IsMenu.
        backdrop.IsMenu = true;
        backdrop._backgroundColors = WorldColors;
        // The menu runs its own obstacle spawner too, but without a coin pool.
        Spawner(prefabs, true);

        Transform canvas = UI("Canvas", null).transform;
        MenuUIActions menu = canvas.gameObject.AddComponent<MenuUIActions>();
        menu.colSelected = Color.white;
        menu.colNotSelected = Color.gray;
        menu._selectColor = new Color(1, 0.8f, 0);

        menu._shipItemsParent = UI("Ships", canvas).transform;
        menu.imgSelectShip = new Image[5];
        menu.goSelectBackground = new GameObject[5];
        menu.spriteShips = new Sprite[5];
        menu.txtShipLevel = new Text[3];
        // Five ship panels. Only ships 1 to 3 get a Level text, and every ship but the first
        // starts with a LockImage child.
        for (int i = 1; i <= 5; i++)
        {
            Image panel = Img("ShipPanel" + i, menu._shipItemsParent);
            menu.imgSelectShip[i - 1] = panel;
            // Each panel's selection backdrop starts inactive.
            menu.goSelectBackground[i - 1] = UI("Selected", panel.transform, false);
            menu.spriteShips[i - 1] = new Sprite { name = "Ship" + i };
            if (i <= 3) menu.txtShipLevel[i - 1] = Txt("Level", panel.transform);
            if (i > 1) UI("LockImage", panel.transform);
        }
        menu._worldItemsParent = UI("Worlds", canvas).transform;
        // Three sprites, for worlds 2 to 4 only; world 1 has no entry here.
        menu.spriteWorlds = new[] { new Sprite { name = "World2" }, new Sprite { name = "World3" }, new Sprite { name = "World4" } };
        for (int i = 1; i <= 4; i++)
        {
            Image button = Img("Button" + i, menu._worldItemsParent);
            // Every world button has arrows, inactive at first; only Button1's are bound below, by
            // path.
            UI("WorldSelectArrows", button.transform, false);
            if (i > 1) UI("LockImage", button.transform);
        }
        menu.imgSelectedShip = Img("SelectedShip", canvas);
        menu._worldRecordText = Txt("WorldRecord", canvas);
        menu._shipRecordText = Txt("ShipRecord", canvas);
        WorldRecordPanel record = UI("WorldRecordButton", canvas).AddComponent<WorldRecordPanel>();
        record.txtWorld = Txt("World", record.transform);
        record.imgShip = Img("Ship", record.transform);
        menu.worldRecordButton = record;

        // The upgrade rows; index 1 view, 2 speed, 3 size, as ShowBuyPanel and ChangeUpgradeDown take them.
        menu._downButtons = new Transform[3];
        // These out variables are shared: each row's texts are copied into the menu right after
        // its call, before the next call overwrites them.
        Text value, price;
        menu._shipViewPanel = UpgradeRow("ViewPanel", canvas, out value, out price, out menu._downButtons[0]);
        menu.txtShipViewValue = value;
        menu.txtShipViewPrice = price;
        menu._shipSpeedPanel = UpgradeRow("SpeedPanel", canvas, out value, out price, out menu._downButtons[1]);
        menu.txtShipSpeedValue = value;
        menu.txtShipSpeedPrice = price;
        menu._shipSizePanel = UpgradeRow("SizePanel", canvas, out value, out price, out menu._downButtons[2]);
        menu.txtShipSizeValue = value;
        menu.txtShipSizePrice = price;
        menu._shipSizeText = Txt("Text", menu._shipSizePanel, "Size");
        menu._shipSpeedText = Txt("Text", menu._shipSpeedPanel, "Speed");
        // The lookup is by path, so it depends on Button1 being built above with a
        // WorldSelectArrows child. The cast depends on UI giving every object a RectTransform.
        menu._worldSelectArrows = (RectTransform)menu._worldItemsParent.Find("Button1/WorldSelectArrows");

        UpgradePanel upgrade = Dialog<UpgradePanel>("UpgradeDialog", canvas);
        upgrade.goViewPanel = UI("View", upgrade.transform);
        upgrade.goSpeedPanel = UI("Speed", upgrade.transform);
        upgrade.goSizePanel = UI("Size", upgrade.transform);
        upgrade.txtPrice = Txt("Price", upgrade.transform);
        upgrade.BuyButton = UI("BuyButton", upgrade.transform).AddComponent<Button>();
        upgrade.goNoMoney = UI("NoMoney", upgrade.transform);
        menu.upgradePanel = upgrade;

        UnlockWindow unlock = Dialog<UnlockWindow>("UnlockDialog", canvas);
        // Three ship prices and four world prices, the first of each costing nothing.
        unlock._shipPrices = new[] { 0, 500, 1500 };
        unlock._worldPrices = new[] { 0, 300, 800, 1500 };
        // The dialog's title label sits at Panel/TitleImage/Text and is bound to no field.
        Txt("Text", UI("TitleImage", UI("Panel", unlock.transform).transform).transform);
        unlock.txtPrice = Txt("Price", unlock.transform);
        unlock.BuyButton = UI("BuyButton", unlock.transform).AddComponent<Button>();
        unlock.goNoMoney = UI("NoMoney", unlock.transform);
        menu._unlockPanel = unlock.transform;
        menu._unlockWindowImagePanel = UI("Images", unlock.transform).transform;
        // Two images under Images, one for a ship and one for a world, reachable only by name.
        Img("ShipImage", menu._unlockWindowImagePanel);
        Img("WorldImage", menu._unlockWindowImagePanel);

        menu.dlgNoInApp = Dialog<CommonDialog>("NoInAppDialog", canvas);
        ShopPanel shop = Dialog<ShopPanel>("ShopDialog", canvas);
        shop.txtSCoinsPrice = Txt("SPrice", shop.transform);
        shop.txtMCoinsPrice = Txt("MPrice", shop.transform);
        shop.txtLCoinsPrice = Txt("LPrice", shop.transform);
        shop.txtXLCoinsPrice = Txt("XLPrice", shop.transform);
        shop.txtSCoinsCount = Txt("SCount", shop.transform);
        shop.txtMCoinsCount = Txt("MCount", shop.transform);
        shop.txtLCoinsCount = Txt("LCount", shop.transform);
        shop.txtXLCoinsCount = Txt("XLCount", shop.transform);
        shop.btnAdFree = UI("AdFreeButton", shop.transform).AddComponent<Button>();
        shop.goAdFreePrice = UI("Price", shop.btnAdFree.transform);
        shop.txtAdFreePrice = Txt("Text", shop.goAdFreePrice.transform);
        shop.goAdFreeOwned = UI("Owned", shop.btnAdFree.transform);
        shop.goRestorePurchases = UI("RestorePurchases", shop.transform);
        // The shop keeps a reference to the same no-in-app dialog the menu holds.
        shop.NoInnAppPanel = menu.dlgNoInApp;
        // ShopPanel and the CommonDialog that Dialog added sit on the same object, so this gets
        // the shop's dialog part.
        menu._shopPanel = shop.GetComponent<CommonDialog>();

        SettingsPanel settings = Dialog<SettingsPanel>("SettingsDialog", canvas);
        settings.mainAudioMixer = Mixer;
        settings.sliderAudio = UI("SoundSlider", settings.transform).AddComponent<Slider>();
        // The listener drops the slider's value and calls the panel's handler with no argument.
        // The same goes for the music slider below.
        settings.sliderAudio.onValueChanged.AddListener(v => settings.OnSliderAudioChanged());
        settings.sliderMusic = UI("MusicSlider", settings.transform).AddComponent<Slider>();
        settings.sliderMusic.onValueChanged.AddListener(v => settings.OnSliderMusicChanged());
        settings.goGPSignIn = UI("SignInButton", settings.transform);
        settings.goGPSignOut = UI("SignOutButton", settings.transform);
        menu.dlgSettings = settings.GetComponent<CommonDialog>();
        menu.dlgCredits = Dialog<CommonDialog>("CreditsDialog", canvas);
        menu.dlgQuitGame = Dialog<CommonDialog>("QuitDialog", canvas);
        menu.dlgNotSignedIn = Dialog<CommonDialog>("NotSignedInDialog", canvas);
        MoneyPanel(canvas);
    }

    /// <summary>Scene 1: a run. The ship comes from GameManager.</summary>
    public static void Game()
    {
        var prefabs = new Prefabs();
        MainCamera();
        ObjectSpawner spawner = Spawner(prefabs, false);
        // The smoke pool hangs under a Pools root. As with every pool here, its prefab is set
        // while the scene is being built and before anything wakes, so ObjectPooler's Awake fills
        // it with copies.
        Pool("ShipSmokePool", new GameObject("Pools").transform, prefabs.Smoke);
        GameObject explosion = new GameObject("CFXM_Explosion");
        // The explosion object starts inactive and is handed to GameParticles.
        explosion.SetActive(false);
        new GameObject("GameParticles").AddComponent<GameParticles>().goExplosion = explosion;
        new GameObject("Level3Handler").AddComponent<Level3Handler>()._block = prefabs.Level3Block;

        Transform canvas = UI("Canvas", null).transform;
        Image progress = Img("ProgressImage", canvas);
        Txt("Text", progress.transform);
        Img("DistanceProgressImage", progress.transform);
        Txt("DistanceText", canvas);
        Text info = Txt("InfoText", canvas);
        // The spawner's info text controller sits on the InfoText label itself.
        spawner._infoTextController = info.gameObject.AddComponent<InfoTextController>();

        InGameMenuHandler handler = UI("InGameMenu", canvas).AddComponent<InGameMenuHandler>();
        Transform h = handler.transform;
        handler._backgroundColors = WorldColors;
        UI("UpArrowImage", h);
        UI("DownArrowImage", h);
        // GameStartText gets its own InfoTextController, which no field points to.
        Txt("GameStartText", h).gameObject.AddComponent<InfoTextController>();
        // FirstHitPanel starts hidden and is bound to no field.
        UI("FirstHitPanel", h, false);
        handler.goPauseDialog = UI("PauseDialog", h, false);
        ContinuePanel countdown = Dialog<ContinuePanel>("ContinueDialog", h);
        countdown.txtCountdown = Txt("Countdown", countdown.transform);
        countdown.counterAudio = Clip("Counter");
        handler.continueDlg = countdown.GetComponent<CommonDialog>();
        handler.continueGameRewardDlg = Dialog<CommonDialog>("RewardDialog", h);
        handler.resultDlg = Dialog<CommonDialog>("ResultDialog", h);
        Transform result = handler.resultDlg.transform;
        handler.txtDistance = Txt("Distance", result);
        // The new-record text starts hidden inside the result dialog.
        Txt("NewRecordText", result).gameObject.SetActive(false);
        handler.txtMoneyCollected = Txt("MoneyCollected", result);

        HighScorePanel scores = UI("HighScorePanel", result).AddComponent<HighScorePanel>();
        scores.goLoggedIn = UI("LoggedIn", scores.transform);
        scores.goLoggedOut = UI("LoggedOut", scores.transform);
        scores.goUpdateIcon = UI("UpdateIcon", scores.transform);
        scores.txtUserName = Txt("UserName", scores.transform);
        scores.txtUserScore = Txt("UserScore", scores.transform);
        scores.txtUserRank = Txt("UserRank", scores.transform);
        handler.scoresPanelTr = scores.transform;
        // Five leaderboard rows under LoggedIn, named Row1 to Row5, each with rank, user and value
        // texts.
        scores.items = new ScorePanelItem[5];
        for (int i = 0; i < 5; i++)
        {
            ScorePanelItem item = UI("Row" + (i + 1), scores.goLoggedIn.transform).AddComponent<ScorePanelItem>();
            item.txtRank = Txt("Rank", item.transform);
            item.txtUser = Txt("User", item.transform);
            item.txtValue = Txt("Value", item.transform);
            scores.items[i] = item;
        }
        MoneyPanel(canvas);
    }

    /// <summary>The prefab assets that the scenes refer to: ships 1 to 5, obstacles for worlds 1 to 4,
    /// the coin, the fire, the smoke puff and Level3Handler's block.</summary>
    class Prefabs
    {
        public readonly Transform[] Ships;
        public readonly GameObject[] Obstacles;
        public readonly GameObject Coin, Smoke;
        public readonly Transform Level3Block;

        public Prefabs()
        {
            // One fire prefab is shared by all five ships as their flame.
            Transform fire = EngineHost.Prefab(new GameObject("FirePrefab", typeof(SpriteRenderer)).transform);
            Smoke = EngineHost.Prefab(new GameObject("ShipSmoke", typeof(SpriteRenderer), typeof(ShipSmoke)));
            Ships = new[]
            {
                Ship<ShipHandler>("Ship1", fire), Ship<ShipHandler>("Ship2", fire), Ship<UfoShipController>("Ship3", fire),
                Ship<DirectionShip>("Ship4", fire), Ship<SwipeShipController>("Ship5", fire),
            };
            // Only Ship1 has _rotateBoost switched on.
            Ships[0].GetComponent<ShipHandler>()._rotateBoost = true;
            // One obstacle per world, in world order, each with its collider radius. These also
            // fill the spawner's lists in this order.
            Obstacles = new[] { Flying<BlockHandler>("Block", 0.5f), Flying<BlockHandler>("Rock", 0.5f), Flying<CometController>("Comet", 0.4f), Flying<TriangleController>("Triangle", 0.5f) };
            Level3Block = Flying<BlockHandler>("Level3Block", 0.4f).transform;

            Coin = new GameObject("CoinPrefab", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(CoinController));
            // Copies start at (10, 0) until something places them.
            Coin.transform.position = new Vector3(10, 0);
            Coin.GetComponent<CircleCollider2D>().radius = 0.3f;
            CoinController coin = Coin.GetComponent<CoinController>();
            // Four coin sprites, one per coin kind.
            coin._sprites = new[] { new Sprite { name = "Coin5" }, new Sprite { name = "Coin10" }, new Sprite { name = "Coin25" }, new Sprite { name = "Coin50" } };
            coin.goShinyStarsParticle = new GameObject("Stars");
            coin.goShinyStarsParticle.transform.SetParent(Coin.transform);
            coin.goShinyStarsParticle.SetActive(false);
            // The Stars child was attached before this call, and Prefab only removes the root from
            // the scene, so the child travels with every copy.
            EngineHost.Prefab(Coin);
        }

        Transform Ship<T>(string name, Transform fire) where T : ShipBase
        {
            // Ships sit at (-5, 0) with a collider of radius 0.25.
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSource));
            go.transform.position = new Vector3(-5, 0);
            go.GetComponent<CircleCollider2D>().radius = 0.25f;
            T ship = go.AddComponent<T>();
            ship._flamePrefab = fire;
            // One engine clip is set both on the AudioSource and in _engineAudio. With playOnAwake
            // left on, each copy starts playing it when it first wakes.
            ship._engineAudio = go.GetComponent<AudioSource>().clip = Clip("Engine");
            ship.crashAudio = Clip("Crash");
            ship._coinAudio = Clip("Coin");
            // Only the ShipHandler ships, Ship1 and Ship2, get the smoke prefab and a
            // _timeBetweenSmokeItems of 0.2.
            if (ship is ShipHandler tilt)
            {
                tilt._smokeItem = Smoke.transform;
                tilt._timeBetweenSmokeItems = 0.2f;
            }
            if (ship is DirectionShip)
                new GameObject("ArrowSprite", typeof(SpriteRenderer)).transform.SetParent(go.transform);
            return EngineHost.Prefab(go.transform);
        }

        static GameObject Flying<T>(string name, float radius) where T : FlyingObjectBase
        {
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(T));
            go.transform.position = new Vector3(10, 0);
            go.GetComponent<CircleCollider2D>().radius = radius;
            return EngineHost.Prefab(go);
        }
    }

    static ObjectSpawner Spawner(Prefabs prefabs, bool menu)
    {
        ObjectSpawner spawner = new GameObject("ObjectSpawner").AddComponent<ObjectSpawner>();
        spawner.IsMenu = menu;
        spawner.goLevelObjPrefabs = prefabs.Obstacles;
        // The spawner gets the same obstacle prefabs twice: as GameObjects and as Transforms.
        spawner._blocksInLevel = Array.ConvertAll(prefabs.Obstacles, o => o.transform);
        spawner._coinPrefab = prefabs.Coin.transform;
        spawner._nextLevelKerroin = 500;
        spawner._levelChangeAudio = Clip("LevelChange");
        // The obstacle pool starts with copies of world 1's Block; InitializePool can later refill
        // it from another prefab.
        spawner.objPool = Pool("ObstaclePool", spawner.transform, prefabs.Obstacles[0]);
        // Only the game scene gets a coin pool, so in the menu coinPool stays null.
        if (!menu) spawner.coinPool = Pool("CoinPool", spawner.transform, prefabs.Coin);
        return spawner;
    }

    static ObjectPooler Pool(string name, Transform parent, GameObject prefab)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        ObjectPooler pool = go.AddComponent<ObjectPooler>();
        pool.pooledObject = prefab;
        return pool;
    }

    static void Sound<T>(string name, Action<T, AudioSource> bind) where T : MonoBehaviour
    {
        var go = new GameObject(name, typeof(AudioSource));
        bind(go.AddComponent<T>(), go.GetComponent<AudioSource>());
    }

    static void MainCamera()
    {
        var camera = new GameObject("Main Camera", typeof(Camera));
        // The Background sprite is a child of the camera, so it moves with it.
        new GameObject("Background", typeof(SpriteRenderer)).transform.SetParent(camera.transform);
    }

    static void MoneyPanel(Transform canvas)
    {
        MoneyPanel money = UI("MoneyPanel", canvas).AddComponent<MoneyPanel>();
        // The money panel carries a Button of its own.
        money.gameObject.AddComponent<Button>();
        money.txtMoney = Txt("Money", money.transform);
        money.goPlusIcon = UI("PlusIcon", money.transform);
    }

    static Transform UpgradeRow(string name, Transform canvas, out Text value, out Text price, out Transform down)
    {
        Transform row = UI(name, canvas).transform;
        value = Txt("Value", row);
        price = Txt("Price", row);
        // Each row's UpButton has a Buy label. Its DownButton starts inactive and is handed out
        // through the out parameter.
        Txt("Text", UI("UpButton", row).transform, "Buy");
        down = UI("DownButton", row, false).transform;
        return row;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject UI(string name, Transform parent, bool active = true)
    {
        // Every object made here gets a RectTransform, which the _worldSelectArrows cast depends
        // on.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent);
        // Activity is set after parenting. An object created inactive does not wake, and neither
        // do its children, until it is shown.
        go.SetActive(active);
        return go;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent) => UI(name, parent).AddComponent<Image>();

    /// <summary>A closed dialog: CommonDialog and, where it has one, the panel script beside it.</summary>
    static T Dialog<T>(string name, Transform parent) where T : MonoBehaviour
    {
        GameObject go = UI(name, parent, false);
        CommonDialog dialog = go.AddComponent<CommonDialog>();
        // For CommonDialog the one component already added is returned; any other T becomes a
        // second component on the same closed object. The detour through MonoBehaviour is needed
        // because C# will not cast CommonDialog straight to a generic T.
        return typeof(T) == typeof(CommonDialog) ? (T)(MonoBehaviour)dialog : go.AddComponent<T>();
    }
}

// Builds the Menu and HighwayMain1 scenes in code when they load, as Unity would from its scene files.
using System;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Builds a scene from code when Unity reports it loaded, chosen by name. Any other scene name
    /// does nothing. Each call adds another handler, which is why Program registers it only once.
    /// </summary>
    public static void Install()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Menu")
                BuildMenu();
            else if (scene.name == "HighwayMain1")
                BuildRace();
        };
    }

    /// <summary>
    /// Roots start inactive so components added to them, and to every child made under them, do not
    /// run Awake or OnEnable until all references are wired. BuildMenu and BuildRace activate the
    /// roots at their end.
    /// </summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The new object takes its active state in the hierarchy from its parent, so it stays dormant
    /// until the parent's root is activated.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Walks from the runtime type up through each base type, looking only at fields declared at
    /// that level, so private fields of base classes can be reached. The most derived match wins.
    /// If no level has the field, a MissingFieldException naming the type and the field is thrown,
    /// so a renamed field stops the scene build instead of leaving a reference null.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    static GameObject UiChild(GameObject parent, string name)
    {
        var go = Child(parent, name);
        go.AddComponent<RectTransform>();
        return go;
    }

    static Text AddText(GameObject parent, string name, string text = "")
    {
        var t = UiChild(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image AddImage(GameObject parent, string name)
    {
        var image = UiChild(parent, name).AddComponent<Image>();
        image.sprite = Blank();
        return image;
    }

    /// <summary>
    /// With a null onClick, no listener is added. Callers use this when the listener must capture
    /// the button's own transform after it exists. Every button also gets an Image with a blank
    /// sprite and a ButtonSound component.
    /// </summary>
    static Button AddButton(GameObject parent, string name, UnityAction onClick)
    {
        var go = UiChild(parent, name);
        go.AddComponent<Image>().sprite = Blank();
        var button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        go.AddComponent<ButtonSound>();
        return button;
    }

    /// <summary>
    /// A new Sprite is made on each call, so no two images share one unless a caller assigns the
    /// same object.
    /// </summary>
    static Sprite Blank()
    {
        return new Sprite();
    }

    static Sprite[] Blanks(int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Blank();
        return sprites;
    }

    /// <summary>
    /// Names restart at "clip0" in every array, so different arrays share clip names.
    /// </summary>
    static AudioClip[] Clips(int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = new AudioClip { name = "clip" + i };
        return clips;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes three hidden buttons named prefix1 to prefix3, with no listeners attached.
    /// </summary>
    static GameObject[] Gifts(GameObject parent, string prefix)
    {
        var gifts = new GameObject[3];
        for (int i = 0; i < 3; i++)
            gifts[i] = Hidden(AddButton(parent, prefix + (i + 1), null).gameObject);
        return gifts;
    }

    static Canvas AddCanvas(GameObject go)
    {
        go.AddComponent<RectTransform>();
        return go.AddComponent<Canvas>();
    }

    /// <summary>
    /// Copies the arguments into a ChallangeData, with checkpoints and durations going into one
    /// targetDetails.
    /// </summary>
    static ChallangeData Challenge(int distance, int[] checkpoints, int[] durations, int coins, int overtakes, themeType theme, WorldMode world, Difficulty difficulty)
    {
        return new ChallangeData
        {
            taregetDistance = distance,
            targetCoins = coins,
            targetTrafficCross = overtakes,
            _targets = new targetDetails { targetDistances = checkpoints, targetDurations = durations },
            _theme = theme,
            _challengeWorldMode = world,
            _difficulty = difficulty,
        };
    }

    /// <summary>
    /// Five challenges: two by distance, two by coins or overtakes, and one mixing coins and
    /// overtakes. In both distance entries the durations array has one more element than the
    /// checkpoints, for example checkpoints 150 and 300 with three durations of 60. Entries without
    /// a distance use 0 and empty arrays. Each call returns new objects, so the menu and the race
    /// get separate arrays.
    /// </summary>
    internal static ChallangeData[] Challenges()
    {
        var none = new int[0];
        return new[]
        {
            Challenge(300, new[] { 150, 300 }, new[] { 60, 60, 60 }, 0, 0, themeType.oneway, WorldMode.day, Difficulty.easy),
            Challenge(0, none, none, 10, 0, themeType.twoway, WorldMode.day, Difficulty.medium),
            Challenge(0, none, none, 0, 5, themeType.oneway, WorldMode.night, Difficulty.hard),
            Challenge(500, new[] { 200, 350, 500 }, new[] { 60, 60, 60, 60 }, 0, 0, themeType.twoway, WorldMode.night, Difficulty.extremeHard),
            Challenge(0, none, none, 15, 3, themeType.twoway, WorldMode.day, Difficulty.medium),
        };
    }

    /// <summary>
    /// The SoundManager root is left inactive and returned. Callers activate it through
    /// sound.gameObject together with their other roots. The looping motion source gets its own
    /// clip, and each clip array has a fixed count per source.
    /// </summary>
    static SoundManager AddSoundManager()
    {
        var root = Root("SoundManager");
        var sound = root.AddComponent<SoundManager>();
        sound.MUSICSOURCE = new[] { Child(root, "Music").AddComponent<AudioSource>() };
        sound.SORUCE1 = Child(root, "Source1").AddComponent<AudioSource>();
        sound.SOURCE2 = Child(root, "Source2").AddComponent<AudioSource>();
        sound.SOURCE3 = Child(root, "Source3").AddComponent<AudioSource>();
        sound.SOURCE4 = Child(root, "Source4").AddComponent<AudioSource>();
        sound.playerMotionSource = Child(root, "Motion").AddComponent<AudioSource>();
        sound.playerMotionSource.clip = new AudioClip { name = "motion" };
        sound.playerMotionSource.loop = true;
        sound.bg_music_clip = Clips(3);
        sound.source1clips = Clips(2);
        sound.source2clips = Clips(1);
        sound.source3clips = Clips(6);
        sound.source4clips = Clips(1);
        return sound;
    }

    /// <summary>
    /// Each renderer gets two new materials of its own.
    /// </summary>
    static MeshRenderer AddRenderer(GameObject go)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.materials = new[] { new Material(), new Material() };
        return renderer;
    }

    static void BuildMenu()
    {
        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 3, -10);

        var ads = Root("AdManager");
        ads.AddComponent<AdManager>();

        var sound = AddSoundManager();

        var tracks = Root("MenuTracks");
        var running = tracks.AddComponent<MenuRunning>();
        var shadows = tracks.AddComponent<RendererShadowsOff>();
        var sets = Child(tracks, "Tracks");
        // The three menu tracks sit along z at 0, -336 and -672, each with its own renderer.
        running.alltracks = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var track = Child(sets, "Track" + i);
            AddRenderer(track);
            track.transform.position = Vector3.forward * (-336 * i);
            running.alltracks[i] = track.transform;
        }
        // The arrow panel is a child of the first track only, so it moves with that track.
        var arrows = Child(running.alltracks[0].gameObject, "ArrowPanel");
        AddRenderer(arrows);
        var arrow = arrows.AddComponent<ArrowPanelAnimation>();
        arrow.AnimationSpeed = 0.5f;
        arrow.indexValue = 1;
        Set(running, "allSets", sets);
        Set(running, "speed", 0.5f);
        Set(shadows, "tracksSet", sets.transform);

        var upgrade = Root("Upgrade");
        var upgradeCamera = Child(upgrade, "UpgradeCamera");
        upgradeCamera.AddComponent<Camera>();
        upgradeCamera.transform.localPosition = new Vector3(0, 0, -11.5f);
        // Ten upgrade bikes are spaced 15 apart along negative x (0, -15 up to -135), and each
        // one's myIndex matches its slot in bikes.
        var bikes = new Transform[10];
        for (int i = 0; i < 10; i++)
        {
            var bike = Child(upgrade, "Bike" + i);
            bike.transform.localPosition = new Vector3(-15 * i, 0, 0);
            Set(bike.AddComponent<UpgradeCharecter>(), "myIndex", i);
            AddRenderer(bike);
            bikes[i] = bike.transform;
        }

        var loading = Root("CanvasLoading");
        var loadingCanvas = AddCanvas(loading);
        // Disabled at first. Program's Show skips a disabled Canvas together with its children, so
        // the loading text is not printed until the canvas is turned on.
        loadingCanvas.enabled = false;
        AddText(loading, "Loading", "Loading...");

        var canvas = Root("Canvas");
        AddCanvas(canvas);
        var ui = canvas.AddComponent<UIHandler>();
        // Nine pages, with only the one at UIHandler.StartPageIndex active. Below, pages 0, 1, 2,
        // 4, 6, 7 and 8 are filled in; Page3 and Page5 stay empty.
        var pageNames = new[] { "MainMenu", "Modes", "ChallengeList", "Page3", "BikeChoice", "Page5", "Profile", "Matchmaking", "RoadTypes" };
        var pages = new GameObject[pageNames.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = UiChild(canvas, pageNames[i]);
            pages[i].SetActive(i == UIHandler.StartPageIndex);
        }

        var main = pages[0];
        AddButton(main, "Start", ui.StartGame);
        var soundOffButton = AddButton(main, "SoundOff", ui.SoundOff).gameObject;
        var soundOnButton = AddButton(main, "SoundOn", ui.SoundOn).gameObject;
        var coins = AddText(main, "Coins");
        // CoinsStatus is given the same Text object it sits on.
        coins.gameObject.AddComponent<PelnoRen.CoinsStatus>().txt = coins;
        var store = UiChild(main, "Store");
        // Three store images pulse with LoopScale, with delays staggered at 0, 0.2 and 0.4
        // seconds.
        for (int i = 0; i < 3; i++)
        {
            var item = AddImage(store, "Store" + (i + 1)).gameObject.AddComponent<LoopScale>();
            item.scale = new Vector3(0.05f, 0.05f, 0);
            item.time = 1;
            Set(item, "delay", 0.2f * i);
            Set(item, "_ease", Ease.InOutSine);
        }
        store.AddComponent<RandomStoreTween>();
        ui.giftButtons = Gifts(main, "Gift");

        var modes = pages[1];
        AddButton(modes, "FreeRide", () => ui.SelectMode(0));
        AddButton(modes, "Challenges", () => ui.SelectMode(1));
        AddButton(modes, "Multiplayer", () => ui.SelectMode(2));
        AddButton(modes, "Back", () => ui.ShowPage(0));

        var bikeChoice = pages[4];
        var upgradeHandler = bikeChoice.AddComponent<UpgradeHandler>();

        var list = pages[2];
        var challenges = list.AddComponent<ChallengesHandler>();
        challenges._challanges = Challenges();
        var panel = UiChild(list, "Levels");
        // Buttons are named "1" to "5" after the challenges. tr is declared inside the loop, so
        // each closure captures its own button's transform. A variable shared across iterations
        // would make every button select the same one.
        for (int i = 0; i < challenges._challanges.Length; i++)
        {
            var button = AddButton(panel, (i + 1).ToString(), null);
            var tr = button.transform;
            button.onClick.AddListener(() => challenges.SelectChallenge(tr));
            AddText(button.gameObject, "Label");
        }
        AddButton(list, "Back", () => ui.ShowPage(1));
        ui.giftButtonsChMode = Gifts(list, "ChGift");
        // The detail popup starts hidden and is given to the handler through the private DetailPop
        // field.
        var detail = Hidden(UiChild(list, "Detail"));
        var detailTitle = AddText(detail, "DetailTitle", "Challenge");
        AddButton(detail, "Close", challenges.CloseDetail);
        Set(challenges, "DetailPop", detail);
        Set(challenges, "detailTitle", detailTitle);
        Set(challenges, "challengesPanel", panel);
        Set(challenges, "IsInGame", false);

        // The menu's challenge handler writes its details into the Target text on the bike choice
        // page, not into the challenge list page.
        Set(challenges, "detailsTxt", AddText(bikeChoice, "Target"));
        var buttons = UiChild(bikeChoice, "Buttons");
        var prev = AddButton(buttons, "Prev", upgradeHandler.Prev);
        var next = AddButton(buttons, "Next", upgradeHandler.Next);
        var buy = AddButton(buttons, "Buy", upgradeHandler.BuyChar);
        var price = AddText(buy.gameObject, "Price");
        var share = AddButton(buttons, "Share", null);
        var play = AddButton(buttons, "Play", upgradeHandler.PlayGame);
        // AdManager.instance is read only when the button is clicked, after the AdManager root has
        // been activated.
        var unlockAll = AddButton(buttons, "UnlockAll", () => AdManager.instance.BuyItem(1, true, upgradeHandler.gameObject));
        AddButton(bikeChoice, "Back", ui.UpgradeBack);
        Set(upgradeHandler, "buyBtn", buy);
        Set(upgradeHandler, "socialBtn", share);
        Set(upgradeHandler, "playbtn", play.gameObject);
        Set(upgradeHandler, "priceTxt", price);
        Set(upgradeHandler, "unlockAllBtn", unlockAll);
        Set(upgradeHandler, "bikeName", AddText(bikeChoice, "BikeName"));
        Set(upgradeHandler, "maxSpeeds", AddText(bikeChoice, "Speed"));
        Set(upgradeHandler, "controlsTxt", AddText(bikeChoice, "Controls"));
        Set(upgradeHandler, "brakings", AddText(bikeChoice, "Braking"));
        Set(upgradeHandler, "feature1", AddImage(bikeChoice, "SpeedBar"));
        Set(upgradeHandler, "feature2", AddImage(bikeChoice, "ControlBar"));
        Set(upgradeHandler, "feature3", AddImage(bikeChoice, "BrakeBar"));
        Set(upgradeHandler, "blackScreen", AddImage(bikeChoice, "BlackScreen"));
        Set(upgradeHandler, "upgradeCamera", upgradeCamera.transform);
        Set(upgradeHandler, "allChars", bikes);
        Set(upgradeHandler, "loadingPage", loadingCanvas);
        Set(upgradeHandler, "prevBtn", prev);
        Set(upgradeHandler, "nxtBtn", next);

        var profile = pages[6];
        AddText(profile, "Prompt", "Enter your name");
        var nameField = AddText(profile, "Name");
        AddButton(profile, "OK", () => ui.EnterName(nameField));
        var row = UiChild(profile, "Pictures");
        var pics = Blanks(10);
        var picButtons = new Transform[10];
        // Each picture button gets the sprite from pics. The same sprite objects are reused for
        // the opponent images and for allPics, so a picture index means the same sprite in all
        // three places.
        for (int i = 0; i < 10; i++)
        {
            var button = AddButton(row, "Pic" + i, null);
            var tr = button.transform;
            button.onClick.AddListener(() => ui.SelectPicture(tr));
            button.GetComponent<Image>().sprite = pics[i];
            picButtons[i] = tr;
        }
        // The tick starts as a child of the first picture button.
        var tick = AddText(picButtons[0].gameObject, "Tick", "selected");
        AddButton(profile, "Back", () => ui.ShowPage(1));

        var match = pages[7];
        AddText(match, "Searching", "Finding an opponent...");
        var myPic = AddImage(match, "MyPic");
        var myName = AddText(match, "MyName");
        var opponents = UiChild(match, "Opponents");
        opponents.AddComponent<Animator>();
        for (int i = 0; i < 10; i++)
            AddImage(opponents, "Opp" + i).sprite = pics[i];
        var oppPic = AddImage(match, "OppPic");
        var oppName = AddText(match, "OppName");
        // The VS image starts hidden.
        var vs = Hidden(AddImage(match, "VS").gameObject);

        var roads = pages[8];
        AddButton(roads, "OneWayDay", () => ui.SelectRoadModeType(0));
        AddButton(roads, "TwoWayDay", () => ui.SelectRoadModeType(1));
        AddButton(roads, "OneWayNight", () => ui.SelectRoadModeType(2));
        AddButton(roads, "TwoWayNight", () => ui.SelectRoadModeType(3));
        AddButton(roads, "Back", () => ui.ShowPage(1));

        Set(ui, "_soundManager", sound);
        Set(ui, "menuSet", main);
        Set(ui, "loadingPage", loadingCanvas);
        Set(ui, "pages", pages);
        // Assigned an empty array rather than left null.
        ui.textfields = new Text[0];
        Set(ui, "_upgrade", upgradeHandler);
        Set(ui, "sounOn", soundOffButton);
        Set(ui, "soundOff", soundOnButton);
        Set(ui, "upgradeSet", upgrade);
        Set(ui, "upgradeButtons", buttons);
        Set(ui, "_tick", tick.transform);
        Set(ui, "opponentList", opponents.transform);
        Set(ui, "_OppName", oppName);
        Set(ui, "_playerName", myName);
        Set(ui, "allPics", pics);
        Set(ui, "_playerPic", myPic);
        Set(ui, "_oppPic", oppPic);
        Set(ui, "vsImg", vs);

        // The roots are activated only after every reference has been set.
        foreach (var root in new[] { camera, ads, sound.gameObject, tracks, upgrade, canvas, loading })
            root.SetActive(true);
    }

    static BoxCollider RaceBox(GameObject go, Vector3 size, bool trigger, Vector3 center = default(Vector3))
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Tag and layer are set on a child of the given parent. The layer defaults to 0.
    /// </summary>
    static GameObject RaceTagged(GameObject parent, string name, string tag, int layer = 0)
    {
        var go = Child(parent, name);
        go.tag = tag;
        go.layer = layer;
        return go;
    }

    /// <summary>
    /// A pickup template has a trigger cube of side 1.5, a renderer and a Destroyer.
    /// </summary>
    static GameObject RacePickup(GameObject prefabs, string name, string tag)
    {
        var go = RaceTagged(prefabs, name, tag);
        RaceBox(go, Vector3.one * 1.5f, true);
        AddRenderer(go);
        go.AddComponent<Destroyer>();
        return go;
    }

    static ParticleSystem RaceEffect(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// A vehicle is on layer 9 with a small trigger box of 2 by 1 by 1. A larger, solid child
    /// tagged Danger, also on layer 9, measures 2.5 by 4 by 4.5. Each indicator light is named
    /// after the TrainMovement field it fills, so the loop passes the same string as the child name
    /// and as the field name. The lights start hidden.
    /// </summary>
    static GameObject RaceVehicle(GameObject prefabs, string name)
    {
        var go = Child(prefabs, name);
        go.layer = 9;
        RaceBox(go, new Vector3(2, 1, 1), true);
        go.AddComponent<Rigidbody>();
        go.AddComponent<AudioSource>();
        AddRenderer(go);
        var move = go.AddComponent<TrainMovement>();
        Set(go.AddComponent<Destroyer>(), "isVehicle", true);
        RaceBox(RaceTagged(go, "Danger", "Danger", 9), new Vector3(2.5f, 4, 4.5f), false);
        foreach (var side in new[] { "leftIndicator", "rightIndicator" })
        {
            var light = Hidden(Child(go, side));
            AddRenderer(light);
            light.AddComponent<Animator>();
            Set(move, side, light);
        }
        return go;
    }

    /// <summary>
    /// A bike is on layer 8 with a solid box. Its private fields point at children made here. Ten
    /// rider bodies, each with an Animator and two renderers, fill bodySet in index order.
    /// </summary>
    static BikeControl RaceBike(GameObject root, bool ai)
    {
        root.layer = 8;
        RaceBox(root, new Vector3(1.2f, 8, 2), false);
        var body = root.AddComponent<Rigidbody>();
        var bike = root.AddComponent<BikeControl>();
        Set(bike, "IsAI", ai);
        Set(bike, "_soundSource", root.AddComponent<AudioSource>());
        Set(bike, "_rigidBody", body);
        Set(bike, "_particles", RaceEffect(root, "Exhaust"));
        Set(bike, "bikeBody", Child(root, "BikeBody").transform);
        Set(bike, "body2", Child(root, "Body2").transform);
        Set(bike, "bikeLight", Child(root, "HeadLight"));
        Set(bike, "sheildEffect", Child(root, "Shield"));
        bike.bodySet = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            var rider = Child(root, "Body" + i);
            rider.AddComponent<Animator>();
            AddRenderer(Child(rider, "HandleBars"));
            AddRenderer(Child(rider, "biker@T-Pose"));
            bike.bodySet[i] = rider;
        }
        return bike;
    }

    static void BuildRace()
    {
        var prefabs = Root("Prefabs");

        var coin = RacePickup(prefabs, "Coin", "Coin");
        coin.AddComponent<CoinBehaviour>();
        // Fuel and Canister both carry the Fuel tag and differ only by _myIndex, 0 or 1. Program's
        // road summary lists both as "Fuel".
        var fuel = RacePickup(prefabs, "Fuel", "Fuel");
        fuel.AddComponent<Collectable>()._myIndex = 0;
        var canister = RacePickup(prefabs, "Canister", "Fuel");
        canister.AddComponent<Collectable>()._myIndex = 1;
        var booster = RacePickup(prefabs, "Booster", "Booster");
        var magnet = RacePickup(prefabs, "Magnet", "magnet");
        var x2 = RacePickup(prefabs, "X2", "2x");

        // The stop point and the finish share the same 20 by 10 by 1 trigger. The finish effect
        // starts hidden.
        var stopPoint = RaceTagged(prefabs, "StopPoint", "StopPoint");
        RaceBox(stopPoint, new Vector3(20, 10, 1), true);
        var finish = Child(prefabs, "Finish");
        RaceBox(finish, new Vector3(20, 10, 1), true);
        var finishEffect = Hidden(Child(finish, "FinishEffect"));
        finishEffect.AddComponent<ParticleSystem>();
        Set(finish.AddComponent<FinishPoint>(), "finishEffect", finishEffect);

        var car = RaceVehicle(prefabs, "Car");
        var truck = RaceVehicle(prefabs, "Truck");
        // Trailer and Container are solid Danger pieces on layer 9 with a gap of 4. Both go to the
        // truck's SnakeControler.
        var shells = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            shells[i] = RaceTagged(prefabs, i == 0 ? "Trailer" : "Container", "Danger", 9);
            RaceBox(shells[i], new Vector3(2.5f, 4, 3.8f), false);
            AddRenderer(shells[i]);
            Set(shells[i].AddComponent<SnakeShell>(), "gap", 4f);
        }
        Set(truck.AddComponent<SnakeControler>(), "snakeShell", shells);
        // The parked van is an ordinary vehicle with speed 0. Its four spots trace as follows: i 0
        // gives Point1 at (-4.5, -1.2, 0); i 1 gives Point2 at (4.5, -1.2, 0); i 2 gives
        // PowerupPoint1 at (-4.5, -1.2, 10); i 3 gives PowerupPoint2 at (4.5, -1.2, 10).
        var van = RaceVehicle(prefabs, "ParkedVan");
        van.GetComponent<TrainMovement>()._speed = 0;
        var parked = van.AddComponent<StaticTrafficObject>();
        var spots = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            spots[i] = Child(van, (i < 2 ? "Point" : "PowerupPoint") + (i % 2 + 1)).transform;
            spots[i].localPosition = new Vector3(i % 2 == 0 ? -4.5f : 4.5f, -1.2f, i < 2 ? 0 : 10);
        }
        Set(parked, "points", new[] { spots[0], spots[1] });
        Set(parked, "powerupPoints", new[] { spots[2], spots[3] });
        var collectIcon = AddImage(prefabs, "CollectableIcon").gameObject;

        // 1 ChallengesHandler
        var challengeRoot = Root("ChallengesHandler");
        var challenges = challengeRoot.AddComponent<ChallengesHandler>();
        // The race gets its own copy of the challenge list, marked as in game.
        challenges._challanges = Challenges();
        challenges.stopPoint = stopPoint;
        challenges.finishPoint = finish;
        Set(challenges, "IsInGame", true);
        Set(challenges, "completeEffect", Hidden(Child(challengeRoot, "CompleteEffect")));

        // 2 camera, 3 light, 4 ads, 5 sound
        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 1.62f, -1.05f);
        var follow = camera.AddComponent<SmoothFollow>();
        var lightRoot = Root("Directional Light");
        var light = lightRoot.AddComponent<Light>();
        var ads = Root("AdManager");
        ads.AddComponent<AdManager>();
        var sound = AddSoundManager();

        // 6 AI bike (GameManager activates it in multiplayer)
        var aiRoot = Root("Runner_AI");
        // The AI bike starts 3.6 to the side of the origin.
        aiRoot.transform.position = new Vector3(3.6f, 0, 0);
        var aiBike = RaceBike(aiRoot, true);
        var ai = aiRoot.AddComponent<AiController>();
        Set(ai, "playerControl", aiBike);
        Set(ai, "_myName", Child(aiRoot, "Name").AddComponent<TextMesh>());

        // 7 GameManager
        var gmRoot = Root("GameManager");
        var gm = gmRoot.AddComponent<GameManager>();

        // 8 TrackCreator
        var trackRoot = Root("TrackCreator");
        var track = trackRoot.AddComponent<TrackCreator>();
        // Nine road pairs, each with an A and a B segment parked at z -2000. Only the sixth and
        // seventh pairs (i 5 and 6) get SpecialTrack, with a coin start point 100 ahead of the
        // segment.
        var pairs = new Pair[9];
        for (int i = 0; i < 9; i++)
        {
            pairs[i] = new Pair();
            for (int k = 0; k < 2; k++)
            {
                var segment = Child(trackRoot, "Segment" + (i + 1) + (k == 0 ? "A" : "B"));
                segment.transform.position = Vector3.forward * -2000;
                AddRenderer(segment);
                if (i == 5 || i == 6)
                {
                    var special = segment.AddComponent<SpecialTrack>();
                    Set(special, "_coin", coin);
                    var start = Child(segment, "CoinStart");
                    start.transform.localPosition = Vector3.forward * 100;
                    Set(special, "startPoint", start.transform);
                }
                if (k == 0) pairs[i].A = segment.transform; else pairs[i].B = segment.transform;
            }
        }
        // Only road themes are filled. The bridge and sky lists are empty arrays, not null.
        track.themsList = new Themes { roadTheme = pairs, bridgeTheme = new Pair[0], skyTheme = new Pair[0] };
        // The colors run from green to red: i 0 gives (0, 1, 0.5), i 4 gives (0.5, 0.5, 0.5), and
        // i 8 gives (1, 0, 0.5).
        var colors = new Color[9];
        for (int i = 0; i < 9; i++)
            colors[i] = new Color(i / 8f, 1 - i / 8f, 0.5f, 1);
        Set(track, "colors", colors);

        // 9 TrainsCreator
        var trainsRoot = Root("TrainsCreator");
        var trains = trainsRoot.AddComponent<TrainsCreator>();
        trains._gameManager = gm;
        trains.AllCollectables = new[] { fuel, canister };
        // The booster template also serves as the challenge booster.
        Set(trains, "vehicles", new[] { car, truck, van });
        Set(trains, "_coin", coin);
        Set(trains, "_fuel", fuel);
        Set(trains, "_booster", booster);
        Set(trains, "_magnet", magnet);
        Set(trains, "_2x", x2);
        Set(trains, "_challengeBooster", booster);

        // 10 Canvas with UIHandler and six pages
        var canvas = Root("Canvas");
        AddCanvas(canvas);
        var ui = canvas.AddComponent<UIHandler>();
        // Six race pages, with only Race (index 0) active at first.
        var pageNames = new[] { "Race", "RetryPage", "CompletePage", "ContinuePage", "PausePage", "ResultsPage" };
        var pages = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            pages[i] = UiChild(canvas, pageNames[i]);
            pages[i].SetActive(i == 0);
        }
        // The slots are not filled in page order: 0 is the score, 1, 3 and 8 are the retry
        // distance, cash and overtakes, 2, 4 and 9 are the same on the complete page, and 5, 6 and
        // 7 are the results cash, distance and result.
        var fields = new Text[10];

        var race = pages[0];
        fields[0] = AddText(race, "Score", "0");
        var coinTxt = AddText(race, "Coins", "0");
        var speed = AddText(race, "Speed");
        var fuelImg = AddImage(race, "Fuel");
        var pause = AddButton(race, "Pause", ui.PauseGame);
        AddButton(race, "View", follow.SwitchViews);
        var controls = new GameObject[4];
        var controlNames = new[] { "accelerate", "brake", "left", "right" };
        // Exactly one flag is set on each control, matching its name: accelerate, brake, left or
        // right. Program's press command looks these up by the same names.
        for (int i = 0; i < 4; i++)
        {
            controls[i] = AddImage(race, controlNames[i]).gameObject;
            var trigger = controls[i].AddComponent<EventTriggerButton>();
            trigger.isAccelerate = i == 0;
            trigger.isBrake = i == 1;
            trigger.isLeft = i == 2;
            trigger.isRight = i == 3;
        }
        var countdownBg = AddImage(race, "CountdownBg");
        var countdown = AddText(race, "Countdown");
        var reset = AddText(race, "Reset");
        var map = UiChild(race, "Map");
        var point1 = (RectTransform)AddImage(map, "PlayerPoint").transform;
        var point2 = (RectTransform)AddImage(map, "RivalPoint").transform;
        var chIntro = UiChild(race, "ChallengeIntro");
        var target = AddText(chIntro, "ChallengeTarget");
        var targetImages = new Transform[3];
        for (int i = 0; i < 3; i++)
            targetImages[i] = AddImage(chIntro, "TargetImage" + (i + 1)).transform;
        var chStatus = UiChild(race, "ChallengeStatus");
        var chTimer = AddText(chStatus, "ChallengeTimer");
        var chMap = UiChild(race, "ChallengeMap");
        var chPlayer = (RectTransform)AddImage(chMap, "MapPlayer").transform;
        var markers = UiChild(chMap, "Markers");
        var markerTemplate = (RectTransform)AddImage(chMap, "Marker").transform;
        var collectStatus = UiChild(race, "CollectStatus");
        var coinPos = UiChild(race, "CoinPos");
        var animated = new Animator[3];
        var animatedNames = new[] { "TimeAdded", "OvertakeBonus", "TimeUp" };
        // TimeUp starts with its text and has no SpecialTextIngame. The other two start empty and
        // do have it.
        for (int i = 0; i < 3; i++)
        {
            var text = AddText(race, animatedNames[i], i == 2 ? "TIME UP" : "");
            animated[i] = text.gameObject.AddComponent<Animator>();
            if (i < 2)
                text.gameObject.AddComponent<SpecialTextIngame>();
        }
        var magnetBar = AddImage(race, "MagnetBar");
        var x2Bar = AddImage(race, "X2Bar");
        var help = UiChild(race, "Help");
        var helpBg = AddImage(help, "HelpTextBg").gameObject;
        var helpText = AddText(helpBg, "HelpText");
        var helpAnims = new[] { AddImage(help, "HelpHand1").gameObject, AddImage(help, "HelpHand2").gameObject };
        var helpFinish = Hidden(UiChild(help, "HelpFinish"));
        AddText(helpFinish, "HelpFinishText", "Tutorial complete");
        var testVideo = AddButton(race, "TestVideo", null);

        var retry = pages[1];
        fields[1] = AddText(retry, "Distance");
        fields[3] = AddText(retry, "Cash");
        fields[8] = AddText(retry, "Overtakes");
        // The Retry button carries a child label reading "Next", which is handed to UIHandler as
        // _retryText.
        var retryLabel = AddText(AddButton(retry, "Retry", ui.Retry).gameObject, "RetryLabel", "Next");
        AddButton(retry, "Menu", () => ui.GoMenu(0));
        AddButton(retry, "WatchVideo", gm.WatchVideoClick);
        var unlockBikes = AddButton(retry, "UnlockBikes", null).gameObject;
        // Each unlock button passes its own GameObject to BuyItem, with item 1 for bikes and 2 for
        // challenges.
        unlockBikes.GetComponent<Button>().onClick.AddListener(() => AdManager.instance.BuyItem(1, true, unlockBikes));
        var unlockChallenges = AddButton(retry, "UnlockChallenges", null).gameObject;
        unlockChallenges.GetComponent<Button>().onClick.AddListener(() => AdManager.instance.BuyItem(2, true, unlockChallenges));

        var complete = pages[2];
        AddText(complete, "CompleteTitle", "CHALLENGE COMPLETE");
        fields[2] = AddText(complete, "Distance");
        fields[4] = AddText(complete, "Cash");
        fields[9] = AddText(complete, "Overtakes");
        AddButton(complete, "NextChallenge", ui.NextChallenge);
        AddButton(complete, "Menu", () => ui.GoMenu(0));

        var cont = pages[3];
        var failTxt = AddText(cont, "FailText");
        var failTimer = AddImage(cont, "ContinueTimer");
        var timerTxt = AddText(cont, "ContinueSeconds");
        var continueBtn = AddButton(cont, "Continue", ui.VideoContinue);

        var pausePage = pages[4];
        AddText(pausePage, "PauseTitle", "PAUSED");
        AddButton(pausePage, "Resume", ui.ResumeGame);
        AddButton(pausePage, "Menu", () => ui.GoMenu(0));
        var qualityGo = UiChild(pausePage, "Quality");
        qualityGo.AddComponent<Image>().sprite = Blank();
        var quality = qualityGo.AddComponent<Dropdown>();
        // The listeners ignore the new value and hand over the control itself or nothing. The fog
        // toggle's starting state is set before its listener is added, so building the page does
        // not trigger SwitchFog.
        quality.onValueChanged.AddListener(v => gm.ChangeQualityType(quality));
        AddText(qualityGo, "QualityLabel", "Quality");
        var inputGo = UiChild(pausePage, "Controls");
        inputGo.AddComponent<Image>().sprite = Blank();
        var input = inputGo.AddComponent<Dropdown>();
        input.onValueChanged.AddListener(v => gm.ChangeInputType());
        AddText(inputGo, "ControlsLabel", "Controls");
        var fogGo = UiChild(pausePage, "Fog");
        fogGo.AddComponent<Image>().sprite = Blank();
        var fog = fogGo.AddComponent<Toggle>();
        fog.isOn = RenderSettings.fog;
        fog.onValueChanged.AddListener(v => gm.SwitchFog(fog));
        AddText(fogGo, "FogLabel", "Fog");
        var soundOffBtn = AddButton(pausePage, "SoundOff", ui.SoundOff).gameObject;
        var soundOnBtn = AddButton(pausePage, "SoundOn", ui.SoundOn).gameObject;

        var results = pages[5];
        fields[7] = AddText(results, "Result");
        var myName = AddText(results, "MyName");
        var rivalName = AddText(results, "RivalName");
        var myPic = AddImage(results, "MyPic");
        var rivalPic = AddImage(results, "RivalPic");
        var myWins = AddText(results, "MyWins");
        var rivalWins = AddText(results, "RivalWins");
        var myCash = AddText(results, "MyCash");
        var rivalCash = AddText(results, "RivalCash");
        fields[6] = AddText(results, "Distance");
        fields[5] = AddText(results, "Cash");
        AddButton(results, "Retry", ui.Retry);
        AddButton(results, "Menu", () => ui.GoMenu(0));

        var failEffect = Child(canvas, "FailEffect");
        failEffect.AddComponent<ParticleSystem>();

        // 11 IngameLoading
        var loading = Root("IngameLoading");
        var loadingCanvas = AddCanvas(loading);
        loadingCanvas.enabled = false;
        AddText(loading, "Loading", "Loading...");

        ui.textfields = fields;
        ui.pauseButton = pause;
        ui.fuelLevelImg = fuelImg;
        ui.magnetProgress = magnetBar;
        ui.x2Progress = x2Bar;
        ui.myName_results = myName;
        ui.oppName_results = rivalName;
        ui.mywins = myWins;
        ui.oppWins = rivalWins;
        ui.myCash = myCash;
        ui.opponentCash = rivalCash;
        ui.failEffect = failEffect;
        ui.giftButtons = new GameObject[0];
        ui.giftButtonsChMode = new GameObject[0];
        Set(ui, "_soundManager", sound);
        Set(ui, "loadingPage", loadingCanvas);
        Set(ui, "_ingameSpeed", speed);
        Set(ui, "testVideoButton", testVideo);
        Set(ui, "pages", pages);
        Set(ui, "myPic_results", myPic);
        Set(ui, "oppPic_results", rivalPic);
        Set(ui, "failtimer", failTimer);
        Set(ui, "timerTxt", timerTxt);
        Set(ui, "continueBtn", continueBtn);
        Set(ui, "_retryText", retryLabel);
        Set(ui, "unlockBikesBtn", unlockBikes);
        Set(ui, "unlockChallengesBtn", unlockChallenges);
        Set(ui, "sounOn", soundOffBtn);
        Set(ui, "soundOff", soundOnBtn);
        Set(ui, "failTxt", failTxt);
        Set(ui, "coinTxt", coinTxt);
        Set(ui, "coinPos", coinPos);
        Set(ui, "_collectableRef", collectIcon);
        Set(ui, "igCollectStatus", collectStatus);
        Set(ui, "igChallengeUI", chIntro);
        Set(ui, "igTargStatusUI", chStatus);
        Set(ui, "challengeMap", chMap);
        Set(ui, "_targetImages", targetImages);
        Set(ui, "collectableSprites", Blanks(2));
        Set(ui, "allPics", Blanks(10));
        Set(ui, "animationTxt", animated[0]);
        Set(ui, "animationTxt2", animated[1]);
        Set(ui, "timeUpTxtAnimation", animated[2]);
        // In the race, the challenge details go to the target text in the challenge intro.
        Set(challenges, "detailsTxt", target);

        // 12 player bike
        var player = Root("Runner_Main");
        var bike = RaceBike(player, false);
        follow.target = player.transform;
        trains._player = player.transform;

        var boost = Child(player, "PlayerBooster");
        // The booster trigger is 3 by 6 by 4, centred 2 ahead, so it covers 0 to 4 in front of the
        // bike. The overtake trigger is 10 by 8 by 2, centred 2 behind, covering -3 to -1.
        RaceBox(boost, new Vector3(3, 6, 4), true, new Vector3(0, 0, 2));
        Set(boost.AddComponent<PlayerBooster>(), "_player", bike);
        var overtake = RaceTagged(player, "overtake", "overtake");
        RaceBox(overtake, new Vector3(10, 8, 2), true, new Vector3(0, 0, -2));
        foreach (var wheel in new[] { "FrontWheel", "BackWheel" })
            Child(player, wheel).AddComponent<BikeWheel>()._dir = BikeWheel.RotationDirection.side;
        Set(player.AddComponent<BikeCharecter>(), "_player", bike);
        var anim = player.AddComponent<PlayerAnimationHandler>();
        // The animation handler drives the animator of the first rider body.
        Set(anim, "_aimator", bike.bodySet[0].GetComponent<Animator>());
        Set(anim, "_bike", bike);

        gm._bikeControl = bike;
        gm.helpUI = help;
        gm.collectEffect = RaceEffect(gmRoot, "CollectEffect");
        gm.fuelEffect = RaceEffect(gmRoot, "FuelEffect");
        gm.boosterEffect = RaceEffect(gmRoot, "BoosterEffect");
        gm.blastEffect = RaceEffect(gmRoot, "BlastEffect");
        gm.powerupEffect = RaceEffect(gmRoot, "PowerupEffect");
        gm.celebrationEffect = RaceEffect(gmRoot, "CelebrationEffect");
        // The booster effect starts inactive, unlike the other effects.
        gm.boosterEffect.gameObject.SetActive(false);
        Set(gm, "_player", player.transform);
        Set(gm, "_oppPlayer", aiRoot.transform);
        Set(gm, "_map", map.transform);
        Set(gm, "_countDownTxt", countdown);
        Set(gm, "resetTxt", reset);
        Set(gm, "_countdownBg", countdownBg);
        Set(gm, "_light", light);
        Set(gm, "allSets", trackRoot);
        Set(gm, "themeColors", new[] { new Color(1, 1, 1, 1), new Color(0.1f, 0.1f, 0.3f, 1) });
        Set(gm, "_point1", point1);
        Set(gm, "_point2", point2);
        Set(gm, "_inputOptions", input);
        // right and left take controls[3] and controls[2], matching the order of controlNames.
        Set(gm, "right", controls[3]);
        Set(gm, "left", controls[2]);

        // 13 PlayerHelp
        var helpRoot = Root("PlayerHelp");
        var playerHelp = helpRoot.AddComponent<PlayerHelp>();
        Set(playerHelp, "helpText", helpText);
        Set(playerHelp, "helpTxtBg", helpBg);
        Set(playerHelp, "helpFinishPopup", helpFinish);
        Set(playerHelp, "helpAnimations", helpAnims);
        Set(playerHelp, "_bike", bike);
        // The HelpDone button sits inside the hidden finish popup.
        AddButton(helpFinish, "HelpDone", playerHelp.ReloadScene);

        // 14 ChallengesUi
        var chUiRoot = Root("ChallengesUi");
        var chUi = chUiRoot.AddComponent<ChallengesUi>();
        Set(chUi, "_challengesHandler", challenges);
        Set(chUi, "_stopPointParent", markers.transform);
        Set(chUi, "playerPoint", chPlayer);
        Set(chUi, "stopPoint", markerTemplate);
        Set(chUi, "_timer", chTimer);

        // 15 PoolsHandler
        var poolsRoot = Root("PoolsHandler");
        // The pool holds six templates, including the canister and the Fuel template.
        poolsRoot.AddComponent<PoolsHandler>().poolObjects = new[] { coin, fuel, booster, magnet, x2, canister };

        // Prefabs and Runner_AI are not in this list, so they stay inactive after the build.
        foreach (var root in new[] { challengeRoot, camera, lightRoot, ads, sound.gameObject, gmRoot, trackRoot, trainsRoot, canvas, loading, player, helpRoot, chUiRoot, poolsRoot })
            root.SetActive(true);
    }
}

// Builds the Menu and HighwayMain1 scenes in code when they load, as Unity would from its scene files.
using System;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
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

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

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
        running.alltracks = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            var track = Child(sets, "Track" + i);
            AddRenderer(track);
            track.transform.position = Vector3.forward * (-336 * i);
            running.alltracks[i] = track.transform;
        }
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
        loadingCanvas.enabled = false;
        AddText(loading, "Loading", "Loading...");

        var canvas = Root("Canvas");
        AddCanvas(canvas);
        var ui = canvas.AddComponent<UIHandler>();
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
        coins.gameObject.AddComponent<PelnoRen.CoinsStatus>().txt = coins;
        var store = UiChild(main, "Store");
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
        for (int i = 0; i < challenges._challanges.Length; i++)
        {
            var button = AddButton(panel, (i + 1).ToString(), null);
            var tr = button.transform;
            button.onClick.AddListener(() => challenges.SelectChallenge(tr));
            AddText(button.gameObject, "Label");
        }
        AddButton(list, "Back", () => ui.ShowPage(1));
        ui.giftButtonsChMode = Gifts(list, "ChGift");
        var detail = Hidden(UiChild(list, "Detail"));
        var detailTitle = AddText(detail, "DetailTitle", "Challenge");
        AddButton(detail, "Close", challenges.CloseDetail);
        Set(challenges, "DetailPop", detail);
        Set(challenges, "detailTitle", detailTitle);
        Set(challenges, "challengesPanel", panel);
        Set(challenges, "IsInGame", false);

        Set(challenges, "detailsTxt", AddText(bikeChoice, "Target"));
        var buttons = UiChild(bikeChoice, "Buttons");
        var prev = AddButton(buttons, "Prev", upgradeHandler.Prev);
        var next = AddButton(buttons, "Next", upgradeHandler.Next);
        var buy = AddButton(buttons, "Buy", upgradeHandler.BuyChar);
        var price = AddText(buy.gameObject, "Price");
        var share = AddButton(buttons, "Share", null);
        var play = AddButton(buttons, "Play", upgradeHandler.PlayGame);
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
        for (int i = 0; i < 10; i++)
        {
            var button = AddButton(row, "Pic" + i, null);
            var tr = button.transform;
            button.onClick.AddListener(() => ui.SelectPicture(tr));
            button.GetComponent<Image>().sprite = pics[i];
            picButtons[i] = tr;
        }
        var tick = AddText(picButtons[Mathf.Clamp(PlayerPrefs.GetInt(GameEnums.ProfilePic, 0), 0, 9)].gameObject, "Tick", "selected");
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

        foreach (var root in new[] { camera, ads, sound.gameObject, tracks, upgrade, canvas, loading })
            root.SetActive(true);
    }
}

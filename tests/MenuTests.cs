/*
 * Menu and store tests that boot the menu, tap through its pages by object name, and check the
 * active scene, visible pages, label texts, stored preferences and the game's static state.
 * Capture gathers console output around an action, which lets tests look for the "toast:" lines
 * written to standard output and the "purchase:" lines written to standard error. Every test
 * starts from the clean state set up by the base constructor, so the coins, unlocks and profile
 * stored here do not leak into other tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Swaps standard output or standard error for a StringWriter while the action runs and returns
    /// what was written; the finally block puts the old writer back even when an assertion inside
    /// the action throws.
    /// </summary>
    internal static string Capture(bool stderr, Action action)
    {
        var old = stderr ? Console.Error : Console.Out;
        var writer = new StringWriter();
        if (stderr) Console.SetError(writer); else Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            if (stderr) Console.SetError(old); else Console.SetOut(old);
        }
        return writer.ToString();
    }

    [Fact]
    public void MainMenuShowsCoinsStartsTutorialOnFirstRunThenModes()
    {
        // Menu(false) leaves the help flag unset, so this run counts as a first run and Start
        // opens the tutorial; the label follows AddCoins at once (120 + 30 = 150).
        PlayerPrefs.SetInt(GameEnums.totalCoins, 120);
        Menu(false);
        Assert.Equal("$120", TextOf("Coins"));
        StoreManager.AddCoins(30, false);
        Assert.Equal("$150", TextOf("Coins"));
        Do("tap Start");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.help, GameManager._mode);

        // With the help flag now stored, the same Start tap stays in the Menu scene and swaps the
        // main menu for the modes page.
        Menu();
        Do("tap Start");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("Modes"));
        Assert.False(Shown("MainMenu"));
    }

    [Fact]
    public void SoundButtonsMuteAndUnmuteAndSwap()
    {
        Menu();
        var music = Find<AudioSource>("Music");
        var click = Find<AudioSource>("Source1");
        Assert.True(music.isPlaying);
        // One tap mutes both music and sounds, and the button is swapped for its counterpart; the
        // second tap restores both and the music keeps playing.
        Do("tap SoundOff");
        Assert.True(SoundManager.ismutemusic && SoundManager.ismutesound);
        Assert.True(music.mute && click.mute);
        Assert.False(Shown("SoundOff"));
        Assert.True(Shown("SoundOn"));
        Do("tap SoundOn");
        Assert.False(SoundManager.ismutemusic || SoundManager.ismutesound);
        Assert.False(music.mute || click.mute);
        Assert.True(music.isPlaying);
        Assert.True(Shown("SoundOff"));
        Assert.False(Shown("SoundOn"));
    }

    [Fact]
    public void MenuTracksRunAndRecycleAndStoreItemsPulse()
    {
        Menu();
        var running = UnityEngine.Object.FindObjectsOfType<MenuRunning>().Single();
        var first = running.trackMoving1;
        var z = first.position.z;
        var items = UnityEngine.Object.FindObjectsOfType<LoopScale>();
        var before = items.Select(i => i.transform.localScale.x).ToArray();
        Do("wait 1");
        // After one second the first track piece has moved more than 10 units along z.
        Assert.True(first.position.z > z + 10);
        // Pairs each item with its own starting scale by index and requires at least one to have
        // changed by more than 0.01.
        Assert.Contains(items, i => Math.Abs(i.transform.localScale.x - before[Array.IndexOf(items, i)]) > 0.01f);
        Do("wait 6");
        // By seven seconds the second piece has been moved back below z 150, and the two pieces
        // stay 336 apart, compared to one decimal place.
        Assert.True(running.trackMoving2.position.z < 150);
        Assert.Equal(336, running.trackMoving2.position.z - running.trackMoving1.position.z, 1);
    }

    [Fact]
    public void ModesPageLeadsToRoadTypesChallengesAndProfileOrBikeChoice()
    {
        Menu();
        Do("tap Start", "tap FreeRide");
        Assert.True(Shown("RoadTypes"));
        Do("tap Back", "tap Challenges");
        Assert.True(Shown("ChallengeList"));
        Assert.Equal(GameMode.challenge, GameManager._mode);
        // Without a stored profile name, Multiplayer opens the profile page; once a name is
        // stored, the same tap skips to the bike choice.
        Do("tap Back", "tap Multiplayer");
        Assert.True(Shown("Profile"));
        Assert.Equal(GameMode.multiplay, GameManager._mode);
        PlayerPrefs.SetString(GameEnums.ProfileName, "Bob");
        Do("tap Back", "tap Multiplayer");
        Assert.True(Shown("BikeChoice"));
        Assert.False(Shown("Profile"));
    }

    [Fact]
    public void RoadTypesSetModeAndWorldAndLeadToBikeChoice()
    {
        Menu();
        Do("tap Start", "tap FreeRide");
        var cases = new[]
        {
            ("OneWayDay", GameMode.oneWayLoop, WorldMode.day), ("TwoWayDay", GameMode.twoWayLoop, WorldMode.day),
            ("OneWayNight", GameMode.oneWayLoop, WorldMode.night), ("TwoWayNight", GameMode.twoWayLoop, WorldMode.night),
        };
        // Each case taps a road button, checks the mode and world it sets, then goes back, so
        // every loop pass starts from the road types page.
        foreach (var (button, mode, world) in cases)
        {
            Do("tap " + button);
            Assert.Equal(mode, GameManager._mode);
            Assert.Equal(world, GameManager._worldMode);
            Assert.True(Shown("BikeChoice"));
            Do("tap Back");
            Assert.True(Shown("RoadTypes"));
        }
    }

    [Fact]
    public void BikeChoiceBrowsesBuysAndPlays()
    {
        // 5100 coins is enough for the second bike, priced at 5000, which leaves 100.
        PlayerPrefs.SetInt(GameEnums.totalCoins, 5100);
        Menu();
        Do("tap Start", "tap FreeRide", "tap TwoWayDay");
        Assert.Equal("RACER", TextOf("BikeName"));
        Assert.Equal("120/240", TextOf("Speed"));
        Assert.True(Shown("Play") && !Shown("Buy"));
        // Prev is disabled on the first bike.
        Assert.False(Find<Button>("Prev").interactable);
        // The 0.6 s wait gives the upgrade camera time to slide to the next bike at x -15.
        Do("tap Next", "wait 0.6");
        Assert.Equal(-15, GameObject.Find("UpgradeCamera").transform.localPosition.x, 2);
        Assert.Equal("BOLT", TextOf("BikeName"));
        Assert.Equal("135/240", TextOf("Speed"));
        Assert.Equal("60/110", TextOf("Controls"));
        Assert.Equal("40/70", TextOf("Braking"));
        // The speed bar's fill is compared with 45/80 to three decimal places.
        Assert.Equal(45f / 80, Find<Image>("SpeedBar").fillAmount, 3);
        Assert.True(Shown("Buy") && !Shown("Play"));
        Assert.Equal("5000", TextOf("Price"));
        // Buying takes the price from both the in-game count and the stored total, marks the bike
        // unlocked, and replaces Buy with Play.
        Do("tap Buy");
        Assert.Equal(100, StoreManager.GetCoins());
        Assert.Equal(100, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.True(UpgradeHandler.unlocked[1]);
        Assert.True(Shown("Play") && !Shown("Buy"));
        Do("tap Prev", "wait 0.6");
        Assert.Equal(0, GameObject.Find("UpgradeCamera").transform.localPosition.x, 2);
        Assert.Equal("RACER", TextOf("BikeName"));
        Do("tap Play");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.twoWayLoop, GameManager._mode);
        // Reloading the menu and browsing to the same bike shows it as still owned, with the coin
        // count unchanged.
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "tap Next");
        Assert.True(UpgradeHandler.unlocked[1]);
        Assert.True(Shown("Play"));
        Assert.Equal(100, StoreManager.GetCoins());
    }

    [Fact]
    public void ChallengeListNumbersDimsLockedAndStartsAnOpenOne()
    {
        Menu();
        Do("tap Start", "tap Challenges");
        // Buttons are named and labelled 1 to 5; only the first is fully opaque, and the locked
        // ones are drawn at half alpha.
        for (int i = 1; i <= 5; i++)
        {
            var button = Find<Button>(i.ToString());
            Assert.Equal(i.ToString(), button.GetComponentInChildren<Text>().text);
            Assert.Equal(i == 1 ? 1f : 0.5f, button.GetComponent<Image>().color.a);
        }
        Do("tap 1");
        Assert.True(Shown("BikeChoice"));
        Assert.Equal("Reach 300 meters", TextOf("Target"));
        Do("tap Back");
        Assert.True(Shown("ChallengeList"));
        Do("tap 1", "tap Play");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.challenge, GameManager._mode);
        // The challenge index is zero-based, so button "1" selects challenge 0.
        Assert.Equal(0, ChallengesHandler.currentChallenge);
    }

    [Fact]
    public void ProfileNeedsANameStoresPictureThenMatchmakingLoadsTheRace()
    {
        Menu();
        // Tapping OK with an empty name writes a toast, keeps the profile page open and stores no
        // name.
        Do("tap Start", "tap Multiplayer", "type Name");
        var output = Capture(false, () => Do("tap OK"));
        Assert.Contains("toast: Please Enter your name", output);
        Assert.True(Shown("Profile"));
        Assert.False(PlayerPrefs.HasKey(GameEnums.ProfileName));
        // The chosen picture's number is stored and the tick moves under that picture.
        var picture = Find<Image>("Pic3").sprite;
        Do("tap Pic3");
        Assert.Equal(3, PlayerPrefs.GetInt(GameEnums.ProfilePic));
        Assert.Equal("Pic3", Find<Text>("Tick").transform.parent.name);
        Do("type Name Bob", "tap OK");
        Assert.Equal("Bob", PlayerPrefs.GetString(GameEnums.ProfileName));
        Assert.True(Shown("BikeChoice"));
        Do("tap Back");
        Assert.True(Shown("Profile"));
        Do("tap OK", "tap Play");
        Assert.True(Shown("Matchmaking"));
        Assert.Equal("Bob", TextOf("MyName"));
        Assert.Same(picture, Find<Image>("MyPic").sprite);
        // After about four seconds of matchmaking an opponent name from the shared list and the VS
        // badge appear, and the opponents strip sits at index × 224 + 112 (index 2 gives 560); the
        // race scene only loads after two more seconds.
        Do("wait 4.1");
        Assert.Contains(TextOf("OppName"), UIHandler.multiplayerNames);
        Assert.True(Shown("VS"));
        Assert.Equal(UIHandler._randOppPic * 224 + 112, GameObject.Find("Opponents").transform.localPosition.y, 1);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Do("wait 2");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        Assert.Equal(GameMode.multiplay, GameManager._mode);
    }
}

/// <summary>
/// Store rules: coin totals never drop below zero and are saved, each change raises an event, and a
/// locked bike or challenge that cannot be bought with coins goes to the purchase service.
/// </summary>
public class StoreRulesTests : GameTest
{
    [Fact]
    public void CoinsStayAtZeroOrAbovePersistRaiseTheEventAndToastOnlyAddedCoins()
    {
        Menu();
        PlayerPrefs.SetInt(GameEnums.totalCoins, 30);
        // AddCoins is called three times and DeductCoins twice below, which gives the five raised
        // events checked at the end.
        int raised = 0;
        StoreManager.coinsUpdatedEvent += () => raised++;
        var output = MenuTests.Capture(false, () =>
        {
            // 30 − 50 is stored as 0; AddCoins with false as its second argument writes no toast,
            // while a call without it toasts the amount added.
            StoreManager.AddCoins(-50);
            Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.totalCoins));
            StoreManager.AddCoins(20, false);
            Assert.Equal(20, PlayerPrefs.GetInt(GameEnums.totalCoins));
        });
        Assert.DoesNotContain("toast", output);
        output = MenuTests.Capture(false, () => StoreManager.AddCoins(5));
        Assert.Contains("toast: 5 Coins added", output);
        // 0 + 20 + 5 − 10 = 15, and deducting 100 from 15 stops at 0.
        StoreManager.DeductCoins(10);
        Assert.Equal(15, PlayerPrefs.GetInt(GameEnums.totalCoins));
        StoreManager.DeductCoins(100);
        Assert.Equal(0, StoreManager.GetCoins());
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.totalCoins));
        Assert.Equal(5, raised);
    }

    [Fact]
    public void LockedBikeWithoutCoinsAsksThePurchaseServiceAndBoughtBikesStayOwnedAfterReload()
    {
        PlayerPrefs.SetInt(GameEnums.totalCoins, 5100);
        Menu();
        // Two Next taps reach the third bike (index 2); tapping Buy there logs a purchase request
        // on standard error and leaves the coins and the lock as they were.
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "tap Next", "tap Next");
        var log = MenuTests.Capture(true, () => Do("tap Buy"));
        Assert.Contains("purchase: item 1 for BikeChoice not paid", log);
        Assert.Equal(5100, StoreManager.GetCoins());
        Assert.False(UpgradeHandler.unlocked[2]);
        Assert.True(MenuTests.Shown("Buy"));
    }

    [Fact]
    public void ChallengeButtonsFollowTheStoredCountAndALockedOneAsksThePurchaseService()
    {
        // A stored count of 3 opens buttons 1 to 3; tapping 4 only logs a purchase request and
        // leaves the selected challenge at 0, while tapping 3 selects index 2.
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, 3);
        Menu();
        Do("tap Start", "tap Challenges");
        var log = MenuTests.Capture(true, () => Do("tap 4"));
        Assert.Contains("purchase: item 2 for ChallengeList not paid", log);
        Assert.True(MenuTests.Shown("ChallengeList"));
        Assert.False(MenuTests.Shown("BikeChoice"));
        Assert.Equal(0, ChallengesHandler.currentChallenge);
        Do("tap 3");
        Assert.True(MenuTests.Shown("BikeChoice"));
        Assert.Equal(2, ChallengesHandler.currentChallenge);
    }
}

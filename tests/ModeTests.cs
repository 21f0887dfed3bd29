/*
 * Race-scene tests for challenges, multiplayer, the tutorial, unlock-all, object pools and gift
 * buttons, plus traffic rules for lane choice, coin rows and power-ups, and track segments.
 * Helpers reach the race through the menu commands and find UI under the Canvas, including
 * inactive objects, so hidden pages can be checked. Some tests write to game fields directly or
 * through reflection, moving bikes, cars or a start time, to reach an outcome without playing it
 * out. The shared seed from the base class keeps random picks such as the opponent or the distance
 * the same on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ModeTests : GameTest
{
    /// <summary>
    /// Includes inactive children, so a hidden label can still be read; First throws if no such
    /// name exists.
    /// </summary>
    static Text Txt(string name) => GameObject.Find("Canvas").GetComponentsInChildren<Text>(true).First(t => t.name == name);

    /// <summary>
    /// Reads the page's own active flag, a direct child of the Canvas, so a page counts as shown
    /// even while its parent is hidden.
    /// </summary>
    static bool PageShown(string page) => GameObject.Find("Canvas").transform.Find(page).gameObject.activeSelf;

    /// <summary>
    /// Instantiated copies carry the "(Clone)" suffix; Single throws unless exactly one exists.
    /// </summary>
    static Transform Clone(string name) => UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == name + "(Clone)");

    static Transform Bike(string name = "Runner_Main") => GameObject.Find(name).transform;

    /// <summary>
    /// Parses an "m:ss" timer, for example "1:05" gives 65; text not in that form makes int.Parse
    /// throw.
    /// </summary>
    static int TimerSeconds()
    {
        var parts = Txt("ChallengeTimer").text.Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    static void Challenge(string number)
    {
        Menu();
        Do("tap Start", "tap Challenges", "tap " + number, "tap Play");
    }

    static void Multiplayer()
    {
        Menu();
        // The 10 s wait covers matchmaking and scene load, about 4.1 s plus 2 s in the menu tests,
        // so the race is already running on return.
        Do("tap Start", "tap Multiplayer", "type Name Bob", "tap OK", "tap Play", "wait 10");
    }

    [Fact]
    public void ChallengeRaceAddsTimeAtTheCheckpointWinsAndLeadsToTheNextChallenge()
    {
        Challenge("1");
        Assert.Equal(150, Clone("StopPoint").position.z);
        Assert.Equal(300, Clone("Finish").position.z);
        // The target durations are forced to 60 s, so passing the checkpoint adds exactly 60 s.
        ChallengesHandler.Instance._challanges[0]._targets.targetDurations = new[] { 60, 60 };
        Do("wait 4");
        Assert.Equal("Reach 2 check points ", Txt("ChallengeTarget").text);
        // Skip(1) drops the Markers object's own RectTransform, which GetComponentsInChildren
        // includes, leaving the two checkpoint markers at x 0 and 300.
        Assert.Equal(new[] { 0f, 300f }, GameObject.Find("Markers").GetComponentsInChildren<RectTransform>().Skip(1).Select(m => m.localPosition.x));
        Assert.InRange(TimerSeconds(), 61, 70);
        // Five seconds of acceleration pass the checkpoint at z 150 without reaching 300, and the
        // timer rises from about 61–70 to about 120–130.
        Do("press accelerate", "wait 5");
        Assert.InRange(Bike().position.z, 150, 300);
        Assert.InRange(TimerSeconds(), 120, 130);
        Assert.Equal("+60 Sec", Txt("TimeAdded").text);
        Do("wait 5");
        Assert.True(GameObject.Find("CompleteEffect") != null);
        // Finishing challenge 1 pays 70 coins and stores 2 as the completed count; the complete
        // page only follows after a further delay.
        Assert.Equal(70, StoreManager.GetCoins());
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
        Assert.False(PageShown("CompletePage"));
        Do("wait 4");
        Assert.True(PageShown("CompletePage"));
        Assert.Equal("Cash : 70", TextOf("Cash"));
        Do("tap NextChallenge");
        Assert.True(PageShown("BikeChoice"));
        Do("tap Play", "wait 5");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        Assert.Equal("Collect 10 Cash", Txt("ChallengeTarget").text);
        Assert.Equal("Collect 10X Cash", Txt("ChallengeTimer").text);
    }

    [Fact]
    public void ChallengeTimeRunningOutAfterAContinueShowsTimeUpThenRetryReturnsToTheBikeChoice()
    {
        Challenge("1");
        Do("wait 4");
        RaceTests.HitTraffic();
        Do("wait 2", "tap Continue");
        var initTime = typeof(ChallengesUi).GetField("initTime", BindingFlags.NonPublic | BindingFlags.Instance);
        // Moves the private start time 100 seconds into the past, so the next frame finds the time
        // limit exceeded.
        initTime.SetValue(ChallengesUi.Instance, ((DateTime)initTime.GetValue(ChallengesUi.Instance)).AddSeconds(-100));
        Host.Frame();
        Assert.True(GameManager.isPause);
        Assert.True(Txt("TimeUp").gameObject.activeSelf);
        Assert.Equal("TRY AGAIN", Txt("FailText").text);
        Do("wait 1.5");
        Assert.True(PageShown("ContinuePage"));
        Do("wait 8");
        Assert.True(PageShown("RetryPage"));
        Assert.Equal("Retry", TextOf("RetryLabel"));
        // GetInt defaults to 1 here, so this holds whether the key is missing or still 1: a failed
        // challenge unlocks nothing.
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.challangesCompleted, 1));
        Do("tap Retry");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(PageShown("BikeChoice"));
        Do("tap Play");
        Assert.Equal(150, Clone("StopPoint").position.z);
    }

    [Fact]
    public void ReplayingAnEarlierChallengeLeavesTheUnlockCount()
    {
        PlayerPrefs.SetInt(GameEnums.challangesCompleted, 3);
        Challenge("1");
        Do("wait 4");
        // Placing the bike on the finish line at z 300 wins without riding there.
        Bike().position = new Vector3(0, 0, 300);
        Do("wait 1.5");
        Assert.True(GameObject.Find("CompleteEffect") != null);
        // Winning an earlier challenge leaves a higher stored count at 3.
        Assert.Equal(3, ChallengesHandler.unlockedChallenges);
        Assert.Equal(3, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
    }

    [Fact]
    public void MultiplayerRaceResetsAFallenRiderAndThePlayerPastTheTargetWins()
    {
        Multiplayer();
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        var rival = UIHandler.multiplayerNames[UIHandler._randOppName];
        Assert.Equal(rival, Bike("Runner_AI").GetComponentInChildren<TextMesh>().text);
        // The finish distance is chosen by distanceIndex from 1500, 2500 or 4000.
        var target = new[] { 1500, 2500, 4000 }[GameManager.distanceIndex];
        Assert.Equal(target, Clone("Finish").position.z);
        var z = Bike().position.z;
        // Progress markers map z onto a 600-wide bar centred on 0 in integer arithmetic: z 750
        // with target 1500 gives 600*750/1500 − 300 = 0.
        Assert.Equal(600 * Mathf.RoundToInt(z) / target - 300, GameObject.Find("PlayerPoint").transform.localPosition.x);
        Assert.Equal(600 * Mathf.RoundToInt(Bike("Runner_AI").position.z) / target - 300, GameObject.Find("RivalPoint").transform.localPosition.x);
        Do("wait 2");
        var car = UnityEngine.Object.FindObjectsOfType<TrainMovement>().First().transform;
        // Places a traffic car 3 units ahead in the bike's lane so the bike crashes within the
        // next second.
        car.position = new Vector3(Bike().position.x, car.position.y, Bike().position.z + 3);
        Do("wait 1");
        Assert.Equal("PLAYER RESETTING", TextOf("Reset"));
        z = Bike().position.z;
        // During reset the bike is held in place for at least 2.5 s, then moves again with its
        // shield on; the shield is off again 4 s later.
        Do("wait 2.5");
        Assert.Equal(z, Bike().position.z);
        Do("wait 1");
        Assert.True(Bike().position.z > z);
        Assert.True(Bike().Find("Shield").gameObject.activeSelf);
        Assert.False(Txt("Reset").gameObject.activeSelf);
        Do("wait 4");
        Assert.False(Bike().Find("Shield").gameObject.activeSelf);
        // 15 units past the finish gives the player the win: one stored win, 500 coins for the
        // player and 0 for the rival.
        Bike().position = new Vector3(0, 0, target + 15);
        Do("wait 1.5");
        Assert.True(PageShown("ResultsPage"));
        Assert.Equal("YOU WON", TextOf("Result"));
        Assert.Equal("Bob WON", TextOf("MyName"));
        Assert.Equal(rival, TextOf("RivalName"));
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.MultiplayWins));
        Assert.Equal("Total Wins: 1", TextOf("MyWins"));
        Assert.Equal("Coins : 500", TextOf("MyCash"));
        Assert.Equal("Coins : 0", TextOf("RivalCash"));
        Assert.Equal(500, StoreManager.GetCoins());
        var pics = (Sprite[])typeof(UIHandler).GetField("allPics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UIHandler.Instance);
        // No picture was chosen in the profile, so the player's picture is the first one; the
        // rival's comes from the random index.
        Assert.Same(pics[0], Find<Image>("MyPic").sprite);
        Assert.Same(pics[UIHandler._randOppPic], Find<Image>("RivalPic").sprite);
    }

    [Fact]
    public void MultiplayerRiderPastTheTargetFirstWinsAndOnlyThePlayersWinsAreCounted()
    {
        PlayerPrefs.SetInt(GameEnums.MultiplayWins, 2);
        Multiplayer();
        var target = new[] { 1500, 2500, 4000 }[GameManager.distanceIndex];
        // Putting the rival past the finish first makes it the winner; the stored player wins stay
        // at 2 and only the rival's result shows 500 coins.
        Bike("Runner_AI").position = new Vector3(3.6f, 0, target + 25);
        Do("wait 1.5");
        Assert.True(PageShown("ResultsPage"));
        Assert.Equal(UIHandler.multiplayerNames[UIHandler._randOppName] + " WON", TextOf("RivalName"));
        Assert.Equal("Bob", TextOf("MyName"));
        Assert.NotEqual("YOU WON", Txt("Result").text);
        Assert.Equal(2, PlayerPrefs.GetInt(GameEnums.MultiplayWins));
        Assert.Equal("Coins : 0", TextOf("MyCash"));
        Assert.Equal("Coins : 500", TextOf("RivalCash"));
    }

    [Fact]
    public void TutorialHintsFollowThePressesThenStoresHelpAndReturnsToTheModes()
    {
        Menu(false);
        Do("tap Start", "wait 3.1");
        Assert.Equal(GameMode.help, GameManager._mode);
        Assert.Equal("TOUCH TO ACCELERATE", TextOf("HelpText"));
        // The first hint stays until accelerate is pressed, however long the wait.
        Do("wait 3");
        Assert.Equal("TOUCH TO ACCELERATE", TextOf("HelpText"));
        Do("press accelerate", "wait 3.1");
        Assert.Equal("TOUCH TO BRAKE", TextOf("HelpText"));
        // During the brake step, pressing accelerate is refused and a message is printed, and the
        // help flag is still 0.
        Assert.Contains("accelerate is not touchable", MenuTests.Capture(false, () => Do("press accelerate")));
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Do("press brake", "wait 3.1");
        Assert.Equal("CONGRATS!", TextOf("HelpText"));
        Do("wait 4");
        Assert.Equal("Good luck!", TextOf("HelpText"));
        // HelpDone only appears about five seconds after "Good luck!", which is also when the help
        // flag is saved as 1.
        Assert.Null(Find<Button>("HelpDone"));
        Do("wait 5");
        Assert.NotNull(Find<Button>("HelpDone"));
        Assert.Equal("", TextOf("HelpText"));
        Assert.Equal(1, PlayerPrefs.GetInt(GameEnums.helpShowed));
        Do("tap HelpDone");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(PageShown("Modes"));
    }

    [Fact]
    public void UnlockAllOwnsEveryBikeAndOpensEveryChallenge()
    {
        Menu();
        Do("tap Start", "tap Challenges", "tap 1");
        Assert.True(Find<Button>("UnlockAll").interactable);
        // Takes the level images that carry a button, including inactive ones; levels[4] is the
        // fifth button, still dimmed before the unlock.
        var levels = GameObject.Find("Canvas").transform.Find("ChallengeList").Find("Levels").GetComponentsInChildren<Image>(true).Where(i => i.GetComponent<Button>() != null).ToList();
        Assert.Equal(0.5f, levels[4].color.a);
        UpgradeHandler.UnlockAll();
        ChallengesHandler.UnlockAllChallenges();
        Assert.All(UpgradeHandler.unlocked, Assert.True);
        // Unlocking all stores 20 bought bikes, sets the completed challenge count to 50 and
        // disables the UnlockAll button.
        Assert.All(PlayerPrefsX.GetBoolArray(GameEnums.charactersBought, false, 20), Assert.True);
        Assert.False(Find<Button>("UnlockAll").interactable);
        Assert.All(levels, i => Assert.Equal(1f, i.color.a));
        Assert.Equal(50, PlayerPrefs.GetInt(GameEnums.challangesCompleted));
        // Two Next taps reach the third bike, which now shows Play instead of Buy.
        Do("tap Next", "tap Next");
        Assert.NotNull(Find<Button>("Play"));
        Assert.Null(Find<Button>("Buy"));
    }

    [Fact]
    public void PoolsHandOutFreeObjectsGrowWhenEmptyAndTakeThemBack()
    {
        FreeRide();
        var pools = PoolsHandler.Instance;
        // Pool ids run from 1 to 6 and map to poolObjects[id − 1]; each pool starts with 50
        // children and its first spawn activates exactly one of them at the given position.
        for (int id = 1; id <= 6; id++)
        {
            var first = pools.Spawn(Vector3.forward * 500, Quaternion.identity, id);
            Assert.Equal(pools.poolObjects[id - 1].name + "(Clone)", first.name);
            Assert.Equal(50, first.transform.parent.childCount);
            Assert.Single(first.transform.parent.GetComponentsInChildren<Transform>(true), t => t.parent == first.transform.parent && t.gameObject.activeSelf);
            Assert.Equal(500, first.transform.position.z);
        }
        var taken = new HashSet<GameObject>();
        // 49 more spawns of pool 2 return distinct objects, so all 50 are taken; the next spawn
        // creates a new one and the pool grows to 51.
        for (int i = 0; i < 49; i++)
            Assert.True(taken.Add(pools.Spawn(Vector3.forward * 500, Quaternion.identity, 2)));
        var last = pools.Spawn(Vector3.forward * 500, Quaternion.identity, 2);
        Assert.DoesNotContain(last, taken);
        Assert.Equal(51, last.transform.parent.childCount);
        // A despawned object is deactivated and handed out again by the next spawn, without the
        // pool growing.
        pools.Despawn(last, 2);
        Assert.False(last.activeSelf);
        Assert.Same(last, pools.Spawn(Vector3.forward * 600, Quaternion.identity, 2));
        Assert.True(last.activeSelf);
        Assert.Equal(51, last.transform.parent.childCount);
    }

    [Fact]
    public void GiftButtonsShowOneAndHideAllForAnIndexPastTheEnd()
    {
        Menu();
        var ui = UIHandler.Instance;
        // An index from 0 to 2 shows only that button; 3, one past the end, hides all three.
        ui.ShowGiftButton(1);
        Assert.Equal(new[] { false, true, false }, ui.giftButtons.Select(g => g.activeSelf));
        ui.ShowGiftButton(3);
        Assert.All(ui.giftButtons, g => Assert.False(g.activeSelf));
        ui.ShowGiftButtonChMode(2);
        Assert.Equal(new[] { false, false, true }, ui.giftButtonsChMode.Select(g => g.activeSelf));
        ui.ShowGiftButtonChMode(3);
        Assert.All(ui.giftButtonsChMode, g => Assert.False(g.activeSelf));
    }
}

public class TrafficRulesTests : GameTest
{
    /// <summary>
    /// Active objects carrying any of the three power-up tags.
    /// </summary>
    static List<GameObject> PowerUps() => new[] { "Booster", "magnet", "2x" }.SelectMany(GameObject.FindGameObjectsWithTag).ToList();

    [Fact]
    public void VehiclesInARowNeverShareALane()
    {
        FreeRide("TwoWayDay");
        Do("press accelerate");
        var seen = new List<TrainMovement>();
        var lanes = new List<float>();
        // Logs the x of each vehicle the first time it shows up during 1000 frames; every one must
        // sit on one of the four lanes and none may share the lane of the one logged before it.
        for (int i = 0; i < 1000; i++)
        {
            Host.Frame();
            foreach (var v in UnityEngine.Object.FindObjectsOfType<TrainMovement>().Where(v => !seen.Contains(v)))
            {
                seen.Add(v);
                lanes.Add(v.transform.position.x);
            }
        }
        Assert.True(lanes.Count >= 20);
        Assert.All(lanes, x => Assert.Contains(x, new[] { -6.5f, -2f, 2f, 6.5f }));
        for (int i = 1; i < lanes.Count; i++)
            Assert.NotEqual(lanes[i - 1], lanes[i]);
    }

    /// <summary>
    /// Copies the first vehicle ahead of the bike to 20 units behind it, then runs two frames so
    /// the game registers a passed vehicle.
    /// </summary>
    static void PassVehicle()
    {
        var bike = GameManager.Instance._bikeControl.transform;
        var car = UnityEngine.Object.FindObjectsOfType<TrainMovement>().First(v => v.transform.position.z > bike.position.z).transform;
        UnityEngine.Object.Instantiate(car.gameObject, new Vector3(car.position.x, car.position.y, bike.position.z - 20), car.rotation);
        Host.Frame();
        Host.Frame();
    }

    [Fact]
    public void CoinRowsComeEvery15PassedVehiclesAndPowerUpsEvery30ButNotWhileOneIsOn()
    {
        FreeRide();
        Do("wait 2");
        var gm = GameManager.Instance;
        var coins = GameObject.FindGameObjectsWithTag("Coin").Length;
        var powerUps = PowerUps().Count;
        // From 14, one pass gives 16 and adds a row of five coins sharing one x; the next pass
        // reaches 17 and adds none.
        gm.trafficDestroyed = 14;
        PassVehicle();
        var row = GameObject.FindGameObjectsWithTag("Coin").Select(c => c.transform.position).ToList();
        Assert.Equal(coins + 5, row.Count);
        Assert.Single(row.Skip(coins).Select(p => p.x).Distinct());
        Assert.Equal(16, gm.trafficDestroyed);
        PassVehicle();
        Assert.Equal(coins + 5, GameObject.FindGameObjectsWithTag("Coin").Length);
        Assert.Equal(17, gm.trafficDestroyed);
        // From 29 one pass adds one power-up; with the magnet active, passing from 59 adds none.
        gm.trafficDestroyed = 29;
        PassVehicle();
        Assert.Equal(powerUps + 1, PowerUps().Count);
        Assert.Equal(31, gm.trafficDestroyed);
        gm._bikeControl.EnableMagnet();
        gm.trafficDestroyed = 59;
        PassVehicle();
        Assert.Equal(powerUps + 1, PowerUps().Count);
    }

    [Fact]
    public void TrackSegmentsAheadAlternateBetweenTheAAndBCopies500Apart()
    {
        FreeRide();
        var track = TrackCreator.Instance;
        // A bare transform replaces the bike so the test decides exactly where the tracked object
        // is.
        var probe = new GameObject("probe").transform;
        track.bike = probe;
        for (int i = 0; i < 4; i++)
        {
            var previous = track.currentTrack;
            var z = previous.position.z;
            // One unit past the current segment's start, the next segment is placed 500 further on
            // while the old one stays, and the last letter of its name alternates.
            probe.position = Vector3.forward * (z + 1);
            Host.Frame();
            Assert.Equal(z + 500, track.currentTrack.position.z);
            Assert.Equal(z, previous.position.z);
            Assert.NotEqual(previous.name.Last(), track.currentTrack.name.Last());
        }
    }
}

/*
 * Drives a race scene through the GameTest helpers and checks the bike, traffic, pickups, pages,
 * sound and saved prefs with xUnit asserts. Take spawns a pool item in the bike's path, and
 * HitTraffic moves a traffic car onto the bike; several tests combine them to collect coins and
 * then crash. Traffic and Station build the data or colliders that single tests need.
 * BikeRulesTests checks the bike's speed limits and sideways limits on their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    /// <summary>
    /// Spawns one item from the given pool index at the bike's x, 0.8 high and 3 units ahead in z,
    /// so the moving bike runs into it.
    /// </summary>
    internal static void Take(int pool)
    {
        var bike = BikeControl.Instance.transform.position;
        PoolsHandler.Instance.Spawn(new Vector3(bike.x, 0.8f, bike.z + 3), Quaternion.identity, pool);
        Do("wait 0.2");
    }

    /// <summary>
    /// Polls up to 200 frames for a traffic car, then places it 2 units ahead of the bike at height
    /// 2 and steps one more frame so the two meet. If no car turns up, car stays null and the test
    /// fails when its transform is read.
    /// </summary>
    internal static void HitTraffic()
    {
        TrainMovement car = null;
        for (int i = 0; i < 200 && car == null; i++)
        {
            Host.Frame();
            // Cars that carry a SnakeControler are skipped, so only an ordinary traffic car is
            // moved.
            car = Object.FindObjectsOfType<TrainMovement>().FirstOrDefault(t => !t.GetComponent<SnakeControler>());
        }
        var bike = BikeControl.Instance.transform.position;
        car.transform.position = new Vector3(bike.x, 2, bike.z + 2);
        Host.Frame();
    }

    [Fact]
    public void FreeRideAtNightSpeedsUpBrakesSteersAndPlacesRoadAndTrafficAhead()
    {
        FreeRide("OneWayNight");
        // On the night theme the fog colour is this dark blue, and the directional light is given
        // the same colour.
        Assert.Equal(new Color(0.1f, 0.1f, 0.3f, 1), RenderSettings.fogColor);
        Assert.Equal(RenderSettings.fogColor, Find<Light>("Directional Light").color);
        Assert.True(Shown("HeadLight"));
        var bike = BikeControl.Instance;
        Do("press accelerate", "wait 2");
        var fast = bike._speed;
        Assert.InRange(fast, 25f, 40f);
        // The HUD shows bikeSpeed times 3 followed by " kp/h", so a value above 75 means bikeSpeed
        // is above 25.
        Assert.Equal(bike.bikeSpeed * 3 + " kp/h", TextOf("Speed"));
        Assert.True(bike.bikeSpeed * 3 > 75);
        Do("release", "press brake", "wait 1");
        Assert.True(bike._speed < fast - 5);
        Do("release", "tilt 0.5", "wait 0.2", "tilt 0");
        var x = bike.transform.position.x;
        Assert.True(x > 1);
        // Setting Controls to 1 on the pause page brings up the left button, and holding it moves
        // the bike back by more than a unit.
        Do("tap Pause", "choose Controls 1", "tap Resume", "press left", "wait 0.2", "release");
        Assert.True(bike.transform.position.x < x - 1);
        var z = bike.transform.position.z;
        var ahead = Object.FindObjectsOfType<TrainMovement>().Select(t => t.transform.position).Where(p => p.z > z).ToList();
        Assert.NotEmpty(ahead);
        // Every car ahead of the bike sits on one of the four lane centres: -6.5 and -2 on the
        // left, 2 and 6.5 on the right.
        Assert.All(ahead, p => Assert.Contains(p.x, new[] { -6.5f, -2f, 2f, 6.5f }));
        Assert.Equal(500, TrackCreator.Instance.currentTrack.position.z);
    }

    /// <summary>
    /// Takes each traffic car's x and its y rotation in degrees; a negative x means the car is on
    /// the left half of the road.
    /// </summary>
    static List<(float x, float heading)> Traffic()
    {
        return Object.FindObjectsOfType<TrainMovement>().Select(t => (t.transform.position.x, t.transform.eulerAngles.y)).ToList();
    }

    [Fact]
    public void OneWayRoadSendsItsLeftLanesTowardTheBikeAndTwoWayRoadDrivesEveryLaneWithIt()
    {
        FreeRide("OneWayDay");
        Do("wait 3");
        Assert.Contains(Traffic(), car => car.x < 0);
        // On the one-way road, cars on the left face 0 degrees and cars on the right face 180, so
        // the two sides drive in opposite directions.
        Assert.All(Traffic(), car => Assert.Equal(car.x < 0 ? 0 : 180, car.heading));
        Do("tap Pause", "tap Menu", "tap Start", "tap FreeRide", "tap TwoWayDay", "tap Play", "wait 7");
        Assert.Contains(Traffic(), car => car.x < 0);
        // On the two-way road every car faces 180, on both sides.
        Assert.All(Traffic(), car => Assert.Equal(180, car.heading));
    }

    [Fact]
    public void PickupsAddCoinsAndFuelAndTimedPowersRunOut()
    {
        FreeRide();
        var bike = BikeControl.Instance;
        Take(1);
        Assert.Equal("1", TextOf("Coins"));
        Take(5);
        Take(1);
        Assert.Equal("3", TextOf("Coins"));
        GameManager.Instance.fuelLevel = 30;
        Take(2);
        // Fuel starts at 30 here and reaches 80 after one pool 2 pickup, so that pickup adds 50.
        Assert.Equal(80, GameManager.Instance.fuelLevel);
        Take(4);
        var pos = bike.transform.position;
        PoolsHandler.Instance.Spawn(pos + new Vector3(4, 0.8f, 20), Quaternion.identity, 1);
        Do("wait 1");
        // Coin trace: pool 1 gives 1, pool 5 adds none, the next pool 1 makes 3, and the coin
        // spawned 4 units to the side still lands after pool 4 was taken, bringing the total to 5,
        // so it counts 2.
        Assert.Equal("5", TextOf("Coins"));
        Do("wait 4");
        // About 5.2 seconds after pool 4 the magnet bar is near half. The X2 bar, whose power
        // began earlier, is lower.
        Assert.InRange(Find<Image>("MagnetBar").fillAmount, 0.45f, 0.55f);
        Assert.InRange(Find<Image>("X2Bar").fillAmount, 0.35f, 0.45f);
        Do("wait 4.5");
        // X2 ends first because it started first. The magnet is still on here and is off half a
        // second later, and both bars are then hidden.
        Assert.False(bike.X2on);
        Assert.True(bike.magnetOn);
        Do("wait 0.5");
        Assert.False(bike.magnetOn);
        Assert.False(Shown("MagnetBar") || Shown("X2Bar"));
        var traffic = Object.FindObjectsOfType<TrainMovement>();
        Assert.NotEmpty(traffic);
        var speed = bike._speed;
        Take(3);
        Assert.True(bike._speed > speed + 20);
        Assert.True(bike.boosterOn && Shown("Shield"));
        // Each car captured before the booster now compares equal to null, which is how Unity
        // reports a destroyed object.
        Assert.All(traffic, t => Assert.True(t == null));
        Do("wait 6.6");
        // The booster is still on 6.8 seconds after pickup and off by 7.1 seconds, and the shield
        // goes away with it.
        Assert.True(bike.boosterOn);
        Do("wait 0.3");
        Assert.False(bike.boosterOn || Shown("Shield"));
    }

    [Fact]
    public void CrashOffersContinueThenRetryPageScoresAndReturnsToBikeChoice()
    {
        FreeRide();
        var bike = BikeControl.Instance.transform;
        Take(1);
        HitTraffic();
        var z = bike.position.z;
        Do("wait 2");
        // After a crash the bike does not move in z while the continue page is up.
        Assert.Equal(z, bike.position.z);
        Assert.True(Shown("ContinuePage"));
        Assert.Equal("TRY AGAIN", TextOf("FailText"));
        var seconds = int.Parse(TextOf("ContinueSeconds"));
        Do("wait 1");
        // The continue countdown drops by one each second while its timer image drains.
        Assert.Equal(seconds - 1, int.Parse(TextOf("ContinueSeconds")));
        Assert.True(Find<Image>("ContinueTimer").fillAmount < 1);
        Do("tap Continue");
        Assert.True(Shown("Race") && !Shown("ContinuePage"));
        // Continuing removes every traffic car, which gives the bike clear road for its 100 unit
        // run.
        Assert.Empty(Object.FindObjectsOfType<TrainMovement>());
        Do("wait 7.5");
        Assert.True(bike.position.z > z + 100);
        HitTraffic();
        // No Continue is tapped after this crash, and after 10 seconds the retry page is showing.
        Do("wait 10");
        Assert.True(Shown("RetryPage"));
        var distance = GameManager.Instance.distance;
        var text = "Distance: " + distance + " Meters";
        // The distance text counts up over time, so it only matches the final distance after two
        // more seconds.
        Assert.NotEqual(text, TextOf("Distance"));
        Do("wait 2");
        Assert.Equal(text, TextOf("Distance"));
        Assert.Equal("Cash : 1", TextOf("Cash"));
        Assert.Equal("Overtakes : " + GameManager.Instance.overtakes, TextOf("Overtakes"));
        // The single coin taken earlier shows as cash and is the whole stored coin balance.
        Assert.Equal(1, StoreManager.GetCoins());
        Assert.Equal(distance, PlayerPrefs.GetInt(GameEnums.bestDistance));
        Do("tap WatchVideo");
        // Watching the video adds 500 coins to the stored 1.
        Assert.Equal(501, StoreManager.GetCoins());
        Do("tap Retry");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("BikeChoice"));
        // Retry goes back to the Menu scene on the bike choice page, with StartPageIndex set to 4.
        Assert.Equal(4, UIHandler.StartPageIndex);
    }

    /// <summary>
    /// Builds a 16 by 4 by 1 box collider tagged with the given tag, placed across the road at
    /// depth z. Unity throws if the tag is not defined in the project.
    /// </summary>
    static void Station(string tag, bool trigger, float z)
    {
        var box = new GameObject(tag).AddComponent<BoxCollider>();
        box.gameObject.tag = tag;
        box.isTrigger = trigger;
        box.size = new Vector3(16, 4, 1);
        box.transform.position = new Vector3(0, 0, z);
    }

    [Fact]
    public void StationLocksSteeringInItsViewAndItsExitRestoresTheRideView()
    {
        FreeRide();
        var bike = BikeControl.Instance;
        var z = bike.transform.position.z;
        // The entry box is a solid collider and the exit box is a trigger, 10 units further on.
        Station("StationTrigger", false, z + 5);
        Station("StationTriggerExit", true, z + 15);
        Do("wait 0.5");
        // Inside the station the camera damp y is 2.7 and steering is locked. After the exit it
        // goes back to 1.62 and steering is unlocked.
        Assert.Equal(2.7f, SmoothFollow.Instance.damp.y);
        Assert.False(bike.turningAllowed);
        Do("wait 1");
        Assert.Equal(1.62f, SmoothFollow.Instance.damp.y);
        Assert.True(bike.turningAllowed);
    }

    [Fact]
    public void PausePageHoldsTheRaceAndSetsQualityFogSoundAndView()
    {
        FreeRide();
        var bike = BikeControl.Instance.transform;
        Do("tap Pause");
        var z = bike.position.z;
        Do("wait 1");
        Assert.True(Shown("PausePage"));
        Assert.Equal(z, bike.position.z);
        Do("choose Quality 1");
        // Quality choice 1 sets quality level 6, and choice 0 sets level 0.
        Assert.Equal(6, QualitySettings.GetQualityLevel());
        Do("choose Quality 0");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Do("switch Fog on");
        Assert.True(RenderSettings.fog);
        Do("switch Fog off");
        Assert.False(RenderSettings.fog);
        Do("tap SoundOff");
        // SoundOff mutes both sound and music and swaps which sound button is shown.
        Assert.True(SoundManager.ismutesound && SoundManager.ismutemusic);
        Assert.True(Shown("SoundOn") && !Shown("SoundOff"));
        Do("tap SoundOn");
        Assert.False(SoundManager.ismutesound || SoundManager.ismutemusic);
        Do("tap Resume", "wait 1");
        Assert.True(Shown("Race") && bike.position.z > z + 10);
        Do("tap View", "wait 1");
        // The View button toggles the camera between about 4 and about 1.6 units above the bike.
        Assert.InRange(Camera.main.transform.position.y - bike.position.y, 3.9f, 4.2f);
        Do("tap View", "wait 1");
        Assert.InRange(Camera.main.transform.position.y - bike.position.y, 1.5f, 1.7f);
    }

    [Fact]
    public void PauseIsNotOfferedInTheTutorial()
    {
        Menu(false);
        Do("tap Start", "wait 3");
        Assert.Equal(GameMode.help, GameManager._mode);
        Assert.False(Shown("Pause"));
        UIHandler.Instance.PauseGame();
        Do("wait 0.1");
        // Even a direct PauseGame call during the tutorial leaves isPause false and keeps the
        // pause page hidden.
        Assert.False(GameManager.isPause || Shown("PausePage"));
    }

    [Fact]
    public void SoundPlaysUntilMutedAndTheMuteCarriesIntoTheRace()
    {
        Menu();
        var sound = SoundManager.obj;
        Assert.True(sound.MUSICSOURCE[0].isPlaying);
        sound.PlaySource1Clip(1, 0);
        sound.PlaySource2Clip(0, 0);
        sound.PlaySource3Clip(4, 0);
        sound.PlaySource4Clip(0, 0);
        Assert.All(new[] { sound.SORUCE1, sound.SOURCE2, sound.SOURCE3, sound.SOURCE4 }, s => Assert.True(s.isPlaying));
        // PlaySource3Clip with clip index 4 puts source3clips[4] on SOURCE3.
        Assert.Same(sound.source3clips[4], sound.SOURCE3.clip);
        Do("tap SoundOff", "tap Start", "tap FreeRide", "tap OneWayDay", "tap Play", "wait 4");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        // The mute set in the menu carries over into the race scene: music does not play there,
        // and the pause page shows the SoundOn button.
        Assert.False(SoundManager.obj.MUSICSOURCE[0].isPlaying);
        Do("tap Pause");
        Assert.True(Shown("SoundOn") && !Shown("SoundOff"));
    }

    [Fact]
    public void MutedSoundManagerLeavesEverySourceSilent()
    {
        Menu();
        Do("tap SoundOff");
        var s = SoundManager.obj;
        var sources = new[] { s.MUSICSOURCE[0], s.SORUCE1, s.SOURCE2, s.SOURCE3, s.SOURCE4 };
        // Every source is stopped first, so any source that plays afterwards was started by one of
        // the calls below.
        foreach (var source in sources)
            source.Stop();
        s.PlayBgM(true);
        s.PlayBgOf(1);
        s.PlaySource1Clip(0, 0);
        s.playButtonSound(0);
        s.PlaySource2Clip(0, 0);
        s.PlaySource3Clip(0, 0);
        s.PlaySource4Clip(0, 0);
        Do("tap Start");
        Assert.All(sources, source => Assert.False(source.isPlaying));
        Do("tap Back", "tap SoundOn");
        // Unmuting starts the music and source 3 again.
        Assert.True(s.MUSICSOURCE[0].isPlaying && s.SOURCE3.isPlaying);
    }

    [Fact]
    public void FourthCrashAfterThreeContinuesOpensTheRetryPageOnce()
    {
        FreeRide();
        Take(1);
        for (int i = 0; i < 3; i++)
        {
            HitTraffic();
            Do("wait 2", "tap Continue", "wait 7");
        }
        HitTraffic();
        Do("wait 1.5");
        // After three continues, the fourth crash goes straight to the retry page and skips the
        // continue page.
        Assert.True(Shown("RetryPage"));
        Assert.False(Shown("ContinuePage"));
        Do("wait 10");
        // Ten seconds on the retry page leave the stored coins at the 1 that was collected.
        Assert.Equal(1, StoreManager.GetCoins());
        Do("tap Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void DifficultyIndexFollowsTheChallengeDifficulty()
    {
        ChallengesHandler.currentChallenge = 3;
        FreeRide();
        var manager = GameManager.Instance;
        // With challenge 3 set before the race, GetDiffultIndex returns 3.
        Assert.Equal(3, manager.GetDiffultIndex);
    }

    [Fact]
    public void ControlTypeChosenInOneRaceIsReadAtTheNextStart()
    {
        FreeRide();
        Assert.False(Shown("left") || Shown("right"));
        Do("tap Pause", "choose Controls 1", "tap Menu");
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "tap Play", "wait 4");
        Assert.True(Shown("left") && Shown("right"));
        Do("tap Pause");
        Assert.Equal(1, Find<Dropdown>("Controls").value);
        Do("choose Controls 0", "tap Resume");
        Assert.False(Shown("left") || Shown("right"));
        // The Controls choice is saved in PlayerPrefs under InputFiledCount and read when the next
        // race starts; 0 hides the left and right buttons.
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.InputFiledCount));
    }
}

public class BikeRulesTests : GameTest
{
    [Fact]
    public void SpeedStaysBetweenMinimumAndBikeMaximum()
    {
        FreeRide();
        var bike = BikeControl.Instance;
        Do("press accelerate", "wait 6");
        // Holding accelerate long enough reaches a cap of exactly 40, and holding brake brings the
        // bike down to a floor of exactly 15.
        Assert.Equal(40f, bike._speed);
        Do("release", "press brake", "wait 6");
        Assert.Equal(15f, bike._speed);
    }

    [Fact]
    public void HardTiltKeepsTheBikeBetweenMinusEightAndEight()
    {
        FreeRide();
        var bike = BikeControl.Instance.transform;
        foreach (var side in new[] { 1, -1 })
        {
            Do("tilt " + side);
            var extreme = 0f;
            for (int i = 0; i < 100; i++)
            {
                Host.Frame();
                Assert.InRange(bike.position.x, -8f, 8f);
                // Keeps the furthest x seen toward the current side. For example, with side -1,
                // extreme -3 and x -5, the result is -1 * max(3, 5) = -5.
                extreme = side * Mathf.Max(side * extreme, side * bike.position.x);
            }
            // The bike must actually reach the edge at 8 or -8, not just stay inside the range.
            Assert.Equal(8f * side, extreme);
        }
    }
}

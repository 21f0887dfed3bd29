using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MendTests : GameTest
{
    static void Challenge()
    {
        Menu();
        Do("tap Start", "tap Challenges", "tap 1", "tap Play", "wait 4");
    }

    [Fact]
    public void RoadThemeSetsTheTrafficBatchInterval()
    {
        FreeRide();
        Assert.Equal(1.1f, TrainsCreator.Instance._interval);
    }

    [Fact]
    public void WorldCurveEasesTowardTheTrackTarget()
    {
        FreeRide();
        Assert.Equal(new Vector4(3, 0, 0, 0), GameManager.Instance.sampleMat.GetVector("_QOffset"));
        Do("press accelerate", "wait 16");
        Assert.True(TrackCreator.Instance.trackLoop >= 3);
        Assert.NotEqual(0, GameManager.Instance.sampleMat.GetVector("_QOffset").y);
    }

    [Fact]
    public void ChallengeTimerStartsTenSecondsAboveItsDuration()
    {
        Challenge();
        var shown = TextOf("ChallengeTimer").Split(':').Select(int.Parse).ToArray();
        Assert.InRange(shown[0] * 60 + shown[1], 61, 70);
    }

    [Fact]
    public void UnlockingEverythingDisablesUnlockAll()
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay");
        Assert.True(Find<Button>("UnlockAll").interactable);
        UpgradeHandler.UnlockAll();
        Assert.False(Find<Button>("UnlockAll").interactable);
    }

    [Fact]
    public void MultiplayerWinShowsThePlayersCash()
    {
        Menu();
        Do("tap Start", "tap Multiplayer", "type Name Bob", "tap OK", "tap Play", "wait 10");
        var finish = GameObject.Find("Finish(Clone)").transform.position.z;
        GameObject.Find("Runner_Main").transform.position = Vector3.forward * (finish + 20);
        Do("wait 2");
        Assert.Equal("YOU WON", TextOf("Result"));
        Assert.Equal("Coins : 500", TextOf("MyCash"));
        Assert.Equal("Coins : 0", TextOf("RivalCash"));
    }

    [Fact]
    public void SpecialSegmentCoinsLandOnThePlacedCopy()
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "seed 7", "tap Play");
        Assert.Equal("Segment7B", TrackCreator.Instance.currentTrack.name);
        var z = GameObject.Find("Runner_Main").transform.position.z;
        var rows = GameObject.FindGameObjectsWithTag("Coin").Where(c => c.transform.position.y > 1.2f).ToList();
        Assert.Equal(24, rows.Count);
        Assert.All(rows, c => Assert.True(c.transform.position.z > z + 500));
    }

    [Fact]
    public void WonChallengeStoresItsReward()
    {
        Challenge();
        Do("wait 4", "press accelerate", "wait 12");
        Assert.True(GameManager.coinsCollected >= 70);
        Assert.Equal(GameManager.coinsCollected, StoreManager.GetCoins());
        Assert.Equal("Cash : " + GameManager.coinsCollected, TextOf("Cash"));
    }

    [Fact]
    public void MenuCoinTextLeavesTheStoreEventWhenTheMenuCloses()
    {
        FreeRide();
        var handlers = typeof(StoreManager).GetField("coinsUpdatedEvent", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Null(handlers.GetValue(null));
    }
}

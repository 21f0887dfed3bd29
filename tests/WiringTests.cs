/*
 * Checks game wiring: traffic timing, the world curve material, coin placement on a seeded
 * segment, and the coin event being emptied when the menu closes.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WiringTests : GameTest
{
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
        // The curve offset starts at (3, 0, 0, 0), and its y is no longer zero once the track has
        // looped at least three times.
        Assert.Equal(new Vector4(3, 0, 0, 0), GameManager.Instance.sampleMat.GetVector("_QOffset"));
        Do("press accelerate", "wait 16");
        Assert.True(TrackCreator.Instance.trackLoop >= 3);
        Assert.NotEqual(0, GameManager.Instance.sampleMat.GetVector("_QOffset").y);
    }

    [Fact]
    public void SpecialSegmentCoinsLandOnThePlacedCopy()
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "seed 7", "tap Play");
        // With seed 7 the first track placed is Segment7B.
        Assert.Equal("Segment7B", TrackCreator.Instance.currentTrack.name);
        var z = GameObject.Find("Runner_Main").transform.position.z;
        var rows = GameObject.FindGameObjectsWithTag("Coin").Where(c => c.transform.position.y > 1.2f).ToList();
        Assert.Equal(24, rows.Count);
        // All 24 coins above 1.2 high lie more than 500 units ahead of the runner, so they sit on
        // the placed copy of the segment.
        Assert.All(rows, c => Assert.True(c.transform.position.z > z + 500));
    }

    [Fact]
    public void MenuCoinTextLeavesTheStoreEventWhenTheMenuCloses()
    {
        FreeRide();
        // Reads the private static event field by reflection; null means no handler is still
        // subscribed.
        var handlers = typeof(StoreManager).GetField("coinsUpdatedEvent", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Null(handlers.GetValue(null));
    }
}

/*
 * Checks that a free ride counts down and then moves the runner forward while the score goes up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FreeRideCountsDownThenRidesForward()
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "tap Play");
        Assert.Equal("HighwayMain1", SceneManager.GetActiveScene().name);
        var seen = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 250; i++)
        {
            Host.Frame();
            var count = TextOf("Countdown");
            // Records each non-empty countdown text once, skipping frames that repeat the last
            // value recorded, so the sequence must be exactly 3, 2, 1, GO.
            if (count != "" && (seen.Count == 0 || seen[seen.Count - 1] != count))
                seen.Add(count);
        }
        Assert.Equal(new[] { "3", "2", "1", "GO" }, seen);
        var z = GameObject.Find("Runner_Main").transform.position.z;
        var score = int.Parse(TextOf("Score"));
        Do("wait 3");
        Assert.True(GameObject.Find("Runner_Main").transform.position.z > z + 10);
        Assert.True(int.Parse(TextOf("Score")) > score);
    }
}

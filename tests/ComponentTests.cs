/*
 * Tests single game components, either by adding them to a new GameObject and stepping the host
 * clock, or by driving the real game through menu taps and waits and then working with the objects
 * it spawned. Small helpers set private fields by reflection, compare floats and vectors within a
 * tolerance, and start a One Way Day free ride from a fixed seed. Each test runs frames with
 * Host.Run or Host.Frame, then checks transforms, counters or UI state against numbers worked out
 * from the component's speed, duration or offset. The frame counts implied by
 * Update1MovesThreeRightPerFrame and the Updates1000 test fit a 0.02 s frame.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : GameTest
{
    /// <summary>
    /// Writes a public or private instance field by its exact name. A wrong name makes GetField
    /// return null, and SetValue then throws, so renaming a component field fails the test loudly.
    /// </summary>
    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    /// <summary>
    /// Each call makes its own GameObject named x, so components added this way never share an
    /// object.
    /// </summary>
    static T Add<T>() where T : Component => new GameObject("x").AddComponent<T>();

    /// <summary>
    /// Inclusive range check. For example, Near(1.5f, v, 0.05f) passes for any v from 1.45 through
    /// 1.55.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>
    /// The tolerance bounds the length of the difference vector, so errors on all three axes count
    /// together. The check is strict, and the failure message shows both vectors.
    /// </summary>
    static void Close(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);

    /// <summary>
    /// Menu taps go from the main menu into a seeded One Way Day ride, then wait the given seconds
    /// before the test looks for spawned clones.
    /// </summary>
    static void Race(int seed, float wait)
    {
        Menu();
        Do("tap Start", "tap FreeRide", "tap OneWayDay", "seed " + seed, "tap Play", "wait " + wait);
    }

    /// <summary>
    /// Read again on each use, so it always gives the bike's current position after frames have
    /// run.
    /// </summary>
    static Transform Bike => GameManager.Instance._bikeControl.transform;

    /// <summary>
    /// Keeps the object's x and y but sets its z to the given distance behind the bike. With the
    /// bike at z 100, Behind(car, 20) gives z 80.
    /// </summary>
    static Vector3 Behind(Transform t, float distance) =>
        new Vector3(t.position.x, t.position.y, Bike.position.z - distance);

    [Fact]
    public void RotatorTurnsAboutItsAxisFiftyTimesSpeedPerSecondUnlessGameDepended()
    {
        var turning = Add<Rotator>();
        var held = Add<Rotator>();
        // Both rotators get the same speed and axis, so gameDepended is the only difference
        // between them.
        foreach (var r in new[] { turning, held })
        {
            r.rotationSpeed = 2;
            Set(r, "Axis", Vector3.up);
        }
        held.gameDepended = true;
        Host.Run(0.5f);
        // Speed 2 for 0.5 s is expected to give 50 degrees about up, which is 50 degrees per
        // second for each unit of speed. The wider tolerance allows for frame stepping.
        Close(new Vector3(0, 50, 0), turning.transform.eulerAngles, 0.05f);
        Close(Vector3.zero, held.transform.eulerAngles);
    }

    [Fact]
    public void LoopScaleYoyosThePickedStoreItemTowardOnePlusItsScaleAndRestoresItWhenHidden()
    {
        Menu();
        Host.Run(0.1f);
        var items = new[] { "Store1", "Store2", "Store3" }.Select(Find<LoopScale>).ToArray();
        // Exactly one of the three store items is expected to have a nonzero scale. Single throws
        // if none or several do.
        var picked = items.Single(i => i.scale != Vector3.zero);
        Assert.Equal(new Vector3(0.2f, 0.2f, 1), picked.scale);
        var peak = Vector3.zero;
        // Over 120 frames the test keeps the largest z scale seen, and the items that were not
        // picked must stay at unit scale the whole time.
        for (int i = 0; i < 120; i++)
        {
            Host.Frame();
            if (picked.transform.localScale.z > peak.z)
                peak = picked.transform.localScale;
            Assert.All(items.Where(x => x != picked), x => Close(Vector3.one, x.transform.localScale));
        }
        // The peak is one plus the picked scale on each axis: (1,1,1) + (0.2,0.2,1) = (1.2,1.2,2).
        Close(new Vector3(1.2f, 1.2f, 2), peak);
        Do("tap Start");
        Assert.Equal(Vector3.one, picked.transform.localScale);
    }

    [Fact]
    public void ScaleTweenPingPongsBetweenUnitAndOnePointTwoScaleEachSecond()
    {
        var s = Add<ScaleTween>();
        // After 1.02 s the first half of the ping-pong has reached 1.2, and one more second brings
        // it back to 1.
        Host.Run(1.02f);
        Close(Vector3.one * 1.2f, s.transform.localScale);
        Host.Run(1);
        Close(Vector3.one, s.transform.localScale);
    }

    [Fact]
    public void ArrowPanelScrollsItsMaterialByTimeTimesSpeedOnOneAxis()
    {
        Menu();
        Do("wait 1");
        var arrow = Find<ArrowPanelAnimation>("ArrowPanel");
        var materials = arrow.GetComponent<Renderer>().materials;
        // At first only material 1 scrolls, along x at 0.5 times Time.time, and material 0 keeps a
        // zero offset.
        Assert.Equal(new Vector2(Time.time * 0.5f, 0), materials[1].mainTextureOffset);
        Assert.Equal(new Vector2(0, 0), materials[0].mainTextureOffset);
        // With front and backward both set, the scroll moves to the y axis and runs negative.
        arrow.front = arrow.backward = true;
        Host.Frame();
        Assert.Equal(new Vector2(0, -Time.time * 0.5f), materials[1].mainTextureOffset);
    }

    [Fact]
    public void ExplosionsLightCurvesPlaysTheCurveOverItsTimeMultiplierOncePerEnable()
    {
        var go = new GameObject("x");
        var light = go.AddComponent<Light>();
        var curves = go.AddComponent<ExplosionsLightCurves>();
        // Intensity is zero before any frame has run.
        Assert.Equal(0, light.intensity);
        curves.GraphTimeMultiplier = 2;
        curves.GraphIntensityMultiplier = 3;
        // Time multiplier 2 stretches the curve over 2 s. At 1 s, halfway through, intensity is
        // expected near 1.5, which is half of the intensity multiplier 3.
        Host.Run(1);
        Near(1.5f, light.intensity, 0.05f);
        Host.Run(1.1f);
        Assert.Equal(3, light.intensity);
        // After 2.1 s the curve has finished at 3 and the component stops writing, so a hand-set
        // value of 7 stays.
        light.intensity = 7;
        Host.Run(0.5f);
        Assert.Equal(7, light.intensity);
        // Disabling and enabling the object restarts the curve, so the next frame gives an
        // intensity near zero.
        go.SetActive(false);
        go.SetActive(true);
        Host.Frame();
        Near(0, light.intensity);
    }

    [Fact]
    public void AutoDestroyDestroysItsObjectAfterItsDuration()
    {
        var destroy = Add<AutoDestroy>();
        Set(destroy, "duration", 1f);
        var go = destroy.gameObject;
        Host.Run(0.9f);
        // Destruction is checked through Unity-style equality, which reports a destroyed object as
        // null. With duration 1 s, the object still exists at 0.9 s and is gone by 1.1 s.
        Assert.True(go != null);
        Host.Run(0.2f);
        Assert.True(go == null);
    }

    [Fact]
    public void DestroyerCountsAVehicleOnceTenBehindAndRemovesWhatFallsFiftyBehind()
    {
        Race(4, 6);
        var gm = GameManager.Instance;
        var car = Find<Destroyer>("Car(Clone)").transform;
        var truck = Find<Destroyer>("Truck(Clone)").transform;
        var shell = truck.GetComponentInChildren<SnakeShell>();
        var coin = Find<Destroyer>("Coin(Clone)").transform;
        int passed = gm.trafficDestroyed;
        // Twenty behind is past the point where a vehicle is counted but short of the point where
        // it is removed. The count therefore rises by one and the car survives.
        car.position = Behind(car, 20);
        Host.Run(0.1f);
        Assert.Equal(passed + 1, gm.trafficDestroyed);
        Assert.True(car != null);
        foreach (var t in new[] { car, truck, coin })
            t.position = Behind(t, 60);
        Host.Frame();
        Assert.True(car == null && truck == null && shell == null && coin == null);
        Assert.Equal(passed + 2, gm.trafficDestroyed);
    }

    [Fact]
    public void BikeWheelsSpinAFifthOfTheRiderSpeedPerFrameExceptWhilePaused()
    {
        FreeRide();
        var wheel = Find<BikeWheel>("FrontWheel").transform;
        var before = wheel.localRotation;
        Host.Frame();
        // The rotation change over one frame, read as Euler angles, is expected to be speed × 0.2
        // about x.
        var turn = (Quaternion.Inverse(before) * wheel.localRotation).eulerAngles;
        Close(new Vector3(GameManager.Instance._bikeControl._speed * 0.2f, 0, 0), turn);
        // While paused, 0.2 s of frames must leave the wheel's rotation unchanged.
        Do("tap Pause");
        before = wheel.localRotation;
        Host.Run(0.2f);
        Close(before.eulerAngles, wheel.localRotation.eulerAngles);
    }

    [Fact]
    public void CamFollowSimpleApproachesPlayerPlusOffsetAtDistancePerSecondWithoutPassingIt()
    {
        var cam = Add<CamFollowSimple>();
        cam.player = new GameObject("p").transform;
        cam.player.position = new Vector3(0, 0, 10);
        cam.offset = new Vector3(0, 0, -4);
        Set(cam, "distance", 5f);
        Host.Frame();
        // The target is player plus offset: (0,0,10) + (0,0,-4) = (0,0,6). One frame moves 0.1
        // toward it, which matches distance 5 per second over a 0.02 s frame.
        Close(new Vector3(0, 0, 0.1f), cam.transform.position);
        Host.Run(2);
        // Two more seconds would carry the camera far past 6, but it is expected to stop exactly
        // on the target.
        Assert.Equal(new Vector3(0, 0, 6), cam.transform.position);
        // An offset z of -2 moves the target to 8, so the next frame steps from 6 to 6.1.
        cam.SetOffsetZ(-2);
        Host.Frame();
        Close(new Vector3(0, 0, 6.1f), cam.transform.position);
    }

    [Fact]
    public void CoinsWithinFiftyAheadMoveOneUnitPerFrameTowardTheBikeWhileMagnetIsOn()
    {
        Race(4, 4);
        var coins = Object.FindObjectsOfType<CoinBehaviour>();
        Transform near = coins[0].transform, far = coins[1].transform;
        // The near coin, 40 ahead, is inside the 50-unit range, and the far coin, 70 ahead, is
        // outside it.
        near.position = new Vector3(4, 1.5f, Bike.position.z + 40);
        far.position = new Vector3(4, 1.5f, Bike.position.z + 70);
        var nearAt = near.position;
        var farAt = far.position;
        Host.Frame();
        // With the magnet off, the coin does not move.
        Assert.Equal(nearAt, near.position);
        GameManager.Instance._bikeControl.EnableMagnet();
        Host.Frame();
        // With the magnet on, the near coin steps exactly one unit along the direction to the
        // bike, while the far coin stays put.
        Close(nearAt + (Bike.position - nearAt).normalized, near.position);
        Assert.Equal(farAt, far.position);
    }

    [Fact]
    public void RendererShadowsOffTurnsOffShadowsOfTheMenuTracksOnly()
    {
        Menu();
        var tracks = GameObject.Find("Tracks").GetComponentsInChildren<MeshRenderer>();
        // The menu's Tracks object holds four mesh renderers. None of them casts or receives
        // shadows, while the bike keeps both settings on.
        Assert.Equal(4, tracks.Length);
        Assert.All(tracks, r => Assert.False(r.receiveShadows));
        Assert.All(tracks, r => Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, r.shadowCastingMode));
        var bike = Find<MeshRenderer>("Bike0");
        Assert.True(bike.receiveShadows);
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.On, bike.shadowCastingMode);
    }

    [Fact]
    public void SnakeTruckChainsItsShellsFourApartAndCanBeMovedToLayerTenOrHidden()
    {
        Race(4, 6);
        var snake = Object.FindObjectsOfType<SnakeControler>()[0];
        var shells = snake.GetComponentsInChildren<SnakeShell>();
        Assert.Equal(snake.totalShells, shells.Length);
        // The truck carries 5 to 7 shells, and the count must match totalShells.
        Assert.InRange(shells.Length, 5, 7);
        var ahead = snake.transform;
        for (int i = 0; i < shells.Length; i++)
        {
            // The first half, by integer division, are trailers and the rest are containers. With
            // 5 shells, 5/2 = 2 trailers come first, then 3 containers.
            Assert.Equal(i < shells.Length / 2 ? "Trailer(Clone)" : "Container(Clone)", shells[i].name);
            // Each shell's parent field points to the object ahead of it (the truck for the first
            // shell), its _root points to the truck, and it sits 4 units further along +z.
            Assert.Same(ahead, shells[i].parent);
            Assert.Same(snake.transform, shells[i]._root);
            Close(ahead.position + Vector3.forward * 4, shells[i].transform.position);
            ahead = shells[i].transform;
        }
        snake.SetToIgnoreLayer();
        Assert.All(snake.GetComponentsInChildren<Transform>(), t => Assert.Equal(10, t.gameObject.layer));
        // With Destroyable cleared, DestroyMe only deactivates the truck, so the object still
        // exists.
        Set(snake, "Destroyable", false);
        snake.DestroyMe();
        Host.Frame();
        Assert.True(snake != null);
        Assert.False(snake.gameObject.activeSelf);
    }

    [Fact]
    public void ParkedVanPlacesListedCollectablesAtItsPointsAndBoostersAtItsPowerupPointsUnlessBoosted()
    {
        FreeRide("TwoWayDay");
        Do("wait 2");
        var van = Object.FindObjectsOfType<StaticTrafficObject>()[0];
        var points = new[] { "Point1", "Point2" }.Select(n => van.transform.Find(n).position).ToArray();
        var powerups = new[] { "PowerupPoint1", "PowerupPoint2" }.Select(n => van.transform.Find(n).position).ToArray();
        // Counts transforms that have one of the given names and stand exactly on one of the given
        // spots.
        System.Func<Vector3[], string[], int> at = (spots, names) => Object.FindObjectsOfType<Transform>()
            .Count(t => names.Contains(t.name) && spots.Any(p => p == t.position));
        var pickups = new[] { "Fuel(Clone)", "Canister(Clone)" };
        var boosts = new[] { "Booster(Clone)", "Magnet(Clone)", "X2(Clone)" };
        // With no collectables listed, nothing is placed on the van's points.
        van.AddCollectable();
        Assert.Equal(0, at(points, pickups));
        // Listing index 1 makes the next AddCollectable place one Canister on a point.
        ChallengesHandler.Instance.currentCollectables.Add(1);
        van.AddCollectable();
        Assert.Equal(1, at(points, new[] { "Canister(Clone)" }));
        van.AddBooster();
        Assert.Equal(1, at(powerups, boosts));
        // Once the booster is active, a second AddBooster adds nothing, so the count stays at one.
        GameManager.Instance._bikeControl.EnableBooster();
        van.AddBooster();
        Assert.Equal(1, at(powerups, boosts));
    }

    [Fact]
    public void SpecialTrackLaysThreeRowsOfEightCoinsFromItsStartPoint()
    {
        Race(4, 4);
        var coins = Object.FindObjectsOfType<CoinBehaviour>().Select(c => c.transform.position).ToList();
        Assert.Equal(24, coins.Count);
        var start = Object.FindObjectsOfType<SpecialTrack>().Select(s => s.transform.Find("CoinStart").position)
            .Single(p => p.z == coins.Min(c => c.z));
        // Each lane holds eight coins at height 1.5, spaced 6 apart. The centre lane runs from
        // start z 0 to 42, the x -4 lane from z 102 (6×17) to 144, and the x 4 lane from z 174
        // (6×29) to 216, giving the 24 coins counted above.
        for (int a = 0; a < 8; a++)
            foreach (var row in new[] { new Vector3(0, 1.5f, 6 * a), new Vector3(-4, 1.5f, 6 * (a + 17)), new Vector3(4, 1.5f, 6 * (a + 29)) })
                Assert.Contains(coins, c => (c - (start + row)).magnitude < 0.01f);
    }

    [Fact]
    public void SpecialTextIngameHidesAndClearsTheAnimatedTexts()
    {
        FreeRide();
        UIHandler.Instance.ShowTimeAdded(5);
        UIHandler.Instance.ShowOvertakeTxt();
        Assert.Equal("+5 Sec", TextOf("TimeAdded"));
        Assert.StartsWith("+", TextOf("OvertakeBonus"));
        Find<SpecialTextIngame>("TimeAdded").HideTextAnim();
        Find<SpecialTextIngame>("OvertakeBonus").HideTextAnim2();
        // Hiding clears both texts to empty and disables their animators.
        foreach (var name in new[] { "TimeAdded", "OvertakeBonus" })
        {
            Assert.Equal("", TextOf(name));
            Assert.False(Find<Animator>(name).enabled);
        }
    }

    [Fact]
    public void BikeCharecterSlideFinishedEndsTheSlideAndRestoresTheView()
    {
        FreeRide();
        var bike = GameManager.Instance._bikeControl;
        bike.SlidePlayer();
        bike.isJumping = true;
        // Sliding lowers SmoothFollow's damp y to 1.5. SlideFinished clears sliding and jumping
        // and restores 1.62.
        Assert.Equal(1.5f, SmoothFollow.Instance.damp.y);
        Find<BikeCharecter>("Runner_Main").SlideFinished();
        Assert.False(bike.isSliding);
        Assert.False(bike.isJumping);
        Assert.Equal(1.62f, SmoothFollow.Instance.damp.y);
    }

    [Fact]
    public void JumpEndedEventRestoresTheStartSpeedWhenTheAnimatorLeavesTheJumpState()
    {
        FreeRide();
        var bike = GameManager.Instance._bikeControl;
        bike._speed = 30;
        // Called through the StateMachineBehaviour base type, so the override runs. A speed of 30
        // is expected to drop back to 15.
        StateMachineBehaviour jump = new JumpEndedEvent();
        jump.OnStateExit(bike._playerAnimator, new AnimatorStateInfo(), 0);
        Assert.Equal(15, bike._speed);
    }

    [Fact]
    public void TrainTestDrivesItsWheelsAndPutsEachVisualAtItsWheelPose()
    {
        var train = Add<TrainTest>();
        var wheel = new GameObject("w").AddComponent<WheelCollider>();
        wheel.transform.position = new Vector3(1, 2, 3);
        wheel.transform.rotation = Quaternion.Euler(0, 30, 0);
        var visual = new GameObject("v").transform;
        Set(train, "_wheels", new[] { wheel });
        Set(train, "wheelVisuals", new[] { visual });
        // One frame sets motor torque 10 and copies the wheel's world pose, position (1,2,3) and
        // 30 degrees about y, onto its visual.
        Host.Frame();
        Assert.Equal(10, wheel.motorTorque);
        Assert.Equal(new Vector3(1, 2, 3), visual.position);
        Close(new Vector3(0, 30, 0), visual.eulerAngles);
    }

    [Fact]
    public void TrainBehaviour2AddsSpeedAlongItsForwardToTheBodyEachFrame()
    {
        var go = new GameObject("x");
        // A 90-degree turn about y makes forward point along +x. The expected velocity of 5 along
        // x builds up from speed 0.5 over the 0.2 s run.
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        var train = go.AddComponent<TrainBehaviour2>();
        Set(train, "_body", go.AddComponent<Rigidbody>());
        Set(train, "speed", 0.5f);
        Host.Run(0.2f);
        Close(new Vector3(5, 0, 0), go.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Updates1000MovesAThousandNewObjectsTwoRightPerFrame()
    {
        Add<Updates1000>();
        Host.Run(0.06f);
        // 0.06 s is three frames, and moving 2 per frame gives x 6 for each of the 1000 created
        // objects.
        Assert.Equal(1000, Object.FindObjectsOfType<Transform>().Count(t => t.name == "New Game Object" && t.position == new Vector3(6, 0, 0)));
    }

    [Fact]
    public void Update1MovesThreeRightPerFrame()
    {
        var mover = Add<update1>();
        Host.Run(0.1f);
        // 0.1 s is five frames, and 5 × 3 = 15.
        Assert.Equal(new Vector3(15, 0, 0), mover.transform.position);
    }

    [Fact]
    public void TestScriptJumpsItsObjectToZThreeAfterTwoSeconds()
    {
        var script = Add<TestScript>();
        var obj = new GameObject("o").transform;
        obj.position = new Vector3(1, 0, 0);
        Set(script, "obj1", obj);
        Host.Run(1.9f);
        // Before 2 s the object has not moved, mid-jump it is above y 3, and it finally lands at
        // (0,0,3) with x reset to 0.
        Assert.Equal(new Vector3(1, 0, 0), obj.position);
        Host.Run(0.6f);
        Assert.True(obj.position.y > 3);
        Host.Run(0.7f);
        Assert.Equal(new Vector3(0, 0, 3), obj.position);
    }

    [Fact]
    public void CollectableIndexPicksTheIconOfAPickedUpCanister()
    {
        FreeRide();
        var sprites = (Sprite[])typeof(UIHandler).GetField("collectableSprites", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UIHandler.Instance);
        // A canister spawned 3 units ahead of the bike is expected to be picked up within 0.5 s.
        // The pickup destroys it and sets the first CoinPos child's image to collectable sprite 1.
        var canister = Object.Instantiate(TrainsCreator.Instance.AllCollectables[1], Bike.position + Vector3.forward * 3, Quaternion.identity);
        Host.Run(0.5f);
        Assert.True(canister == null);
        Assert.Same(sprites[1], GameObject.Find("CoinPos").transform.GetChild(0).GetComponent<Image>().sprite);
    }
}

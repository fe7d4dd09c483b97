/*
 * Plays the exhibit's scenes and components through simulated time, input and animator callbacks.
 * The tests cover the boot countdown, idle and interaction detection on the shoe, drag and touch
 * rotation, the rotation linker, three game directors and the hotspot state behaviours, and end
 * with IMU lines from a board placing a tracker. Scene-based tests load a named scene and fetch
 * components by object name, while the rest build minimal objects by hand, with GuideScene
 * assembling a shared rig for the two GameDirector tests. Animator state behaviours are driven by
 * calling OnStateEnter or OnStateExit directly with a default state info.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Uduino;
using Xunit;

public class ExhibitTests
{
    [Fact]
    public void BootCountsDownToTheMainSceneAndTheSKeyOpensSetup()
    {
        Play.Scene("Boot");
        // The switch to MainScene must come after 2.9 s and by 3.1 s, with the countdown reading
        // "1.0" just before it.
        Program.Wait(2.9f);
        Assert.Equal("1.0", Program.Find<UnityEngine.UI.Text>("Countdown").text);
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);
        Program.Wait(0.2f);
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

        // Reloading Boot restarts the countdown, so the S key is pressed before any switch can
        // happen.
        Play.Scene("Boot");
        Program.Run("key S");
        Assert.Equal("SetupScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void IdleDetectionFindsAVisitorLosesThemOnAStillCheckAndGoesIdle()
    {
        Play.Scene("MainScene");
        IdleDetection idle = Program.Find<IdleDetection>("Shoe");
        // Dragging marks a visitor. One still second clears userDetected while systemIdle stays
        // false, and only five more seconds make the system idle.
        Program.Drag(40f, 0f, 1.5f);
        Assert.True(idle.userDetected);
        Program.Wait(1f);
        Assert.False(idle.userDetected);
        Assert.False(idle.systemIdle);
        Program.Wait(5f);
        Assert.True(idle.systemIdle);
    }

    [Fact]
    public void HasInteractedComparesTheTurnWithTheScenesThreshold()
    {
        Play.Scene("MainScene");
        HasInteracted interacted = Program.Find<HasInteracted>("Shoe");
        Play.Frames(2);
        // A 0.5° turn leaves the flag false and a 2° turn sets it, so the scene's threshold lies
        // between the two; a still second clears the flag again.
        interacted.transform.Rotate(Vector3.up, 0.5f, Space.World);
        Play.Frames(2);
        Assert.False(interacted.ProbablyInteracted);
        interacted.transform.Rotate(Vector3.up, 2f, Space.World);
        Play.Frames(2);
        Assert.True(interacted.ProbablyInteracted);
        Program.Wait(1f);
        Assert.False(interacted.ProbablyInteracted);
    }

    [Fact]
    public void TouchRotateObjectTurnsTheShoeByMouseDragAndByAMovedTouch()
    {
        Play.Scene("MainScene");
        Transform shoe = Program.Find<TouchRotateObject>("Shoe").transform;
        Program.Drag(30f, 0f, 0.5f);
        // The yaw is compared to one decimal. localEulerAngles reports 0 to 360, so a turn to −50°
        // reads as 310.
        Assert.Equal(310f, shoe.localEulerAngles.y, 1);

        shoe.rotation = Quaternion.identity;
        // One Moved frame and one Began frame, both with a 6-pixel vertical delta, together leave
        // the pitch at 10°. Clearing the touches keeps them out of later frames.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0f, 6f) });
        Play.Frames(1);
        Input.SetTouches(new Touch { phase = TouchPhase.Began, deltaPosition = new Vector2(0f, 6f) });
        Play.Frames(1);
        Input.SetTouches();
        Assert.Equal(10f, shoe.localEulerAngles.x, 1);
    }

    [Fact]
    public void RotationLinkerFollowsRestsAtTheCapturedRotationAndFollowsAgain()
    {
        Play.EmptyScene();
        Transform target = new GameObject("Turntable").transform;
        Rotation_Linker linker = new GameObject("Shoe").AddComponent<Rotation_Linker>();
        linker.target = target;
        // The target holds 30° for 2.1 s before turning to 90°, and three seconds later the linker
        // must be within 1° of it.
        target.rotation = Quaternion.Euler(0f, 30f, 0f);
        Program.Wait(2.1f);
        target.rotation = Quaternion.Euler(0f, 90f, 0f);
        Program.Wait(3f);
        Assert.True(Quaternion.Angle(linker.transform.rotation, target.rotation) < 1f);

        // ResetAndHold does not finish at once. Half a second later the linker is reset at the 30°
        // the target held first, not at the current 90°. Three seconds after that it is no longer
        // at rest and is within 5° of the target.
        linker.ResetAndHold(1f);
        Assert.False(linker.IsReset);
        Program.Wait(0.5f);
        Assert.True(linker.IsReset);
        Assert.True(Quaternion.Angle(linker.transform.rotation, Quaternion.Euler(0f, 30f, 0f)) < 0.01f);
        Program.Wait(3f);
        Assert.False(linker.isAtRest);
        Assert.True(Quaternion.Angle(linker.transform.rotation, target.rotation) < 5f);
    }

    [Fact]
    public void GameDirectorTwoPlaysTheHeldHotspotThenTurnedOffOnesThenTheEndVideo()
    {
        Play.Scene("MainScene");
        // A 60 s timeout keeps idle detection from resetting the director during the long
        // sequence.
        Program.Find<IdleDetection>("Shoe").idleTimeout = 60f;
        GameDirectorTwo director = Program.Find<GameDirectorTwo>("GameDirector");
        HotSpot[] hotspots = director.hotspotObjects.Select(o => o.GetComponent<HotSpot>()).ToArray();

        // The drag starts the experience, but the hotspots appear only later, all of them within
        // three seconds.
        Program.Drag(10f, 0f, 1.2f);
        Assert.True(director.StartExperience);
        Assert.False(hotspots[0].isSpawned);
        Program.Wait(3f);
        Assert.All(hotspots, h => Assert.True(h.isSpawned));
        // With no pick, two seconds later the Hyperzone hotspot plays with its tick and both hyper
        // flags set. Five seconds after that, the UI flag clears and the selection reads "Played".
        Program.Wait(2f);
        Assert.True(director.hotspotTicks[0].activeSelf);
        Assert.True(director.UiAnimation.GetBool("UIHyper"));
        Assert.True(director.MeshAnimtion.GetBool("XrayHyper"));
        Assert.Equal("Hyperzone", director.currentSelectedHotspot);
        Program.Wait(5f);
        Assert.False(director.UiAnimation.GetBool("UIHyper"));
        Assert.Equal("Played", director.currentSelectedHotspot);
        Program.Wait(3f);

        for (int i = 1; i < 4; i++)
        {
            Animator animator = hotspots[i].GetComponent<Animator>();
            // Ending each remaining hotspot's used state by hand hides that hotspot at once, and
            // two frames later its tick and X-ray flag are on. The empty first name only pads
            // index 0, which the loop skips.
            animator.GetBehaviour<HotspotUsedScript>().OnStateExit(animator, default, 0);
            Assert.False(hotspots[i].gameObject.activeSelf);
            Play.Frames(2);
            Assert.True(director.hotspotTicks[i].activeSelf);
            Assert.True(director.MeshAnimtion.GetBool(new[] { "", "XrayStrike", "XrayRods", "XrayLockup" }[i]));
            Program.Wait(8.2f);
        }
        // After all four are played, the end video runs, the experience stops, every hotspot is
        // back and every tick is off; ten seconds later the video is gone.
        Assert.True(director.VideoAnimation.GetBool("PlayVideo"));
        Assert.True(director.endVideo.activeSelf);
        Assert.False(director.StartExperience);
        Assert.All(director.hotspotObjects, o => Assert.True(o.activeSelf));
        Assert.All(director.hotspotTicks, o => Assert.False(o.activeSelf));
        Program.Wait(10f);
        Assert.False(director.VideoAnimation.GetBool("PlayVideo"));
        Assert.False(director.endVideo.activeSelf);
    }

    [Fact]
    public void GameDirectorTwoResetsWhenTheShoeStaysStillEvenMidSequence()
    {
        Play.Scene("MainScene");
        // A 7 s timeout fires while the first hotspot is still running. After the 1.2 s drag, 8 s
        // of stillness clears the hotspots, the experience and the UI flags.
        Program.Find<IdleDetection>("Shoe").idleTimeout = 7f;
        GameDirectorTwo director = Program.Find<GameDirectorTwo>("GameDirector");
        HotSpot hotspot = director.hotspotObjects[0].GetComponent<HotSpot>();
        Program.Drag(10f, 0f, 1.2f);
        Program.Wait(3f);
        Assert.True(hotspot.isSpawned);
        Program.Wait(2f);
        Assert.True(director.UiAnimation.GetBool("UIHyper"));
        Program.Wait(3f);
        Assert.False(hotspot.isSpawned);
        Assert.False(director.StartExperience);
        Assert.False(director.UiAnimation.GetBool("UserFound"));
        Assert.False(director.UiAnimation.GetBool("UIHyper"));

        // The next visitor's session starts clean: the stopped sequence does not finish into it.
        Program.Drag(10f, 0f, 1.2f);
        // After a fresh drag the hotspots spawn again and the played count starts from 0.
        Program.Wait(3f);
        Assert.True(hotspot.isSpawned);
        Assert.Equal(0, director.totalHotspotsPlayed);
    }

    // A shoe that follows a turntable, two hotspots on its front and back, and a sensor that the
    // visitor turns.
    private static (GameDirector director, Transform sensor, Transform turntable) GuideScene(bool guideMode)
    {
        Play.EmptyScene();
        // The camera sits at z = −2 and looks along +z, so the front feature at local z −1 faces
        // it and the back one at +1 faces away until the turntable turns 180°.
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -2f);
        Transform turntable = new GameObject("Turntable").transform;
        Rotation_Linker shoe = new GameObject("Shoe").AddComponent<Rotation_Linker>();
        shoe.target = turntable;
        // The visitor's turning is read from this separate sensor transform, which carries the
        // IdleDetection, while the shoe only follows the turntable.
        Transform sensor = new GameObject("Sensor").transform;

        GameObject directorObject = new GameObject("Director");
        // The object stays inactive while the director's fields are set, so its Awake and OnEnable
        // run only at SetActive(true), after everything is assigned.
        directorObject.SetActive(false);
        GameDirector director = directorObject.AddComponent<GameDirector>();
        director.guideMode = guideMode;
        director.idleDetection = sensor.gameObject.AddComponent<IdleDetection>();
        director.UIAnimation = new GameObject("UI").AddComponent<Animator>();
        director.MeshAnimation = new GameObject("Mesh").AddComponent<Animator>();
        director.shoeRotation = shoe;
        foreach (string name in new[] { "Front", "Back" })
        {
            Transform feature = new GameObject(name).transform;
            feature.SetParent(shoe.transform);
            feature.localPosition = new Vector3(0f, 0f, name == "Front" ? -1f : 1f);
            UITrackWorldObject hotspot = new GameObject(name + "Hotspot").AddComponent<UITrackWorldObject>();
            hotspot.gameObject.AddComponent<Animator>();
            hotspot.worldObject = feature;
            // Each hotspot names its own UI and mesh triggers, UIFront and MeshFront or UIBack and
            // MeshBack, which the tests then read as animator bools.
            director.hotspots.Add(new HotspotTrigger { hotspot = hotspot, uiTriggerName = "UI" + name, meshTriggerName = "Mesh" + name });
        }
        directorObject.SetActive(true);
        return (director, sensor, turntable);
    }

    [Fact]
    public void GameDirectorGuidesTheVisitorThroughTheHotspotsOneAtATime()
    {
        var (director, sensor, turntable) = GuideScene(true);
        UITrackWorldObject front = director.hotspots[0].hotspot;
        UITrackWorldObject back = director.hotspots[1].hotspot;
        // Entering the ready state by hand begins the session. After four seconds, 3.5 s of
        // turning the sensor at 2° a frame brings up only the front hotspot, fading in.
        new ReadyStateBehaviour().OnStateEnter(director.UIAnimation, default, 0);
        Program.Wait(4f);
        Play.Turn(sensor, 3.5f);
        Assert.True(front.gameObject.activeSelf);
        Assert.False(back.gameObject.activeSelf);
        Assert.True(front.GetComponent<Animator>().GetBool("FadeIn"));

        // Once the front is selected, the next frame still shows no reset and no UI trigger. Half
        // a second later the shoe is at rest with both Front flags set, and 1.6 s on the front
        // hides and the back shows.
        Play.Until(() => front.hasSelected, 1.5f);
        Play.Frames(1);
        Assert.False(director.shoeRotation.IsReset);
        Assert.False(director.UIAnimation.GetBool("UIFront"));
        Program.Wait(0.5f);
        Assert.True(director.shoeRotation.isAtRest);
        Assert.True(director.UIAnimation.GetBool("UIFront"));
        Assert.True(director.MeshAnimation.GetBool("MeshFront"));
        Program.Wait(1.6f);
        Assert.False(front.gameObject.activeSelf);
        Assert.True(back.gameObject.activeSelf);

        // A 180° turntable turn brings the back feature to the camera. The director must end
        // within ten seconds, having played the back and cleared UserDetected.
        turntable.rotation = Quaternion.Euler(0f, 180f, 0f);
        Play.Until(() => director.ended, 10f);
        Assert.True(director.MeshAnimation.GetBool("MeshBack"));
        Assert.False(back.gameObject.activeSelf);
        Assert.False(director.UIAnimation.GetBool("UserDetected"));
    }

    [Fact]
    public void GameDirectorExploreModeShowsOnlyTheChosenHotspotThenBringsTheOthersBack()
    {
        var (director, sensor, _) = GuideScene(false);
        UITrackWorldObject front = director.hotspots[0].hotspot;
        UITrackWorldObject back = director.hotspots[1].hotspot;
        // In explore mode both hotspots show before any turn. Turning picks the front, hides the
        // back and sets the Front flags at once; the front fades out two seconds later and the
        // back returns a second after that.
        Program.Wait(4f);
        Assert.True(back.gameObject.activeSelf);
        Play.Turn(sensor, 3.5f);
        Assert.False(back.gameObject.activeSelf);
        Assert.True(front.gameObject.activeSelf);
        Assert.True(director.UIAnimation.GetBool("UIFront"));
        Assert.True(director.MeshAnimation.GetBool("MeshFront"));
        Program.Wait(2f);
        Assert.True(front.GetComponent<Animator>().GetBool("FadeOut"));
        Program.Wait(1f);
        Assert.False(front.gameObject.activeSelf);
        Assert.True(back.gameObject.activeSelf);
    }

    [Fact]
    public void VeldazaDirectorHoldsAFeatureThenMarksItPlayedAndResetsAfterFourTicks()
    {
        Play.EmptyScene();
        Veldaza_GameDirector director = new GameObject("Director").AddComponent<Veldaza_GameDirector>();
        director.HotSpotManager = director.gameObject.AddComponent<HotSpotManagerTalrotec>();
        director.UiAnimation = new GameObject("UI").AddComponent<Animator>();
        director.MeshAnimtion = new GameObject("Mesh").AddComponent<Animator>();
        director.endVideo = new GameObject("EndVideo");
        director.endVideo.SetActive(false);
        GameObject[] ticks = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            ticks[i] = new GameObject("Tick" + i);
            ticks[i].SetActive(false);
        }
        director.hyperzonetick = ticks[0];
        director.striketick = ticks[1];
        director.rodstick = ticks[2];
        director.locktick = ticks[3];
        // TimeInXray of 1 s is why the 1.1 s waits below find each feature finished.
        director.TimeInXray = 1f;
        Play.Frames(1);

        director.Strike = true;
        Play.Frames(1);
        Assert.True(director.striketick.activeSelf);
        Assert.True(director.UiAnimation.GetBool("UIStrike"));
        Assert.True(director.MeshAnimtion.GetBool("XrayStrike"));
        Program.Wait(1.1f);
        Assert.False(director.UiAnimation.GetBool("UIStrike"));
        Assert.False(director.Strike);
        Assert.Equal("Played", director.HotSpotManager.currentselectedHotspot);

        // Ticks 0 and 2 are set by hand so that, with Strike's tick and the one Lightlock adds,
        // all four are on. ResetApp then comes only after the Lightlock hold and clears every
        // tick.
        ticks[0].SetActive(true);
        ticks[2].SetActive(true);
        director.Lightlock = true;
        Play.Frames(1);
        Assert.False(director.ResetApp);
        Program.Wait(1.1f);
        Assert.True(director.ResetApp);
        Assert.All(ticks, t => Assert.False(t.activeSelf));

        director.endApp = true;
        Play.Frames(1);
        Assert.True(director.endVideo.activeSelf);
    }

    [Fact]
    public void SpawnHotspotShowsOnEnterAndHidesOnExitOnlyWhenAsked()
    {
        Play.EmptyScene();
        Animator animator = new GameObject("Hotspot").AddComponent<Animator>();
        GameObject marker = new GameObject("Marker");
        marker.SetActive(false);
        SpawnHotspot spawn = new SpawnHotspot { hotspotObject = marker };
        // The marker shows on enter, and exit hides it only once disableOnExit is set.
        spawn.OnStateEnter(animator, default, 0);
        Assert.True(marker.activeSelf);
        spawn.OnStateExit(animator, default, 0);
        Assert.True(marker.activeSelf);
        spawn.disableOnExit = true;
        spawn.OnStateExit(animator, default, 0);
        Assert.False(marker.activeSelf);
    }

    [Fact]
    public void HotspotUsedHidesTheNamedChildAndIgnoresAMissingName()
    {
        Play.EmptyScene();
        Animator animator = new GameObject("Hotspot").AddComponent<Animator>();
        GameObject glow = new GameObject("Glow");
        glow.transform.SetParent(animator.transform);
        // A name with no matching child changes nothing, while the child named Glow is
        // deactivated.
        new HotspotUsed { objectNameToDisable = "Missing" }.OnStateExit(animator, default, 0);
        Assert.True(glow.activeSelf);
        new HotspotUsed { objectNameToDisable = "Glow" }.OnStateExit(animator, default, 0);
        Assert.False(glow.activeSelf);
    }

    [Fact]
    public void ToggleGameObjectFlipsTheObjectOnItsKey()
    {
        Play.EmptyScene();
        GameObject panel = new GameObject("Panel");
        new GameObject("Toggle").AddComponent<ToggleGameObject>().objectToToggle = panel;
        // Space flips the panel each time while S leaves it alone, so the second Space brings it
        // back on.
        Program.Run("key Space");
        Assert.False(panel.activeSelf);
        Program.Run("key S");
        Assert.False(panel.activeSelf);
        Program.Run("key Space");
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void ImuValuesFromTheBoardPlaceTheDegreeTracker()
    {
        var (_, board) = Play.Board();
        ReceiveIMUValues imu = new GameObject("IMU").AddComponent<ReceiveIMUValues>();
        DegreeTracker tracker = new GameObject("Tracker").AddComponent<DegreeTracker>();
        tracker.imuReceiver = imu;
        tracker.trackTarget = imu.transform;
        // Two frames after "0/270/0", RawRotation's y is 270 and the tracker sits at x = −480.
        board.SendLine("0/270/0");
        Play.Frames(2);
        Assert.Equal(270f, imu.RawRotation.y);
        Assert.Equal(-480f, tracker.transform.position.x);

        // A line with two parts and one with non-numeric parts are both dropped, and the last
        // rotation is kept.
        board.SendLine("12/34");
        board.SendLine("a/b/c");
        Play.Frames(2);
        Assert.Equal(new Vector3(0f, 270f, 0f), imu.RawRotation);
    }
}

/*
 * These tests build a race scene with RaceScene, move time forward with EngineLoop.Step or the
 * Play helpers, and check the bats' transforms, cameras, scanners, UI texts and the shared
 * singletons. Input names end in a zero-based player index, so "Horizontal0" steers the bat with
 * playerNum 1. Input values are kept in static dictionaries until they are set again, so each test
 * sets a pressed input back to 0 once it has served its purpose. Play.Race appears to return a
 * scene whose countdown is already over, while RaceScene.Build returns one that has not yet been
 * stepped.
 */
using System.Linq;
using Data;
using Race;
using UnityEngine;
using Xunit;

/// <summary>Split screen, countdown, flight, sonar, light filter and placement.</summary>
public class FlightTest
{
    /// <summary>
    /// Each row lists x, y, width and height for each player in playerNum order. With four players,
    /// player 1 is top-left at (0, .5) and player 4 is bottom-right at (.5, 0). With three players,
    /// player 1 takes the whole left half and players 2 and 3 share the right half, top then
    /// bottom.
    /// </summary>
    [Theory]
    [InlineData(1, new[] { 0f, 0, 1, 1 })]
    [InlineData(2, new[] { 0f, 0, .5f, 1, .5f, 0, .5f, 1 })]
    [InlineData(3, new[] { 0f, 0, .5f, 1, .5f, .5f, .5f, .5f, .5f, 0, .5f, .5f })]
    [InlineData(4, new[] { 0f, .5f, .5f, .5f, .5f, .5f, .5f, .5f, 0, 0, .5f, .5f, .5f, 0, .5f, .5f })]
    public void EachPlayerGetsARaceSetOnItsLayerAndItsPartOfTheScreen(int players, float[] rects)
    {
        var scene = RaceScene.Build(players);
        EngineLoop.Step();

        var bats = scene.Manager.RacingBats;
        Assert.Equal(players, bats.Count);
        // The two lists must be separate objects holding the same bats, so that taking a finisher
        // out of UnfinishedBats leaves RacingBats whole.
        Assert.NotSame(bats, scene.Manager.UnfinishedBats);
        Assert.Equal(bats.OrderBy(b => b.playerNum), scene.Manager.UnfinishedBats.OrderBy(b => b.playerNum));
        for (int i = 0; i < players; i++)
        {
            var bat = bats[i];
            Assert.Equal(i + 1, bat.playerNum);
            // "Cull n" is not among the built-in names, so this passes only if the project's
            // layers were written into LayerMask.Names; an unset layer reads as "".
            Assert.Equal("Cull " + (i + 1), LayerMask.LayerToName(bat.Batcam.layer));
            Assert.Equal("UI", LayerMask.LayerToName(bat.BatUI.gameObject.layer));
            Assert.Equal(PersistentDictionary.Instance.PlayerDictionary[i].Color, bat.PlayerLightColor.color);
            var scanner = bat.Batcam.GetComponent<ScannerEffect>();
            Assert.Same(scene.Multiplayer.ScannerOrigins[i], scanner.ScannerOrigin);
            Assert.Same(scene.Multiplayer.ScannerMaterial[i], scanner.EffectMaterial);
            Assert.Equal("Lightsource " + (i + 1), scanner.LightSource);
            var camera = bat.Batcam.GetComponent<Camera>();
            // Skip(4 * i).Take(4) picks player i's four values. With two players and i = 1, that
            // gives .5, 0, .5, 1, the right half of the screen.
            Assert.Equal(rects.Skip(4 * i).Take(4), new[] { camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height });
            // The child camera at index 0 must cover the same part of the screen as the bat's
            // camera.
            Assert.Equal(camera.rect, camera.transform.GetChild(0).GetComponent<Camera>().rect);
        }
    }

    [Fact]
    public void TestingPlacesOneFullScreenSetAsPlayerOne()
    {
        var scene = RaceScene.Build(3);
        // Testing is set before the first step, so it is already in place when the scene first
        // updates.
        scene.Multiplayer.Testing = true;
        EngineLoop.Step();

        var bat = Assert.Single(scene.Manager.RacingBats);
        Assert.Equal(1, bat.playerNum);
        Assert.Equal("Cull 1", LayerMask.LayerToName(bat.gameObject.layer));
        Assert.Equal(new Rect(0, 0, 1, 1), bat.Batcam.GetComponent<Camera>().rect);
        Assert.Same(scene.Multiplayer.ScannerOrigins[0], bat.Batcam.GetComponent<ScannerEffect>().ScannerOrigin);
    }

    [Fact]
    public void NoBatMovesUntilTheCountdownEnds()
    {
        var scene = RaceScene.Build(4);
        // The countdown ends between 5.4 and 5.6 seconds. Every bat is still at z 0 before that
        // point and has moved forward just after it.
        Play.Seconds(5.4f);
        Assert.All(scene.Manager.RacingBats, b => Assert.Equal(0, b.transform.position.z));

        Play.Seconds(0.2f);
        Assert.All(scene.Manager.RacingBats, b => Assert.True(b.transform.position.z > 0));
    }

    [Fact]
    public void BrakeSlowsTheBatAndReleasingBringsItBackToEight()
    {
        var bat = Play.Race(1).Manager.RacingBats[0];
        Input.Set("Brake0", 1);
        Play.Seconds(2);
        // With the brake held, the speed halves every 2 seconds: 8, then 4, then 2, to within 0.1.
        // Once the brake is released, the speed returns to exactly 8 within 4 seconds.
        Assert.Equal(4, bat.moveSpeed, 0.1);
        Play.Seconds(2);
        Assert.Equal(2, bat.moveSpeed, 0.1);

        Input.Set("Brake0", 0);
        Play.Seconds(4);
        Assert.Equal(8, bat.moveSpeed);
    }

    [Fact]
    public void StickTurnsAndBanksTheBatAndTurningPastNinetyDegreesWarnsOfTheWrongWay()
    {
        var bat = Play.Race(1).Manager.RacingBats[0];
        Input.Set("Horizontal0", 1);
        Play.Seconds(1);
        var euler = bat.transform.rotation.eulerAngles;
        // After one second of full right stick, the yaw is about 50° and the roll is about -15°;
        // eulerAngles keeps angles in [0, 360), so that roll reads as 345.
        Assert.InRange(euler.y, 48, 53);
        Assert.InRange(euler.z, 344, 346);
        Assert.Equal("", RaceScene.UiText(bat, "Message"));

        Play.Seconds(1);
        // One more second takes the yaw past 90°, which turns the bat away from the course.
        Assert.Equal("WRONG WAY !!!", RaceScene.UiText(bat, "Message"));
        Assert.Equal(Color.red, bat.BatUI.transform.FindChild("Message").GetComponent<UnityEngine.UI.Text>().color);

        Input.Set("Horizontal0", -1);
        Play.Seconds(1);
        Assert.Equal("", RaceScene.UiText(bat, "Message"));
        Input.Set("Horizontal0", 0);
        Play.Seconds(1);
        Assert.InRange(bat.transform.rotation.eulerAngles.z, 0, 1);
    }

    [Fact]
    public void StickPitchesTheBatWithinFiftyDegreesAndLevelsItWhenReleased()
    {
        var bat = Play.Race(1).Manager.RacingBats[0];
        Input.Set("Vertical0", 1);
        Play.Seconds(2);
        // An x between 308 and 312 is a pitch of about -50°, and returning to the 359–360 range
        // means the bat is level to within a degree.
        Assert.InRange(bat.transform.rotation.eulerAngles.x, 308, 312);

        Input.Set("Vertical0", 0);
        Play.Seconds(2);
        Assert.InRange(bat.transform.rotation.eulerAngles.x, 359, 360);
    }
}

public class SonarTest
{
    [Fact]
    public void SonarScansLightsThePlayersCaveForThreeSecondsAndCoolsDown()
    {
        var scene = Play.Race(1);
        var bat = scene.Manager.RacingBats[0];
        var scanner = bat.Batcam.GetComponent<ScannerEffect>();
        Input.Set("Sonar0", 1);
        // The AudioSource stub prints the clip name, so one step with the button down must fire
        // exactly one sonar. The press is then released so that a later press counts as a new one.
        Assert.Matches("plays Bat [1-4]", Play.Printed(() => EngineLoop.Step()));
        Input.Set("Sonar0", 0);

        var light = Assert.Single(GlobalLightRegister.Instance.LightBat1);
        Assert.Equal("Lightsource 1", light.name);
        // The pooled light is placed at the bat's z at the moment of firing, and the scanner
        // origin follows it.
        Assert.Equal(bat.transform.position.z, light.transform.position.z, 0);
        Assert.Equal(light.transform.position.z, scanner.ScannerOrigin.position.z);
        Assert.InRange(RaceScene.SonarSlider(bat), 0, 0.05f);
        Play.Seconds(1);
        // One second into the scan, the light's range is 90 and the scan distance is near 100. The
        // material must carry that same distance and the scanner's position.
        Assert.Equal(90, light.range, 0);
        Assert.InRange(scanner.ScanDistance, 98, 104);
        Assert.Equal(scanner.ScanDistance, scanner.EffectMaterial.GetFloat("_ScanDistance"));
        Assert.Equal(scanner.ScannerOrigin.position.z, scanner.EffectMaterial.GetVector("_WorldSpaceScannerPos").z);
        // The slider refills from 0 to 1 over the three-second cooldown, so after one second it is
        // at about a third.
        Assert.InRange(RaceScene.SonarSlider(bat), 0.3f, 0.4f);

        Input.Set("Sonar0", 1);
        // A press during the cooldown plays nothing and adds no second light.
        Assert.Equal("", Play.Printed(() => EngineLoop.Step()));
        Input.Set("Sonar0", 0);
        Assert.Single(GlobalLightRegister.Instance.LightBat1);

        // Three seconds after firing, the light is unregistered, switched off, given back to the
        // pool with range 0, and the slider is full.
        Play.Seconds(2);
        Assert.Empty(GlobalLightRegister.Instance.LightBat1);
        Assert.False(light.gameObject.activeSelf);
        Assert.Same(scene.Pool.transform, light.transform.parent);
        Assert.Equal(0, light.range);
        Assert.Equal(1, RaceScene.SonarSlider(bat));
    }

    [Fact]
    public void EachCameraSeesOnlyItsOwnPlayersSonarLights()
    {
        var scene = RaceScene.Build(2);
        Play.Seconds(6);
        Input.Set("Sonar0", 1);
        Input.Set("Sonar1", 1);
        EngineLoop.Step();

        var bats = scene.Manager.RacingBats;
        // The probes report only their own player's lights while every light stays enabled, so the
        // split comes from each camera and not from turning lights off.
        Assert.Equal("P1", bats[0].Batcam.GetComponent<ScreenProbe>().SeenLights);
        Assert.Equal("P2", bats[1].Batcam.GetComponent<ScreenProbe>().SeenLights);
        var register = GlobalLightRegister.Instance;
        Assert.All(register.LightBat1.Concat(register.LightBat2), l => Assert.True(l.enabled));
    }

    [Fact]
    public void PlacesCountFinishedBatsFirstThenTheOthersByDistance()
    {
        var scene = Play.Race(3);
        var bats = scene.Manager.RacingBats;
        // Players 2 and 3 brake for one and two seconds, which leaves them behind in that order.
        Input.Set("Brake1", 1);
        Input.Set("Brake2", 1);
        Play.Seconds(1);
        Input.Set("Brake1", 0);
        Play.Seconds(1);
        Input.Set("Brake2", 0);
        Play.Seconds(1);
        Assert.Equal(new[] { "1 / 3", "2 / 3", "3 / 3" }, bats.Select(b => RaceScene.UiText(b, "Placement")));

        while (scene.Manager.FinishedBats.Count == 0) EngineLoop.Step();
        Play.Seconds(1.1f);
        Assert.Equal(new[] { "2 / 3", "3 / 3" }, bats.Skip(1).Select(b => RaceScene.UiText(b, "Placement")));
        // Once player 1 has finished, the other two keep places 2 and 3, and the stored places per
        // player read 1, 2 and 3.
        Assert.Equal(new[] { 1, 2, 3 }, PersistentDictionary.Instance.LifePlayerData.Select(p => p.CurrentPlace));
    }
}

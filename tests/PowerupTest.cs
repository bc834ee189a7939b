/*
 * Covers powerup pickup, weapon use, crashes and respawn in built race scenes. The Race helper
 * builds a scene, waits 0.6 s so the spawner has placed its powerups, forces them all to one type,
 * then waits out the rest of the countdown. FlyTo steps until a bat passes a z position, up to
 * 3000 steps, and returns what was printed on the way. Input.Set on names such as Weapon0 or
 * Brake1 drives a given player's controls between steps.
 */
using System.Collections.Generic;
using System.Linq;
using Race;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>Powerups, weapons, crash and respawn.</summary>
public class PowerupTest
{
    /// <summary>
    /// Expected tint per type, shared by the sprite, its particle start colour and the weapon slot
    /// icon.
    /// </summary>
    static readonly Dictionary<PowerupType, Color> Looks = new Dictionary<PowerupType, Color> {
        { PowerupType.Instaboost, Color.red }, { PowerupType.InfiniteSonar, Color.blue },
        { PowerupType.ConcentratedSonar, Color.magenta }, { PowerupType.GiantCrystalizedPoop, Color.yellow },
    };

    /// <summary>A race whose powerups all hold one type, past its countdown.</summary>
    static RaceScene Race(int players, PowerupType type)
    {
        var scene = RaceScene.Build(players);
        Play.Seconds(0.6f);
        // Types are forced after the powerups exist and before the countdown ends, so every pickup
        // in the race has the given type.
        foreach (var p in scene.Spawner.GetComponentsInChildren<Powerup>()) p.SetType(type);
        Play.Seconds(5);
        return scene;
    }

    static string FlyTo(BatFlightControl bat, float z)
    {
        // The 3000-step cap ends the loop even if the bat never reaches z.
        return Play.Printed(() => { for (int i = 0; i < 3000 && bat.transform.position.z < z; i++) EngineLoop.Step(); });
    }

    [Fact]
    public void EverySpotGetsAPowerupOfARandomTypeThatLooksLikeIt()
    {
        var scene = RaceScene.Build(1);
        Play.Seconds(0.6f);

        var powerups = scene.Spawner.GetComponentsInChildren<Powerup>();
        // Powerups sit exactly on the spawn spots, in the same order; icons are indexed by the
        // type's value minus one.
        Assert.Equal(scene.Spawner.PUSpawnSpots.Select(s => s.position), powerups.Select(p => p.transform.position));
        foreach (var p in powerups)
        {
            var sprite = p.GetComponent<SpriteRenderer>();
            Assert.Same(p.icons[(int)p.Type - 1], sprite.sprite);
            Assert.Equal(Looks[p.Type], sprite.color);
            Assert.Equal(Looks[p.Type], p.GetComponentInChildren<ParticleSystem>().startColor);
        }
    }

    [Fact]
    public void InstaboostRaisesTheSpeedToElevenForFiveSeconds()
    {
        var scene = Race(1, PowerupType.Instaboost);
        var bat = scene.Manager.RacingBats[0];
        var powerup = scene.Spawner.GetComponentsInChildren<Powerup>()[0];
        // Passing the powerup plays Boost, sets moveSpeed to 11, attaches pooled BoostParticles
        // and hides the pickup; 5.1 s later speed is back at 8, the particles are off and the
        // pickup is active again.
        Assert.Contains("plays Boost", FlyTo(bat, RaceScene.PowerupZ));

        Assert.Equal(11, bat.moveSpeed);
        var particles = bat.GetComponentInChildren<ParticleAutoKill>();
        Assert.Equal("BoostParticles", particles.name);
        Assert.False(powerup.gameObject.activeSelf);
        Play.Seconds(5.1f);
        Assert.Equal(8, bat.moveSpeed);
        Assert.False(particles.gameObject.activeSelf);
        Assert.True(powerup.gameObject.activeSelf);
    }

    [Fact]
    public void InfiniteSonarLightRidesWithTheBatForSixSeconds()
    {
        var scene = Race(1, PowerupType.InfiniteSonar);
        var bat = scene.Manager.RacingBats[0];
        Assert.Matches("plays Bat [1-4]", FlyTo(bat, RaceScene.PowerupZ));

        // Picking up InfiniteSonar registers exactly one light under LightBat1; after 5.5 s it is
        // still parented to the bat at its position, and by 6 s it is unregistered and back under
        // the pool.
        var light = Assert.Single(GlobalLightRegister.Instance.LightBat1);
        Play.Seconds(5.5f);
        Assert.Same(bat.transform, light.transform.parent);
        Assert.Equal(bat.transform.position, light.transform.position);
        Play.Seconds(0.5f);
        Assert.Empty(GlobalLightRegister.Instance.LightBat1);
        Assert.Same(scene.Pool.transform, light.transform.parent);
    }

    [Theory]
    [InlineData(PowerupType.ConcentratedSonar)]
    [InlineData(PowerupType.GiantCrystalizedPoop)]
    public void WeaponPowerupsFillTheSlot(PowerupType type)
    {
        var scene = Race(1, type);
        var bat = scene.Manager.RacingBats[0];
        FlyTo(bat, RaceScene.PowerupZ);

        // A weapon pickup fills the slot with its type, sets the count to 1/1 and tints the icon
        // with the type's colour.
        Assert.Equal(type, bat.Weapon.WeaponAtReady);
        Assert.Equal("1/1", RaceScene.UiText(bat, "SkillCount"));
        Assert.Equal(Looks[type], bat.BatUI.transform.FindChild("SkillIcon").GetComponent<Image>().color);
    }

    [Fact]
    public void DeadBatCollectsNothing()
    {
        var scene = Race(1, PowerupType.Instaboost);
        var bat = scene.Manager.RacingBats[0];
        var powerup = scene.Spawner.GetComponentsInChildren<Powerup>()[0];
        // An obstacle 5 units ahead kills the bat within a second; moving the dead bat onto the
        // powerup then plays nothing, leaves the pickup up and the speed at 8.
        scene.Obstacle.transform.position = bat.transform.position + new Vector3(0, 0, 5);
        Play.Seconds(1);
        Assert.Equal(FlightControlState.Dead, bat.BatState);

        bat.transform.position = powerup.transform.position;
        Assert.DoesNotContain("Boost", Play.Printed(() => EngineLoop.Step()));
        Assert.True(powerup.gameObject.activeSelf);
        Assert.Equal(8, bat.moveSpeed);
    }

    [Fact]
    public void TrapDropsBehindTheBatAndCrashesTheBatThatFollows()
    {
        var scene = Race(2, PowerupType.GiantCrystalizedPoop);
        var bats = scene.Manager.RacingBats;
        // Firing with an empty slot prints nothing and leaves SkillCount blank.
        Input.Set("Weapon0", 1);
        Assert.Equal("", Play.Printed(() => EngineLoop.Step()));
        Input.Set("Weapon0", 0);
        Assert.Equal("", RaceScene.UiText(bats[0], "SkillCount"));
        // Braking player 2 for 3 s leaves it behind player 1, in the path of the trap dropped
        // later.
        Input.Set("Brake1", 1);
        Play.Seconds(3);
        Input.Set("Brake1", 0);
        FlyTo(bats[0], RaceScene.PowerupZ + 2);

        Input.Set("Weapon0", 1);
        Assert.Contains("plays Spawn Trap", Play.Printed(() => EngineLoop.Step()));
        Input.Set("Weapon0", 0);
        // The rock is the only active RigidBodyForce in the pool and lies 5 units behind the
        // shooter after rounding to whole units; the slot empties, the count drops to 0/1 and the
        // icon turns grey.
        var rock = scene.Pool.GetComponentsInChildren<RigidBodyForce>().Single(r => r.gameObject.activeSelf);
        Assert.Equal(bats[0].transform.position.z - 5, rock.transform.position.z, 0);
        Assert.Equal(PowerupType.None, bats[0].Weapon.WeaponAtReady);
        Assert.Equal("0/1", RaceScene.UiText(bats[0], "SkillCount"));
        Assert.Equal(Color.grey, bats[0].BatUI.transform.FindChild("SkillIcon").GetComponent<Image>().color);

        // The following bat hits the rock within 3 s and dies, and the rock is inactive 10 s after
        // firing.
        Assert.Contains("plays Hit Obstacle", Play.Printed(() => Play.Seconds(3)));
        Assert.Equal(FlightControlState.Dead, bats[1].BatState);
        Play.Seconds(7);
        Assert.False(rock.gameObject.activeSelf);
    }

    [Fact]
    public void ConcentratedSonarConfusesTheBatItHitsForTwoSeconds()
    {
        var scene = Race(2, PowerupType.ConcentratedSonar);
        var bats = scene.Manager.RacingBats;
        FlyTo(bats[0], RaceScene.PowerupZ + 2);
        // Player 2 is placed 15 units ahead of player 1, so the shot, spawned 5 units in front of
        // the shooter, reaches it.
        bats[1].transform.position = bats[0].transform.position + new Vector3(0, 0, 15);

        Input.Set("Weapon0", 1);
        Assert.Contains("plays Concetrated Sonar", Play.Printed(() => EngineLoop.Step()));
        Input.Set("Weapon0", 0);
        var projectile = scene.Pool.GetComponentsInChildren<ConcentratedSonar>().Single(p => p.gameObject.activeSelf);
        Assert.Equal(bats[0].transform.position.z + 5, projectile.transform.position.z, 0);
        Play.Seconds(1.5f);

        // Within 1.5 s the hit bat is Confused, with its animator flag and ConfusedParticles, and
        // the projectile is off; steering right for a second leaves its yaw at 0, and by 3 s after
        // firing it is Normal again.
        Assert.Equal(FlightControlState.Confused, bats[1].BatState);
        Assert.False(projectile.gameObject.activeSelf);
        Assert.True(bats[1].GetComponent<Animator>().GetBool("Confused"));
        Assert.Equal("ConfusedParticles", bats[1].GetComponentInChildren<ParticleAutoKill>().name);
        Input.Set("Horizontal1", 1);
        Play.Seconds(1);
        Assert.Equal(0, bats[1].transform.rotation.eulerAngles.y);
        Play.Seconds(0.5f);
        Assert.Equal(FlightControlState.Normal, bats[1].BatState);
        Assert.False(bats[1].GetComponent<Animator>().GetBool("Confused"));
    }

    [Fact]
    public void CrashedBatFallsGreyAndRespawnsTenUnitsBack()
    {
        var scene = Play.Race(1);
        // The obstacle is placed at -LaneX, LaneY and z 20, which the bat hits before passing z
        // 18.5.
        scene.Obstacle.transform.position = new Vector3(-RaceScene.LaneX, RaceScene.LaneY, 20);
        var bat = scene.Manager.RacingBats[0];
        Assert.Contains("plays Hit Obstacle", FlyTo(bat, 18.5f));

        Assert.Equal(FlightControlState.Dead, bat.BatState);
        var crash = bat.transform.position;
        // A crash turns on Grayscale, stops AutoCam and sets the Dead animator flag.
        Assert.True(bat.Batcam.GetComponent<Grayscale>().enabled);
        Assert.False(bat.Batcam.GetComponent<AutoCam>().enabled);
        Assert.True(bat.GetComponent<Animator>().GetBool("Dead"));
        Play.Seconds(0.9f);
        Assert.True(bat.transform.position.y < crash.y);
        Assert.Equal("", RaceScene.UiText(bat, "Wasted"));
        // Moving the obstacle onto the falling bat plays no second hit, and the Wasted text
        // appears between 0.9 and 1.1 s after the crash.
        scene.Obstacle.transform.position = bat.transform.position;
        Assert.DoesNotContain("Hit Obstacle", Play.Printed(() => Play.Seconds(0.2f)));
        Assert.NotEqual("", RaceScene.UiText(bat, "Wasted"));

        // About 4 s after the crash the bat is Normal again: 10 units back from the crash point
        // and level with it, upright, with the camera effects undone.
        Play.Seconds(2.95f);
        Assert.Equal(FlightControlState.Normal, bat.BatState);
        Assert.Equal(crash.z - 10, bat.transform.position.z, 0);
        Assert.Equal(crash.y, bat.transform.position.y, 0);
        Assert.Equal(Vector3.zero, bat.transform.rotation.eulerAngles);
        Assert.Equal("", RaceScene.UiText(bat, "Wasted"));
        Assert.True(bat.Batcam.GetComponent<AutoCam>().enabled);
        Assert.False(bat.Batcam.GetComponent<Grayscale>().enabled);
    }
}

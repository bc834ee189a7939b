/*
 * Exercises hazards and scene-support behaviours by driving the engine loop directly. Each test
 * builds a race scene or bare GameObjects, advances time with EngineLoop.Step or Play.Seconds, and
 * asserts on component state and on console text captured by Play.Printed. Sounds are checked
 * through the "plays ..." lines that Play.Printed collects, so the order of those lines stands for
 * the order of sound cues. Area and EnterAndLeave serve the WorldTrigger tests: Area resets the
 * loop and builds a trigger box that logs exits, and EnterAndLeave moves the entrant into that box
 * and optionally back out, one step each.
 */
using System.Collections.Generic;
using Race;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Lightning, unicorn, world triggers, fades, persistent data, pooling, debris and music.</summary>
public class HazardTest
{
    [Fact]
    public void LightningIdlesWarnsAndStrikesAndSoundsOnlyWithAPlayerInTheArea()
    {
        var scene = RaceScene.Build(1);
        var lightning = scene.Lightning;
        var ready = lightning.ParticleReady.GetComponent<ParticleSystem>();
        var attack = lightning.ParticleAttack;
        int idle = 0, warning = 0;
        // Steps one at a time until the strike collider turns on; each earlier step counts as
        // warning if the ready particle system is playing and as idle otherwise, so the two
        // counters split the lead-up into phases.
        var printed = Play.Printed(() =>
        {
            for (; !lightning.Coll.enabled; EngineLoop.Step())
                if (ready.isPlaying) warning++;
                else idle++;
        });
        // Idle steps times the fixed step gives the idle time in seconds, which must fall between
        // 2 and 3.05.
        Assert.InRange(idle * EngineLoop.FixedStep, 2, 3.05);
        Assert.InRange(warning, 74, 76);
        // No bat stands at the strike point during this first cycle, so no thunder is printed.
        Assert.DoesNotContain("Thunder", printed);
        Assert.True(attack.GetComponent<ParticleSystem>().isPlaying);
        // Light intensity is 3 after 0.2 s of strike; once the collider and attack particles stop,
        // it falls to 0 within another 0.2 s.
        Play.Seconds(0.2f);
        Assert.Equal(3, attack.GetComponentInChildren<Light>().intensity);
        Play.Seconds(0.12f);
        Assert.False(lightning.Coll.enabled);
        Assert.False(attack.GetComponent<ParticleSystem>().isPlaying);
        Play.Seconds(0.2f);
        Assert.Equal(0, attack.GetComponentInChildren<Light>().intensity);

        // Disabling the bat's controller and parking it on the strike collider keeps it in the
        // area for a whole 5-second cycle; the pattern requires the warning, thunder and hit
        // sounds in that order, and the bat ends Dead.
        var bat = scene.Manager.RacingBats[0];
        bat.enabled = false;
        bat.transform.position = lightning.Coll.transform.position;
        printed = Play.Printed(() => Play.Seconds(5));
        Assert.Matches("(?s)plays Before Thunder.*plays Thunder.*plays Hit Obstacle", printed);
        Assert.Equal(FlightControlState.Dead, bat.BatState);
    }

    [Fact]
    public void UnicornMovesToItsTargetAndBackOnEachEntryButNotWhileMoving()
    {
        var scene = RaceScene.Build(1);
        EngineLoop.Step();
        var unicorn = scene.Unicorn;
        var start = unicorn.transform.localPosition;
        var bat = scene.Manager.RacingBats[0].transform;
        var outside = bat.position;
        // The first step with the bat at its original spot lets the trigger see a fresh entry; the
        // bat is then moved onto the unicorn trigger, and only the entry step's output is
        // returned.
        System.Func<string> enter = () =>
        {
            bat.position = outside;
            EngineLoop.Step();
            bat.position = unicorn.UnicornTrigger.transform.position;
            return Play.Printed(() => EngineLoop.Step());
        };

        Assert.Contains("plays Unicorn", enter());
        Play.Seconds(1.4f);
        // 1.4 s after the first entry the unicorn is still moving, so a new entry prints nothing.
        Assert.Equal("", enter());
        // After 3 s in all it rests at TargetPosition, and the next entry plays again and, 3 s
        // later, brings it back to its start.
        Play.Seconds(1.6f);
        Assert.Equal(unicorn.TargetPosition, unicorn.transform.localPosition);
        Assert.Contains("plays Unicorn", enter());
        Play.Seconds(3);
        Assert.Equal(start, unicorn.transform.localPosition);
    }

    /// <summary>
    /// Resets the engine loop, then gives the area a trigger box and the entrant a solid box so
    /// their overlap is detected; only OffTrigger is wired here, so each test decides when
    /// OnTrigger gets a listener.
    /// </summary>
    static WorldTrigger Area(GameObject entrant, List<string> log)
    {
        EngineLoop.Reset();
        var area = new GameObject("Area");
        area.AddComponent<BoxCollider>().isTrigger = true;
        entrant.AddComponent<BoxCollider>();
        var trigger = area.AddComponent<WorldTrigger>();
        trigger.OffTrigger += (t, g) => log.Add("off " + g.name);
        return trigger;
    }

    /// <summary>
    /// With leave false the entrant is moved away without a step, so the trigger never sees it go
    /// if the next call moves it back to the origin before stepping.
    /// </summary>
    static void EnterAndLeave(GameObject entrant, bool leave = true)
    {
        entrant.transform.position = Vector3.zero;
        EngineLoop.Step();
        entrant.transform.position = new Vector3(5, 0, 0);
        if (leave) EngineLoop.Step();
    }

    [Fact]
    public void WorldTriggerReportsTaggedEntrantsOnlyWhileItHasAListener()
    {
        var log = new List<string>();
        var entrant = new GameObject("Bat");
        var trigger = Area(entrant, log);
        entrant.tag = "Player";
        // With only OffTrigger listening, even a Player entrant logs nothing, not even its exit.
        EnterAndLeave(entrant);
        Assert.Empty(log);

        trigger.OnTrigger += (t, g) => log.Add("on " + g.name);
        entrant.tag = "Untagged";
        // An untagged entrant is ignored; only the Player-tagged one logs an entry and then an
        // exit.
        EnterAndLeave(entrant);
        Assert.Empty(log);
        entrant.tag = "Player";
        EnterAndLeave(entrant);
        Assert.Equal(new[] { "on Bat", "off Bat" }, log);
    }

    [Fact]
    public void NeedActivateWaitsForTheEntrantsEventUntilDisabled()
    {
        var log = new List<string>();
        var entrant = new GameObject("Bat") { tag = "Player" };
        var trigger = Area(entrant, log);
        var events = entrant.AddComponent<EventTrigger>();
        trigger.NeedActivate = true;
        trigger.OnTrigger += (t, g) => log.Add("on " + g.name);
        // With NeedActivate set, entering logs nothing by itself: the first round logs only its
        // exit, and during the next two rounds the entrant stays inside.
        EnterAndLeave(entrant);
        EnterAndLeave(entrant, false);
        EnterAndLeave(entrant, false);
        Assert.Equal(new[] { "off Bat" }, log);
        // The entrant's EventTrigger event is what reports the entry, sent here while the entrant
        // is still inside.
        events.SendEvent();
        Assert.Equal(new[] { "off Bat", "on Bat" }, log);

        // After Disable the event no longer reaches the trigger, no listener remains and the
        // area's collider is off.
        trigger.Disable();
        events.SendEvent();
        Assert.Equal(2, log.Count);
        Assert.False(trigger.CheckListener());
        Assert.False(trigger.GetComponent<Collider>().enabled);

        // Re-enabling the EventTrigger after adding a handler still sends nothing, since the count
        // stays at 2.
        events.AddEvent(g => log.Add("event"));
        events.enabled = false;
        events.enabled = true;
        events.SendEvent();
        Assert.Equal(2, log.Count);
    }

    [Fact]
    public void ScreenFaderFadesCallsBackAndCompletesTheRunningFadeFirst()
    {
        EngineLoop.Reset();
        var go = new GameObject("Fader");
        var image = go.AddComponent<Image>();
        var fader = go.AddComponent<ScreenFader>();
        var log = new List<string>();
        fader.StartFadeOut = () => log.Add("start out");
        fader.OnFadeOut = () => log.Add("out");
        fader.StartFadeIn = () => log.Add("start in");
        fader.OnFadeIn = () => log.Add("in");

        // EndScene fades to black within 1.5 s; calling EndScene 0.5 s into StartScene first
        // completes the fade-in, so its callbacks fire before the new fade-out starts.
        fader.EndScene();
        Assert.True(fader.IsInTransition);
        Play.Seconds(1.5f);
        Assert.Equal(Color.black, image.color);
        Assert.False(fader.IsInTransition);
        fader.StartScene();
        Play.Seconds(0.5f);
        fader.EndScene();
        Assert.Equal(new[] { "start out", "out", "start in", "in", "start out" }, log);
        Play.Seconds(1.5f);
        Assert.Equal(Color.black, image.color);

        // TransToClear sets the colour at once; after FadeToBlack(0.5f) the image is still clear
        // at 0.4 s and black by 2.1 s.
        fader.TransToClear();
        Assert.Equal(Color.clear, image.color);
        fader.FadeToBlack(0.5f);
        Play.Seconds(0.4f);
        Assert.Equal(Color.clear, image.color);
        Play.Seconds(1.7f);
        Assert.Equal(Color.black, image.color);
        fader.TransToClear();
        // ForceToComplete(1, Color.red) leaves the colour unchanged for at least 0.9 s and shows
        // red by 1.1 s.
        fader.StartCoroutine(fader.ForceToComplete(1, Color.red));
        Play.Seconds(0.9f);
        Assert.Equal(Color.clear, image.color);
        Play.Seconds(0.2f);
        Assert.Equal(Color.red, image.color);
    }

    [Fact]
    public void FirstPersistentDictionaryStaysAndALaterOneIsDestroyed()
    {
        RaceScene.Build(2);
        var first = Data.PersistentDictionary.Instance;
        var second = new GameObject("Second");
        // Adding a second PersistentDictionary prints the duplicate message naming its object and
        // deactivates that object, while Instance keeps pointing at the first.
        var printed = Play.Printed(() => second.AddComponent<Data.PersistentDictionary>());

        Assert.Contains("Another instance of Data.PersistentDictionary is already existed! Deleting Second.", printed);
        Assert.Same(first, Data.PersistentDictionary.Instance);
        Assert.False(second.activeInHierarchy);
        // The copy of entry 1 keeps Id 2, the blue colour and the same Avatar reference, yet
        // changing its CurrentPlace leaves the stored entry at 0.
        var copy = first.PlayerDictionary[1].GetCopy();
        Assert.Equal(2, copy.Id);
        Assert.Equal(Color.blue, copy.Color);
        Assert.Same(first.PlayerDictionary[1].Avatar, copy.Avatar);
        copy.CurrentPlace = 3;
        Assert.Equal(0, first.PlayerDictionary[1].CurrentPlace);
    }

    [Fact]
    public void PoolInitatorFillsThePoolOnItsObjectAtStart()
    {
        EngineLoop.Reset();
        var prefab = new GameObject("Thing");
        prefab.SetActive(false);
        var go = new GameObject("Pool");
        // Both objects start inactive, and activation alone adds no children: the pool is filled
        // only at the first step.
        go.SetActive(false);
        go.AddComponent<PoolingSystem>().Items.Add(new PoolingSystem.PoolItem { Prefab = prefab, Count = 2 });
        go.AddComponent<PoolInitator>();
        go.SetActive(true);
        Assert.Equal(0, go.transform.childCount);

        // One step adds the two Thing copies as children; the Pool transform itself is also
        // returned by GetComponentsInChildren.
        EngineLoop.Step();
        Assert.Equal(2, go.transform.childCount);
        Assert.All(go.GetComponentsInChildren<Transform>(), t => Assert.Equal(t == go.transform ? "Pool" : "Thing", t.name));
    }

    [Fact]
    public void SceneStartStopsTheMusicAndPooledParticlesAndDebrisBehave()
    {
        var scene = RaceScene.Build(1);
        // Background music started in a freshly built scene still plays after 0.5 s and is stopped
        // by the scene start within the next 0.6 s.
        SoundManager.PlayBackgroundMusic("Win", true);
        Play.Seconds(0.5f);
        Assert.True(scene.Sound.MusicSource.isPlaying);
        Assert.Contains("[Music] stops Win", Play.Printed(() => Play.Seconds(0.6f)));

        // Pooled particles stay active on their own for a second; StartTimer(0.5f) turns them off
        // between 0.4 and 0.6 s later.
        var particles = scene.Pool.InstantiateAPS("BoostParticles");
        Play.Seconds(1);
        Assert.True(particles.activeSelf);
        particles.GetComponent<ParticleAutoKill>().StartTimer(0.5f);
        Play.Seconds(0.4f);
        Assert.True(particles.activeSelf);
        Play.Seconds(0.2f);
        Assert.False(particles.activeSelf);

        // A freshly spawned rock moves only slightly in x and y, within ±0.2, not at all along z,
        // and its angular velocity equals its velocity.
        var body = scene.Pool.InstantiateAPS("SummonedRock").GetComponent<Rigidbody>();
        Assert.InRange(body.velocity.x, -0.2f, 0.2f);
        Assert.InRange(body.velocity.y, -0.2f, 0.2f);
        Assert.Equal(0, body.velocity.z);
        Assert.Equal(body.velocity, body.angularVelocity);
    }
}

/*
 * Builds the race scene in code, as the scene file would hold it. After resetting the engine loop
 * and the layer names, it creates each root object inactive, adds and wires the components,
 * registers the pooled prefabs and lays out the arena, and only then activates the roots. Keeping
 * the roots inactive while wiring means that scripts woken by activation already find their
 * references set. Objects made by Obj without Root, such as the prefabs and the podium, are not in
 * roots, so Build leaves them inactive. UiText and SonarSlider read a bat's UI back by child name
 * for the printed status lines.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.UI;
using Data;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.ImageEffects;

namespace Race
{
    /// <summary>
    /// What the race scene file would hold, built inactive and then activated as a scene loads.
    /// Art is blank: sprites, clips and materials carry only a name or nothing.
    /// </summary>
    public class RaceScene
    {
        /// <summary>The project's layer settings: GameGlobal.LayerMapping's and a cull layer for each player.</summary>
        public static readonly Dictionary<int, string> Layers = new Dictionary<int, string> {
            { GameGlobal.LayerMapping.Floor, "Floor" }, { GameGlobal.LayerMapping.Wall, "Wall" },
            { 10, "Cull 1" }, { 11, "Cull 2" }, { 12, "Cull 3" }, { 13, "Cull 4" },
            { GameGlobal.LayerMapping.Player, "Player" }, { GameGlobal.LayerMapping.NPC, "NPC" },
            { GameGlobal.LayerMapping.plyObject, "plyObject" }, { GameGlobal.LayerMapping.plyItem, "plyItem" },
            { GameGlobal.LayerMapping.plyTrigger, "plyTrigger" },
        };

        /// <summary>Every clip name the scripts play.</summary>
        public static readonly string[] Clips = { "Boost", "Bat 1", "Bat 2", "Bat 3", "Bat 4", "Hit Obstacle", "Spawn Trap",
            "Concetrated Sonar", "Unicorn", "Before Thunder", "Thunder", "Win" };

        /// <summary>
        /// Indexed by player, so player 1 is red and player 4 yellow.
        /// </summary>
        static readonly Color[] PlayerColors = { Color.red, Color.blue, Color.green, Color.yellow };

        /// <summary>
        /// Lanes sit at the four corners x = ±3, y = ±2, and z grows along the course, with the
        /// powerups at 40 and the finish at 150.
        /// </summary>
        public const float LaneX = 3, LaneY = 2, PowerupZ = 40, FinishZ = 150;

        public RaceManager Manager;
        public RaceMultiplayerController Multiplayer;
        public SoundManager Sound;
        public PoolingSystem Pool;
        public PowerupSpawner Spawner;
        public GameObject Obstacle;
        public LightningBehavior Lightning;
        public UnicornBehavior Unicorn;
        public WinnerPodium Podium;
        public UI.RaceUI RaceUI;

        /// <summary>
        /// Only objects made through Root land here, and Build activates them in the order they
        /// were added.
        /// </summary>
        readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>A fresh start of the game with the scene of the given number of players loaded.</summary>
        public static RaceScene Build(int players)
        {
            // Clearing the engine's objects and timers, and the dictionary's static instance, lets
            // Build run again in one process without the previous scene carrying over.
            EngineLoop.Reset();
            PersistentDictionary.Instance = null;
            // Must come before Lightsource, which looks its layer up by name: Lightsource(2) finds
            // "Cull 2", which is layer 11.
            foreach (var layer in Layers) LayerMask.Names[layer.Key] = layer.Value;
            var s = new RaceScene();

            // What the menu scene leaves behind: the players' data and who plays this race.
            var data = Add<PersistentDictionary>(s.Root("PersistentDictionary"));
            // Data for all four players is always made, with ids 1 to 4. Only the first players
            // entries are copied into LifePlayerData, so with 2 players those are ids 1 and 2.
            for (int i = 0; i < 4; i++) data.PlayerDictionary.Add(new PlayerData { Id = i + 1, Color = PlayerColors[i], Avatar = new Sprite() });
            for (int i = 0; i < players; i++) data.LifePlayerData.Add(data.PlayerDictionary[i].GetCopy());

            Add<GlobalLightRegister>(s.Root("GlobalLightRegister"));
            var sound = s.Root("SoundManager");
            s.Sound = Add<SoundManager>(sound);
            // SoundManager finds a clip by its name, so a name missing here gives a null clip.
            foreach (var clip in Clips) s.Sound.Clips.Add(new AudioClip { name = clip });
            s.Sound.MusicSource = Add<AudioSource>(Obj("Music", sound));
            s.Sound.EffectSource = Add<AudioSource>(Obj("Effects", sound));

            s.Pool = Add<PoolingSystem>(s.Root("PoolingSystem"));
            // Pooled prefabs are made by Obj without Root, so they stay inactive and never run
            // themselves.
            Prefab(s.Pool, RaceSet(), 4);
            Prefab(s.Pool, Particles("BoostParticles"), 4);
            Prefab(s.Pool, Particles("ConfusedParticles"), 4);
            for (int k = 1; k <= 4; k++) Prefab(s.Pool, Lightsource(k), 4);
            Prefab(s.Pool, Powerup(), 8);
            Prefab(s.Pool, Rock(), 4);
            Prefab(s.Pool, Projectile(), 4);

            var canvas = s.Root("Canvas");
            var endingFader = Obj("EndingFader", canvas);
            // Faders start clear, so nothing covers the screen until a fade runs.
            Add<Image>(endingFader).color = Color.clear;
            var raceUi = Obj("RaceUI", canvas);
            s.RaceUI = Add<UI.RaceUI>(raceUi);
            s.RaceUI.ResultPanel = Obj("ResultPanel", raceUi);
            // Starts hidden, and Program stops stepping as soon as it is active.
            s.RaceUI.ResultPanel.SetActive(false);
            s.RaceUI.ResultText = Add<Text>(s.RaceUI.ResultPanel);

            // The podium is not a root, so Build leaves it inactive. It stands at z = 300, past
            // the finish line.
            var podium = Obj("Podium", null, 0, 0, 300);
            s.Podium = Add<WinnerPodium>(podium);
            s.Podium.WinnerSpot = Obj("WinnerSpot", podium, 0, 1, 0).transform;

            s.Manager = Add<RaceManager>(s.Root("RaceManager"));
            s.Manager.EndingFader = Add<ScreenFader>(endingFader);
            s.Manager.Podium = s.Podium;
            s.Manager.raceUI = s.RaceUI;

            var multiplayer = s.Root("RaceMultiplayerController");
            s.Multiplayer = Add<RaceMultiplayerController>(multiplayer);
            s.Multiplayer.NumberOfPlayer = players;
            s.Multiplayer.PlayerDistance = new Vector3(LaneX, LaneY, 0);
            // Four origins and four materials are made whatever the player count, one for each
            // possible player.
            s.Multiplayer.ScannerOrigins = new Transform[4];
            s.Multiplayer.ScannerMaterial = new Material[4];
            for (int i = 0; i < 4; i++)
            {
                s.Multiplayer.ScannerOrigins[i] = Obj("ScannerOrigin " + (i + 1), multiplayer).transform;
                s.Multiplayer.ScannerMaterial[i] = new Material { name = "Scanner " + (i + 1) };
            }
            Add<FlightSceneInitiator>(s.Root("FlightSceneInitiator"));
            s.Manager.Arena = s.Arena();

            // Activating the roots here, after every reference is set, stands for the scene being
            // loaded. The arena root, added last, is activated last.
            foreach (var root in s.roots) root.SetActive(true);
            return s;
        }

        /// <summary>Straight lanes at x = ±LaneX, y = ±LaneY; the hazards stand between them.</summary>
        GameObject Arena()
        {
            var arena = Root("Arena");
            var finish = Obj("FinishLine", arena, 0, 0, FinishZ);
            // A trigger 200 wide and 200 high, so every lane crosses it at z = 150.
            Box(finish, new Vector3(200, 200, 2), true);
            Add<FinishLine>(finish);

            var spawner = Obj("PowerupSpawner", arena);
            Spawner = Add<PowerupSpawner>(spawner);
            foreach (var y in new[] { LaneY, -LaneY })
                foreach (var x in new[] { -LaneX, LaneX })
                    Spawner.PUSpawnSpots.Add(Obj("PowerupSpot", spawner, x, y, PowerupZ).transform);

            // Sits at x = 0 between the lanes, in the upper row y = 2, at z = 55.
            Obstacle = Obj("Obstacle", arena, 0, LaneY, 55);
            Obstacle.tag = GameGlobal.Tag.Obstacle;
            // Solid, not a trigger; the engine loop only reports a pair when one of its boxes is a
            // trigger.
            Box(Obstacle, new Vector3(2, 2, 2), false);

            var lightning = Obj("Lightning", arena, 0, 0, 85);
            var area = Obj("LightningArea", lightning);
            // Spans x ±8, y ±5 and z 70 to 100 around the lightning at z = 85, so it holds both
            // rows of lanes.
            Box(area, new Vector3(16, 10, 30), true);
            var strike = Obj("Strike", lightning, 0, LaneY, 0);
            strike.tag = GameGlobal.Tag.Obstacle;
            Lightning = Add<LightningBehavior>(lightning);
            Lightning.LightningArea = Add<LightningArea>(area);
            // The strike is a tall trigger that lies along the course in the upper row, tagged as
            // an obstacle.
            Lightning.Coll = Box(strike, new Vector3(2, 4, 20), true);
            Lightning.ParticleReady = Thunder("ParticleReady", lightning);
            Lightning.ParticleAttack = Thunder("ParticleAttack", lightning);

            var unicornTrigger = Obj("UnicornTrigger", arena, 0, 0, 110);
            // The unicorn starts 12 up at z = 115 and has its target in the upper row. Its trigger
            // lies 5 earlier, at z = 110, across all lanes.
            Box(unicornTrigger, new Vector3(16, 10, 4), true);
            Unicorn = Add<UnicornBehavior>(Obj("Unicorn", arena, 0, 12, 115));
            Unicorn.TargetPosition = new Vector3(0, LaneY, 115);
            Unicorn.UnicornTrigger = Add<WorldTrigger>(unicornTrigger);
            return arena;
        }

        static ThunderActivator Thunder(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            Add<ParticleSystem>(go);
            var thunder = Add<ThunderActivator>(go);
            thunder.LightIntensity = 3;
            thunder.ActivatedTime = 0.2f;
            thunder.DiactivatedTime = 0.2f;
            Add<Light>(Obj("Light", go));
            return thunder;
        }

        /// <summary>A bat with its camera and its part of the screen.</summary>
        static GameObject RaceSet()
        {
            var set = Obj("RaceSet");
            var bat = Obj("Bat", set);
            bat.tag = GameGlobal.Tag.Player;
            var control = Add<BatFlightControl>(bat);
            Add<Rigidbody>(bat).useGravity = false;
            // A unit trigger box, so the bat meets the solid obstacle and the rock, because a pair
            // needs only one trigger.
            Box(bat, Vector3.one, true);
            Add<ObstacleListener>(bat);
            control.Weapon = Add<WeaponSlot>(bat);
            control.PlayerLightColor = Add<Light>(bat);
            Add<Animator>(bat);
            // One up and four behind the bat. Batcam is the bat's sibling and does not move with
            // it, so AutoCam puts the camera on this target each Update.
            var cameraTarget = Obj("CameraTarget", bat, 0, 1, -4);
            control.RainEffect = Obj("RainEffect", bat);

            control.Batcam = Obj("Batcam", set);
            Add<Camera>(control.Batcam);
            Add<ScannerEffect>(control.Batcam).Bat = bat.transform;
            Add<Grayscale>(control.Batcam).enabled = false;
            Add<AutoCam>(control.Batcam).Target = cameraTarget.transform;
            Add<CameraLightFilter>(control.Batcam);
            // ScreenProbe records which players' sonar lights are on while this camera renders,
            // for Program's status line.
            Add<ScreenProbe>(control.Batcam);
            Add<Camera>(Obj("OverlayCamera", control.Batcam));

            var ui = Obj("BatUI", set);
            control.BatUI = Add<BatRaceUI>(ui);
            var slider = Add<Slider>(Obj("SonarSlider", ui));
            slider.value = slider.maxValue;
            // Set writes BatRaceUI's private fields by name, so these strings must match its field
            // names.
            Set(control.BatUI, "_sonarSlider", slider);
            Set(control.BatUI, "_skillIcon", Add<Image>(Obj("SkillIcon", ui)));
            Set(control.BatUI, "_skillCountInfo", Add<Text>(Obj("SkillCount", ui)));
            // UiText finds these texts by object name, so Placement, Message, Wasted and
            // SkillCount must keep these names.
            Set(control.BatUI, "_placementText", Add<Text>(Obj("Placement", ui)));
            Set(control.BatUI, "_messageText", Add<Text>(Obj("Message", ui)));
            Set(control.BatUI, "_wastedText", Add<Text>(Obj("Wasted", ui)));
            var fader = Obj("Fader", ui);
            Add<Image>(fader).color = Color.clear;
            control.ScreenFader = Add<ScreenFader>(fader);
            // The whole set is one prefab, so the pool copies bat, camera and UI together, with
            // their references to each other.
            return set;
        }

        static GameObject Particles(string name)
        {
            var go = Obj(name);
            Add<ParticleSystem>(go);
            Add<ParticleAutoKill>(go);
            return go;
        }

        static GameObject Lightsource(int player)
        {
            var go = Obj("Lightsource " + player);
            go.layer = LayerMask.NameToLayer("Cull " + player);
            Add<Light>(go).range = 0;
            Add<LightBehavior>(go);
            return go;
        }

        static GameObject Powerup()
        {
            var go = Obj("Powerup");
            Add<SpriteRenderer>(go);
            Box(go, new Vector3(2, 2, 2), true);
            Add<Powerup>(go).icons = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            Add<ParticleSystem>(Obj("Particles", go));
            return go;
        }

        /// <summary>Giant: it blocks the row of lanes it is dropped in.</summary>
        static GameObject Rock()
        {
            var go = Obj("SummonedRock");
            go.tag = GameGlobal.Tag.Obstacle;
            Add<Rigidbody>(go).useGravity = false;
            // 12 wide, so one rock covers x from -6 to 6 and blocks both lanes of its row.
            Box(go, new Vector3(4 * LaneX, 2, 2), false);
            Add<RigidBodyForce>(go);
            Add<ParticleAutoKill>(go);
            return go;
        }

        static GameObject Projectile()
        {
            var go = Obj("ConcentratedSonarProjectile");
            Box(go, Vector3.one, true);
            Add<ConcentratedSonar>(go);
            return go;
        }

        static void Prefab(PoolingSystem pool, GameObject prefab, int count)
        {
            // The pool looks its copies up by prefab name, so each prefab here has its own name.
            pool.Items.Add(new PoolingSystem.PoolItem { Prefab = prefab, Count = count });
        }

        GameObject Root(string name)
        {
            var go = Obj(name);
            roots.Add(go);
            return go;
        }

        /// <summary>A root starts inactive (a prefab stays so); a child takes its parent's state.</summary>
        static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            // A root starts inactive. A child is parented without keeping its world position, so
            // x, y and z are relative to the parent.
            if (parent == null) go.SetActive(false);
            else go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            var box = Add<BoxCollider>(go);
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>A serialized private field, as the scene file sets it.</summary>
        static void Set(object target, string field, object value)
        {
            // GetField returns null for a wrong name, and this line then throws a
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>What a text of the bat's UI shows.</summary>
        public static string UiText(BatFlightControl bat, string child)
        {
            return bat.BatUI.transform.FindChild(child).GetComponent<Text>().text;
        }

        public static float SonarSlider(BatFlightControl bat)
        {
            return bat.BatUI.transform.FindChild("SonarSlider").GetComponent<Slider>().value;
        }
    }
}

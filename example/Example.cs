// The start, doing Unity's part: builds the scene and runs frames with the keys read from input.
using System;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Fixed step of one thirtieth of a second. Run divides a duration by it, and tests use it to
    /// advance exactly one frame.
    /// </summary>
    public const float FrameLength = 1f / 30f;

    public static void Main()
    {
        // Keeps float parsing of input like "1.2" and the number formats in Status from depending
        // on the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The returned scene is ignored here because Status looks it up through
        // SingletonMono<MainScene>.Instance.
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A line is zero or more exact, case-sensitive KeyCode names followed by a
            // non-negative number of seconds. For example, "RightArrow 1.2" holds RightArrow for
            // 36 frames and "2" idles for 60. Blank lines, unknown names and a missing or negative
            // time are rejected.
            if (words.Length > 0 && float.TryParse(words[^1], out float seconds) && seconds >= 0 && words[..^1].All(w => Enum.IsDefined(typeof(KeyCode), w)))
            {
                Run(seconds, words[..^1].Select(Enum.Parse<KeyCode>).ToArray());
                // Status also empties MasterAudio.Played, so each printed line lists only the
                // sounds since the previous command.
                Console.WriteLine(Status());
            }
            else
            {
                Console.WriteLine($"cannot read: {line}");
            }
        }
    }

    // The keys go down on the first frame.
    public static void Run(float seconds, params KeyCode[] keys)
    {
        // The frame count is seconds divided by the step, rounded. 0.1 s gives 3 frames, 1.2 s
        // gives 36, and 0.01 s rounds to 0, so nothing runs.
        for (int i = 0; i < Math.Round(seconds / FrameLength); i++)
        {
            // The keys count as held on every frame but are passed a second time only on the first
            // frame, so each command is one press.
            EngineHost.Frame(FrameLength, keys, i == 0 ? keys : new KeyCode[0]);
        }
    }

    /// <summary>
    /// Creates every object the game needs and wires it into MainScene's fields, then returns the
    /// scene before any frame has run.
    /// </summary>
    public static MainScene Build()
    {
        Transform prefabs = Make<Transform>("Prefabs");
        // Templates hang under this inactive object so they take no part in frames themselves.
        prefabs.gameObject.SetActive(false);
        Transform ui = Make<Transform>("UI");
        Camera camera = Make<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // The tag is what lets Camera.main, used by Status and the tests, find this camera.
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 10;

        MainScene scene = Make<MainScene>("MainScene");
        // RoleCamera goes on the object that already has the Camera, because its Awake fetches
        // that Camera with GetComponent.
        scene.RoleCamera = camera.gameObject.AddComponent<RoleCamera>();
        scene.BGCamera = Make<SceneCamera>("BG Camera").gameObject.AddComponent<Camera>();
        // Points builds the spawn tiers from x,y pairs: LV1 has one point at (6,0), LV2 has (0,8)
        // and (-8,0), LV3 has the four corners at distance 8.
        scene.Layers = new Layers
        {
            PlayerLayer = Make<Transform>("PlayerLayer"),
            CatLayer = Make<Transform>("CatLayer"),
            EffectLayer = Make<Transform>("EffectLayer"),
            RandomPosLayerLV1 = Points("LV1", 6, 0),
            RandomPosLayerLV2 = Points("LV2", 0, 8, -8, 0),
            RandomPosLayerLV3 = Points("LV3", 8, 8, -8, -8),
        };
        scene.Sun = Make<Transform>("Sun");
        scene.Clouds = Make<Transform>("Clouds");
        scene.SceneRenderer = Make<SpriteRenderer>("Scene");
        scene.TempObstacle = Points("TempObstacle", 3, 3, -3, 3, 3, -3);
        // Enumerating a Transform yields its children, so each of the three obstacle points gets a
        // renderer.
        foreach (Transform obstacle in scene.TempObstacle)
        {
            obstacle.gameObject.AddComponent<SpriteRenderer>();
        }
        scene.OutsideSceneColor = new Color(0.3f, 0.3f, 0.4f);
        scene.ThunderSceneColor = new Color(1, 1, 0.8f);
        scene.ThunderSound = "ThunderStrike";

        Home home = scene.Home = Make<Home>("Home");
        home.gameObject.layer = 15;
        home.gameObject.AddComponent<Collider2D>().radius = 2;
        home.Body1 = Make<Transform>("Body1", home);
        home.Body2 = Make<Transform>("Body2", home);
        // Only Body1 shows at first; tests expect Body2 in its place once the player has gone back
        // home.
        home.Body2.gameObject.SetActive(false);

        scene.FailUI = Make<RectTransform>("FailUI", ui);
        Transform success = scene.SuccessUI = Make<Transform>("SuccessUI", ui);
        scene.CatsInSuccess = Make<Transform>("CatsInSuccess", success);
        // One Image per cat gives the success screen a slot for each cat; a test expects exactly
        // one of them to turn white after a single rescue.
        for (int i = 0; i < scene.CatCount; i++)
        {
            Make<Image>("Cat", scene.CatsInSuccess);
        }
        scene.ZeroCatSuccess = Make<Transform>("ZeroCatSuccess", success);
        scene.NonZeroCatSuccess = Make<Transform>("NonZeroCatSuccess", success);
        scene.ZeroCatNext = Make<Transform>("ZeroCatNext", success);
        scene.NonZeroCatNext = Make<Transform>("NonZeroCatNext", success);
        scene.Achievement = Make<Image>("Achievement", success);
        // Three sprites named Achievement0 to Achievement2; a test expects index 1 after a round
        // with one rescue.
        for (int i = 0; i < 3; i++)
        {
            scene.AchievementSP.Add(new Sprite { name = "Achievement" + i });
        }

        BuffSpeedUp speedUp = ScriptableObject.CreateInstance<BuffSpeedUp>();
        speedUp.AddSpeed = 2;
        BuffIncreaseView increaseView = ScriptableObject.CreateInstance<BuffIncreaseView>();
        increaseView.IncreaseView = 1;
        BuffIncreaseHappy increaseHappy = ScriptableObject.CreateInstance<BuffIncreaseHappy>();
        increaseHappy.Increase = 50;
        // With these amounts the tests expect Speed 7, a happiness Max of 150 and a bar scale of
        // 1.5 once all three buffs apply.
        scene.Buffs.AddRange(new BuffBase[] { speedUp, increaseView, increaseHappy });
        foreach (BuffBase buff in scene.Buffs)
        {
            // The sound and the effect template are both named after the buff's type, and the
            // sound list below registers these names too.
            buff.SFX = buff.GetType().Name;
            buff.VFX = Make<ParticleSystem>(buff.SFX, prefabs);
        }

        Make<FogMask>("FogMask").Min = 2;
        // Fill sits beside the bar under UI rather than under it, so SetScale on the bar leaves
        // the fill's own scale alone.
        Make<HappinessBar>("HappinessBar", ui).Fill = Make<Image>("Fill", ui);

        Player player = scene.PlayerPrefab = Make<Player>("Player", prefabs);
        player.Happy = player.gameObject.AddComponent<Happiness>();
        player.gameObject.AddComponent<Collider2D>();
        player.gameObject.layer = 14;
        // Status reads the first SpriteRenderer under the player as the heart, so the heart must
        // stay the first renderer in the player's children.
        Make<RoleHeart>("Heart", player).gameObject.AddComponent<SpriteRenderer>().gameObject.AddComponent<Collider2D>();

        Cat cat = scene.CatPrefab = Make<Cat>("Cat", prefabs);
        cat.Happy = cat.gameObject.AddComponent<Happiness>();
        cat.gameObject.AddComponent<Collider2D>();
        cat.CatHead = Make<SpriteRenderer>("CatHead", cat);
        cat.CatHead.sprite = new Sprite { name = "CatHead" };
        // The cat carries its own health bar, and a second one built the same way serves as the UI
        // template.
        cat.CatHealth = Health(Make<Transform>("CatHealth", cat));
        cat.ShowVFX = Make<ParticleSystem>("ShowVFX", prefabs);
        cat.ShowSound = "CatShow";
        Make<CatHealthContent>("CatHealthContent", ui).Prefab = Health(Make<RectTransform>("CatHealth", prefabs));

        CatHeadIcon icon = Make<CatHeadIcon>("CatHeadIcon", prefabs);
        icon.Icon = Make<Image>("Icon", icon);
        icon.Yes = Make<Image>("Yes", icon);
        icon.No = Make<Image>("No", icon);
        icon.Skull = Make<Image>("Skull", icon);
        icon.Heart = Make<ParticleSystem>("Heart", icon);
        Make<CatHeadIconContent>("CatHeadIconContent", ui).Prefab = icon;

        scene.RainPrefab = Make<RainScript2D>("Rain", prefabs);

        // The clip length is 8 s for Thunder, 5 s for Rain, 6 s for Wind and 1 s for everything
        // else; over about 5 s, tests count Rain twice but Thunder and Wind once.
        string[] sounds = { "Thunder", "Rain", "Wind", scene.ThunderSound, cat.ShowSound, "OpenDoor", "CloseDoor", "Fail", "Success" };
        foreach (string sound in sounds.Concat(scene.Buffs.Select(b => b.SFX)))
        {
            MasterAudio.AddSoundGroup(sound, new AudioClip { name = sound, length = sound == "Thunder" ? 8 : sound == "Rain" ? 5 : sound == "Wind" ? 6 : 1 });
        }
        return scene;
    }

    // What the screen would show.
    public static string Status()
    {
        MainScene scene = SingletonMono<MainScene>.Instance;
        Player player = scene.Player;
        string status = string.Join(" | ", $"t {Time.time:0.00}",
            $"player {Position(player)} {(player.IsOutHome ? "outdoors" : "home")} happy {player.Happy.Value:0.0}/{player.Happy.Max:0} speed {player.Speed:0.0}",
            $"fog {SingletonMono<FogMask>.Instance.transform.localScale.x:0.0}", $"camera {Camera.main.orthographicSize:0.0}",
            $"cats [{string.Join(", ", scene.Layers.CatLayer.GetComponentsInChildren<Cat>().Select(c => $"{Position(c)} {c.Happy.Value:0}"))}]",
            $"icons {string.Join(" ", SingletonMono<CatHeadIconContent>.Instance.GetComponentsInChildren<CatHeadIcon>().Select(i => i.State))}",
            $"rescued {scene.PlayerData.RescueCat}", $"fail {On(scene.FailUI)}",
            $"success {On(scene.SuccessUI)}" + (On(scene.SuccessUI) ? $" {(On(scene.ZeroCatSuccess) ? "zero" : "non-zero")} {scene.Achievement.sprite.name}" : ""),
            $"heart {player.GetComponentsInChildren<SpriteRenderer>()[0].enabled}", $"rain {scene.GetComponentsInChildren<RainScript2D>().Length > 0}",
            $"sounds {string.Join(" ", MasterAudio.Played)}");
        // Played is cleared after reading, so calling Status also resets what the tests see in it.
        MasterAudio.Played.Clear();
        return status;
    }

    /// <summary>
    /// activeSelf is the object's own flag; it stays true even when a parent is inactive.
    /// </summary>
    private static bool On(Component component) => component.gameObject.activeSelf;

    private static string Position(Component component) => $"({component.transform.position.x:0.0}, {component.transform.position.y:0.0})";

    /// <summary>
    /// The GameObject constructor adds T, and GetComponent returns it; for T = Transform this is
    /// the object's own transform. A null parent leaves the object at the root.
    /// </summary>
    private static T Make<T>(string name, Component parent = null) where T : Component
    {
        T component = new GameObject(name, typeof(T)).GetComponent<T>();
        component.transform.SetParent(parent?.transform);
        return component;
    }

    private static Transform Points(string name, params float[] xy)
    {
        Transform layer = Make<Transform>(name);
        // Coordinates come in pairs and children are numbered by pair: Points("LV3", 8, 8, -8, -8)
        // makes LV30 at (8,8) and LV31 at (-8,-8).
        for (int i = 0; i < xy.Length; i += 2)
        {
            Make<Transform>(name + i / 2, layer).position = new Vector3(xy[i], xy[i + 1]);
        }
        return layer;
    }

    private static CatHealth Health(Transform transform)
    {
        // Adds the component onto the given object and gives it Head and Fill images as children.
        CatHealth health = transform.gameObject.AddComponent<CatHealth>();
        health.Head = Make<Image>("Head", transform);
        health.Fill = Make<Image>("Fill", transform);
        return health;
    }
}

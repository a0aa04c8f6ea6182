/*
 * Exercises the game end to end with xUnit. Each test builds the scene with Example.Build,
 * advances fixed frames with Run (optionally holding keys), then checks positions, UI flags, icon
 * states and the sound names gathered in MasterAudio.Played. The constructor resets the engine and
 * strips the listeners from every static event field of GameEventManager, so one test's scene
 * never hears another's events. Parallel runs are disabled because all of this state is shared.
 */
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Example;
using static UnityEngine.KeyCode;
using State = CatHeadIcon.EState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        // xUnit creates a new class instance for every test, so this reset runs before each one.
        EngineHost.Reset();
        // The game's events are static, so they outlive a scene.
        foreach (FieldInfo field in typeof(GameEventManager).GetFields())
        {
            ((UnityEventBase)field.GetValue(null)).RemoveAllListeners();
        }
    }

    /// <summary>
    /// The default 0.1 s is three frames, just enough to start the round.
    /// </summary>
    private static MainScene Start(float seconds = 0.1f)
    {
        MainScene scene = Build();
        Run(seconds);
        return scene;
    }

    private static CatHeadIcon[] Icons() => SingletonMono<CatHeadIconContent>.Instance.GetComponentsInChildren<CatHeadIcon>();

    private static Cat[] Cats(MainScene scene) => scene.Layers.CatLayer.GetComponentsInChildren<Cat>();

    private static bool Shows(Component component) => component.gameObject.activeSelf;

    [Fact]
    public void RoundStartZoomsOutAndLoopsTheStormSounds()
    {
        MainScene scene = Start();
        Assert.Equal((4, 0f, false, false, true), (Icons().Count(i => i.State == State.NoFill), scene.Player.transform.position.x, Shows(scene.SuccessUI), Shows(scene.FailUI), scene.IsGameFinish));
        Assert.InRange(Camera.main.orthographicSize, 3.5f, 3.6f);
        Run(5);
        Assert.Equal((10f, false), (Camera.main.orthographicSize, scene.IsGameFinish));
        // Plays counted per name over about 5.1 s: the 5 s Rain clip has started twice, while the
        // 8 s Thunder and 6 s Wind clips have started once.
        Assert.Equal(new[] { 1, 2, 1 }, new[] { "Thunder", "Rain", "Wind" }.Select(n => MasterAudio.Played.Count(n.Equals)));
    }

    [Fact]
    public void RestartBringsANewPlayerAndOneSpawnLoop()
    {
        MainScene scene = Start(5);
        Player old = scene.Player;
        Run(0.1f, Backspace);
        // Comparing a UnityEngine.Object with true uses its bool conversion, which is false once
        // the object is destroyed; the old player is gone and the new one is alive.
        Assert.Equal((false, true, 0f, 0, State.NoFill), (old == true, scene.Player == true, scene.Player.transform.position.x, Cats(scene).Length, Icons()[0].State));
        Run(4);
        Assert.Single(Cats(scene));
        // The stopped loop would have made its second cat by now.
        Run(9.8f);
        Assert.Single(Cats(scene));
    }

    [Fact]
    public void CatsSpawnOnTheirTiersAtTheirPace()
    {
        MainScene scene = Start(3.9f);
        Assert.Empty(Cats(scene));
        Run(0.2f);
        // The first cat appears between 3.9 s and 4.1 s on the single LV1 point, (6,0).
        Assert.Equal((new Vector3(6, 0), State.Wait), (Cats(scene).Single().transform.position, Icons()[0].State));
        Run(20);
        // Within 20 more seconds the next two cats take the LV2 points, (-8,0) and (0,8).
        Assert.Equal(new[] { -8f, 0f }, Cats(scene).Skip(1).Select(c => c.transform.position.x).Order());
    }

    [Fact]
    public void ACatsDisplaysFollowItsHappinessUntilItDies()
    {
        MainScene scene = Build();
        // Set on the prefab before any frame runs. About 2 s after the cat appears near 4 s, 20
        // per second has taken roughly 40 of 100, so the value lies between 50 and 70.
        scene.CatPrefab.HappinessConsumePerSecond = 20;
        Run(6);
        Cat cat = Cats(scene).Single();
        CatHealth entry = SingletonMono<CatHealthContent>.Instance.GetComponentsInChildren<CatHealth>().Single();
        Assert.InRange(cat.Happy.Value, 50, 70);
        Assert.Equal((cat.Happy.Value / 100, cat.Happy.Value / 100, cat.CatHead.sprite), (cat.CatHealth.Fill.fillAmount, entry.Fill.fillAmount, entry.Head.sprite));
        Run(4);
        // Four more seconds drain the remaining happiness, so both the cat and its UI entry have
        // been destroyed.
        Assert.Equal((false, State.Die), (cat || entry, Icons()[0].State));
    }

    [Fact]
    public void ReachingACatRescuesItWithABuff()
    {
        MainScene scene = Start(4.1f);
        Run(1.2f, RightArrow);
        Assert.Equal((0, 1, State.Survive), (Cats(scene).Length, scene.PlayerData.RescueCat, Icons()[0].State));
        // The rescue plays exactly one buff sound.
        Assert.Single(MasterAudio.Played, n => scene.Buffs.Any(b => b.SFX == n));
    }

    [Fact]
    public void TheRoundIsWonOnceEveryCatIsDoneWith()
    {
        MainScene scene = Build();
        // At 50 per second an unreached cat lasts 2 s. With cats every 3 s, one is rescued and the
        // rest die within the next 11 s.
        scene.CatPrefab.HappinessConsumePerSecond = 50;
        scene.CatCreatePeriod = 3;
        Run(4.1f);
        Run(1.2f, RightArrow);
        Run(11);
        Assert.Equal((true, false, true), (Shows(scene.SuccessUI), Shows(scene.ZeroCatSuccess), Shows(scene.NonZeroCatSuccess)));
        Assert.Single(scene.CatsInSuccess.GetComponentsInChildren<Image>(), i => i.color == Color.white);
        // One rescued cat gives the non-zero success screen and the second achievement sprite.
        Assert.Equal(scene.AchievementSP[1], scene.Achievement.sprite);
    }

    [Fact]
    public void RunningOutOfHappinessFailsAndStopsThePlayerAndTheRound()
    {
        MainScene scene = Build();
        scene.CatPrefab.HappinessConsumePerSecond = 50;
        // Holding DownArrow for 22 s keeps the player outdoors until happiness runs out.
        Run(22, DownArrow);
        Assert.Equal((true, 1f, true), (Shows(scene.FailUI), MasterAudio.GetBusVolume("Sys"), MasterAudio.Played.Contains("Fail")));
        Vector3 position = scene.Player.transform.position;
        // Arrow keys no longer move the player once the round has failed.
        Run(15, UpArrow);
        // Every cat has died too, but the round is over already.
        Assert.Equal((position, State.Die, false), (scene.Player.transform.position, Icons()[3].State, Shows(scene.SuccessUI)));
    }

    [Fact]
    public void LeavingAndEnteringHomeSwapsTheScene()
    {
        MainScene scene = Start(2.1f);
        (bool, bool, int, float, float) Look() => (Shows(scene.Home.Body1), Shows(scene.Home.Body2), scene.GetComponentsInChildren<RainScript2D>().Length, Camera.main.orthographicSize, MasterAudio.GetBusVolume("Outside"));
        Run(0.6f, RightArrow);
        // The extra 1.2 s without keys lets the scene finish switching before it is sampled.
        Run(1.2f);
        Assert.Equal((true, false, 1, 3.5f, 1f), Look());
        Run(0.6f, LeftArrow);
        Run(1.2f);
        Assert.Equal((false, true, 0, 10f, 0f), Look());
    }

    [Fact]
    public void ThunderFlashesTheSceneOnlyOutdoors()
    {
        MainScene scene = Start(2.1f);
        // The thunder sound still plays at home, but the scene colour never flashes there.
        Assert.False(Flashes(scene));
        Assert.Contains(scene.ThunderSound, MasterAudio.Played);
        Assert.True(Flashes(scene, RightArrow));
        Run(1);
        // One second later the flash has faded back from the thunder colour.
        Assert.NotEqual(scene.ThunderSceneColor, scene.SceneRenderer.color);
    }

    // Thunder strikes at least once in 7 s.
    private static bool Flashes(MainScene scene, params KeyCode[] keys)
    {
        bool flashed = false;
        // 210 frames of 1/30 s make the 7 s window.
        for (int i = 0; i < 210; i++)
        {
            Run(FrameLength, keys);
            flashed |= scene.SceneRenderer.color == scene.ThunderSceneColor;
        }
        return flashed;
    }

    [Fact]
    public void ArrowKeysMoveThePlayerAndOnlyOutdoorsWearsItDown()
    {
        Player player = Start().Player;
        Run(1, UpArrow);
        // One second of UpArrow moves the player Speed units, so movement is Speed per second.
        Assert.Equal(player.Speed, player.transform.position.y, 3);
        Assert.InRange(player.Happy.Value, 97, 99.9f);
        Run(1, DownArrow);
        Run(1);
        // One second at home restores happiness all the way to Max.
        Assert.Equal(player.Happy.Max, player.Happy.Value);
    }

    [Fact]
    public void EachBuffDoesItsPartAndRestartUndoesTheBar()
    {
        MainScene scene = Start(4.1f);
        Player player = scene.Player;
        // Copied before the list is cut, so the two removed buffs can still be applied by hand.
        BuffBase[] buffs = scene.Buffs.ToArray();
        // The rescue's buff is then IncreaseHappy.
        scene.Buffs.RemoveRange(0, 2);
        Run(1.2f, RightArrow);
        buffs[0].ApplyTo(player);
        buffs[1].ApplyTo(player);
        Transform bar = SingletonMono<HappinessBar>.Instance.transform;
        // The expected values trace as follows: Speed rises by 2 to 7, the happiness Max goes from
        // 100 to 150, and the bar's width scale is 150 / 100 = 1.5.
        Assert.Equal((7f, 1f, 150f, 1.5f), (player.Speed, SingletonMono<FogMask>.Instance.ExtraScale, player.Happy.Max, bar.localScale.x));
        // Three buffs give three buff sounds, while the effect layer holds four children.
        Assert.Equal((4, 3), (scene.Layers.EffectLayer.Cast<Transform>().Count(), MasterAudio.Played.Count(n => buffs.Any(b => b.SFX == n))));
        Run(0.1f, Backspace);
        Assert.Equal(1, bar.localScale.x);
    }

    [Fact]
    public void TheFogFollowsHappinessOutdoorsAndClearsAtHome()
    {
        MainScene scene = Start(3);
        Transform fog = SingletonMono<FogMask>.Instance.transform;
        Assert.InRange(fog.localScale.x, 41.5f, 42);
        Run(4.6f, UpArrow);
        // h / 100 * (3.5 * 2 - Min 2) + 2
        Assert.Equal(scene.Player.Happy.Value / 20 + 2, fog.localScale.x, 0.2f);
    }

    [Fact]
    public void TheHappinessBarFillsWithThePlayersHappiness()
    {
        Player player = Start().Player;
        Run(2, UpArrow);
        Assert.InRange(player.Happy.Value, 90, 99);
        // With Max at 100 the fill equals Value / 100.
        Assert.Equal(player.Happy.Value / 100, SingletonMono<HappinessBar>.Instance.Fill.fillAmount);
    }

    [Fact]
    public void TheHeartShowsOnlyAtHome()
    {
        SpriteRenderer heart = Start().Player.GetComponentsInChildren<SpriteRenderer>()[0];
        Assert.True(heart.enabled);
        Run(1, UpArrow);
        Assert.False(heart.enabled);
    }

    [Fact]
    public void TheCamerasFollowThePlayerAndShareTheirSize()
    {
        MainScene scene = Start();
        Run(1, RightArrow);
        Assert.Equal((scene.Player.transform.position + new Vector3(0, 0, -10), Camera.main.orthographicSize), (Camera.main.transform.position, scene.BGCamera.orthographicSize));
    }

    [Fact]
    public void CattDestroysOnlyAnObjectNamedCat()
    {
        new GameObject("Catt", typeof(Catt), typeof(Collider2D));
        GameObject cat = new GameObject("Cat", typeof(Collider2D));
        GameObject clone = new GameObject("Cat(Clone)", typeof(Collider2D));
        Run(FrameLength);
        // The destroy matches the exact name "Cat", so "Cat(Clone)" survives the frame.
        Assert.Equal((false, true), (cat == true, clone == true));
    }

    [Fact]
    public void CreatePlacesItsObjectOnAWholePointOfItsRange()
    {
        // 200 objects make it very likely the random placement reaches both ends of each range.
        Transform[] created = Enumerable.Range(0, 200).Select(i => new GameObject("Create", typeof(Create)).transform).ToArray();
        Run(FrameLength);
        Assert.All(created, t => Assert.Equal(new Vector3((int)t.position.x, 0, (int)t.position.z), t.position));
        // Positions are whole numbers with x from -4 to 3, z from -9 to 8, and y always 0.
        Assert.Equal((-4f, 3f, -9f, 8f), (created.Min(t => t.position.x), created.Max(t => t.position.x), created.Min(t => t.position.z), created.Max(t => t.position.z)));
    }

    [Fact]
    public void HappinessClampsExhaustsOnceAndRecovers()
    {
        Happiness happy = new GameObject("Happiness").AddComponent<Happiness>();
        int exhausts = 0;
        happy.EventOnValueExhaust.AddListener(() => exhausts++);
        // Set clamps to the maximum of 100.
        happy.Set(150);
        Assert.Equal(100, happy.Value);
        happy.Reduce(120);
        happy.Add(30);
        // Reducing by 120 clamps the value at 0. The exhaust event fires once, and the later Add
        // of 30 does not lift the value while exhausted.
        Assert.Equal((0f, true, 1), (happy.Value, happy.IsExhausted, exhausts));
        happy.Recover();
        Assert.Equal((100f, false), (happy.Value, happy.IsExhausted));
    }

    [Theory]
    [InlineData(State.NoFill, false, false, true, 0f)]
    [InlineData(State.Wait, false, false, true, 1f)]
    [InlineData(State.Die, false, true, false, 0.5f)]
    [InlineData(State.Survive, true, false, true, 0.5f)]
    public void CatHeadIconShowsItsState(State state, bool yes, bool die, bool icon, float shade)
    {
        Start();
        CatHeadIcon head = Icons()[0];
        head.SetState(state);
        Assert.Equal((yes, die, die, icon), (Shows(head.Yes), Shows(head.No), Shows(head.Skull), Shows(head.Icon)));
        Assert.Equal((new Color(shade, shade, shade), state == State.Wait), (head.Icon.color, head.Heart.isPlaying));
    }
}

/*
 * Runs a round: StartGame resets the UI, player, cats, obstacles and audio, then Co_Focus zooms
 * the camera and clears IsGameFinish to allow play. Cats spawn on a timer at random points from
 * three tiers of spawn parents. Home's enter and exit events switch lighting, audio buses, rain,
 * clouds and camera size. Co_Thunder flashes the scene while the player is outside. Player death
 * and Win set IsGameFinish and show the fail or success UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// Scene parents; each child of a RandomPosLayer is a candidate cat spawn point for Co_CreateCats.
/// </summary>
[System.Serializable]
public class Layers
{
    public Transform PlayerLayer;
    public Transform CatLayer;
    public Transform RandomPosLayerLV1;
    public Transform RandomPosLayerLV2;
    public Transform RandomPosLayerLV3;
    public Transform EffectLayer;
}

public class PlayerData
{
    /// <summary>
    /// Read by Win; StartGame makes a new PlayerData, so each round starts at zero.
    /// </summary>
    public int RescueCat = 0;
}

public class MainScene : SingletonMono<MainScene>
{
    /// <summary>
    /// Static, so FogMask also uses it in its easing rate.
    /// </summary>
    public static float ChangeSceneDuration = 1f;

    public Layers Layers;

    /// <summary>
    /// Cats spawned per round, also passed to the head-icon row as its slot count.
    /// </summary>
    public int CatCount = 4;
    public float CatCreatePeriod = 10f;
    public PlayerData PlayerData;

    public Transform Sun;
    public RoleCamera RoleCamera;
    public Home Home;

    public Player PlayerPrefab;
    public RectTransform FailUI;
    public Cat CatPrefab;
    public DigitalRuby.RainMaker.RainScript2D RainPrefab;

    public SpriteRenderer SceneRenderer;

    public float InHomeCameraSize = 10f;
    /// <summary>
    /// Also feeds the FogMask radius formula.
    /// </summary>
    public float OutHomeCameraSize = 3.5f;

    public Color InsideSceneColor = Color.white;
    public Color OutsideSceneColor;

    public Transform BuffContent;

    public Color ThunderSceneColor;
    public string ThunderSound;

    public Transform Clouds;

    public Transform CatsInSuccess;
    public Transform SuccessUI;

    public Transform TempObstacle;

    public Transform MainUI;

    public Transform ZeroCatSuccess;
    public Transform NonZeroCatSuccess;
    public Image Achievement;

    public Transform ZeroCatNext;
    public Transform NonZeroCatNext;

    public List<BuffBase> Buffs = new List<BuffBase>();
    public float FocusSceneDuration = 2f;
    public Camera BGCamera;

    public List<Sprite> AchievementSP = new List<Sprite>();

    public Player Player
    {
        get;
        private set;
    }

    /// <summary>
    /// True during the opening zoom and after a fail or win; while true, entering or leaving home
    /// does not resize the camera.
    /// </summary>
    public bool IsGameFinish
    {
        get;
        private set;
    }

    /// <summary>
    /// Kept so StartGame can stop the previous run's coroutine on restart.
    /// </summary>
    private Coroutine m_createCatCo;

    private Coroutine m_focusCo;

    private DigitalRuby.RainMaker.RainScript2D m_rain;


    protected override void Awake()
    {
        base.Awake();
        GameEventManager.Event_Scene_EnterHome.AddListener(OnEnterHome);
        GameEventManager.Event_Scene_ExitHome.AddListener(OnExitHome);
        GameEventManager.Event_Player_Die.AddListener(OnPlayerDie);
    }

    private void Start()
    {
        // StartGame creates the player before Co_Thunder's first strike, at least 3 s later, reads
        // Player.
        StartGame();
        

        // Each group replays as soon as its clip ends.
        StartCoroutine(Co_PlaySound("Thunder"));
        StartCoroutine(Co_PlaySound("Rain"));
        StartCoroutine(Co_PlaySound("Wind"));
        StartCoroutine(Co_Thunder());
    }

    private IEnumerator Co_Thunder()
    {
        while (true)
        {
            // The integer overload excludes the maximum, so the wait is 3, 4, 5 or 6 s.
            yield return new WaitForSeconds(Random.Range(3, 7));
            StartThunder();

            // Half the time a second strike follows 0.3–0.7 s later.
            if(Random.Range(0f, 100f) < 50f)
            {
                yield return new WaitForSeconds(Random.Range(0.3f, 0.7f));
                StartThunder();
            }
        }
    }

    private void StartThunder()
    {
        // The flash only happens outside; the thunder sound plays either way.
        if (Player.IsOutHome)
        {
            // Capturing the current colour lets the flash return to it, even mid-fade.
            Color nowColor = SceneRenderer.color;

            Sequence seq = DOTween.Sequence();
            // Callbacks start the obstacle tweens without waiting for them; the sequence times
            // itself on the scene renderer, giving 0.1 s to the flash colour and 0.2 s back.
            seq.AppendCallback(() =>
            {
                foreach (SpriteRenderer spr in TempObstacle.GetComponentsInChildren<SpriteRenderer>())
                {
                    spr.DOColor(ThunderSceneColor, 0.1f);
                }
            });
            seq.Append(SceneRenderer.DOColor(ThunderSceneColor, 0.1f));
            seq.AppendCallback(() =>
            {
                foreach (SpriteRenderer spr in TempObstacle.GetComponentsInChildren<SpriteRenderer>())
                {
                    spr.DOColor(nowColor, 0.2f);
                }
            });
            seq.Append(SceneRenderer.DOColor(nowColor, 0.2f));
        }

        MasterAudio.PlaySoundAndForget(ThunderSound);
    }

    private void InitGame()
    {

    }

    private void Update()
    {
        // Backspace restarts the round at any time.
        if(Input.GetKeyDown(KeyCode.Backspace))
        {         
            StartGame();
        }
    }

    public void StartGame()
    {
        // Set at the start so the camera is left alone until Co_Focus ends.
        IsGameFinish = true;

        SuccessUI.gameObject.SetActive(false);
        FailUI.gameObject.SetActive(false);

        PlayerData = new PlayerData();
        SingletonMono<CatHeadIconContent>.Instance.SetIcons(CatCount);

        // Playlist to full at once, and the Outside and Sys buses muted.
        MasterAudio.FadePlaylistToVolume(1f, 0f);
        MasterAudio.SetBusVolumeByName("Outside", 0f);
        MasterAudio.SetBusVolumeByName("Sys", 0f);
        MasterAudio.StopBus("Sys");

        if (Player != null)
        {
            Destroy(Player.gameObject);
        }

        Player = Instantiate(PlayerPrefab, Layers.PlayerLayer);
        Player.transform.position = Home.transform.position;

        // Destroying each cat also removes its health entry through Cat.OnDestroy.
        foreach (Transform tran in Layers.CatLayer)
        {
            Destroy(tran.gameObject);
        }

        // Stopped first so two spawners never run together after a restart.
        if (m_createCatCo != null)
        {
            StopCoroutine(m_createCatCo);
        }
        m_createCatCo = StartCoroutine(Co_CreateCats());

        foreach (Transform trans in TempObstacle)
        {
            // Each obstacle has an even chance of being active this round.
            trans.gameObject.SetActive(Random.Range(0, 100) < 50);
        }

        if (m_focusCo != null)
        {
            StopCoroutine(m_focusCo);
        }
        m_focusCo = StartCoroutine(Co_Focus());
    }

    public IEnumerator Co_Focus()
    {
        // DOKill stops a zoom still running from an earlier start before snapping to
        // OutHomeCameraSize.
        Camera.main.DOKill();
        Camera.main.orthographicSize = OutHomeCameraSize;
        Camera.main.DOOrthoSize(InHomeCameraSize, FocusSceneDuration).SetEase(Ease.InQuad);
        // Play is unlocked only after the zoom has had its full duration.
        yield return new WaitForSeconds(FocusSceneDuration);
        CheckGame();
    }

    private void CheckGame()
    {
        IsGameFinish = false;
    }

    private IEnumerator Co_CreateCats()
    {
        // The first cat appears 4 s after the start.
        yield return new WaitForSeconds(4f);
        // Children are copied into lists so chosen points can be removed without changing the
        // hierarchy.
        List<Transform> transLV1 = new List<Transform>();
        foreach (Transform trans in Layers.RandomPosLayerLV1)
        {
            transLV1.Add(trans);
        }

        List<Transform> transLV2 = new List<Transform>();
        foreach (Transform trans in Layers.RandomPosLayerLV2)
        {
            transLV2.Add(trans);
        }

        List<Transform> transLV3 = new List<Transform>();
        foreach (Transform trans in Layers.RandomPosLayerLV3)
        {
            transLV3.Add(trans);
        }

        // Cat 0 uses tier 1, cats 1–2 tier 2 and the rest tier 3; with CatCount 4 that is LV1,
        // LV2, LV2, LV3.
        for (int i = 0; i < CatCount; i++)
        {
            List<Transform> trans = new List<Transform>();
            if (i < 1)
            {
                trans = transLV1;
            }
            else if (i < 3)
            {
                trans = transLV2;
            }
            else if (i < CatCount)
            {
                trans = transLV3;
            }

            

            Transform rndTran = trans[Random.Range(0, trans.Count)];
            // Removing the point keeps two cats of one tier off the same spot within this run.
            trans.Remove(rndTran);

            Cat cat = Instantiate(CatPrefab, Layers.CatLayer);
            
            cat.transform.position = rndTran.position;

            SingletonMono<CatHeadIconContent>.Instance.FillACat();
            

            // The wait also follows the last cat before the coroutine ends.
            yield return new WaitForSeconds(CatCreatePeriod);
        }
    }

    private void OnPlayerDie()
    {
        IsGameFinish = true;
        FailUI.gameObject.SetActive(true);
        // Only the Sys bus fades in, so the Fail sound is heard over the muted outside audio.
        MasterAudio.FadeBusToVolume("Sys", 1f, ChangeSceneDuration);
        MasterAudio.PlaySoundAndForget("Fail");
    }

    private void OnEnterHome()
    {
        Sun.DORotate(new Vector3(0, 0, 0), ChangeSceneDuration);
        BGCamera.DOColor(InsideSceneColor, ChangeSceneDuration);

        if (!IsGameFinish)
        {
            // Skipped while IsGameFinish is set, so the intro zoom or end screen keeps its camera
            // size.
            RoleCamera.SetOrthSize(InHomeCameraSize, ChangeSceneDuration);
        }
        MasterAudio.FadePlaylistToVolume(1f, ChangeSceneDuration);
        MasterAudio.FadeBusToVolume("Outside", 0f, ChangeSceneDuration);

        MasterAudio.PlaySoundAndForget("OpenDoor");

        // Inside there is no rain; m_rain is nulled so the next exit starts clean.
        if (m_rain != null)
        {
            Destroy(m_rain.gameObject);
        }


        m_rain = null;

        SceneRenderer.DOColor(InsideSceneColor, ChangeSceneDuration);

        foreach (SpriteRenderer spr in TempObstacle.GetComponentsInChildren<SpriteRenderer>())
        {
            spr.DOColor(InsideSceneColor, ChangeSceneDuration);
        }


        // Clouds drop back to y 0 with an overshoot ease.
        Clouds.DOMoveY(0f, ChangeSceneDuration).SetEase(Ease.OutBack);
    }

    private void OnExitHome()
    {
        Sun.DORotate(new Vector3(0, 180, 0), ChangeSceneDuration);
        BGCamera.DOColor(OutsideSceneColor, ChangeSceneDuration);

        if (!IsGameFinish)
        {
            RoleCamera.SetOrthSize(OutHomeCameraSize, ChangeSceneDuration);
        }
        MasterAudio.FadePlaylistToVolume(0f, ChangeSceneDuration);
        MasterAudio.FadeBusToVolume("Outside", 1f, ChangeSceneDuration);

        MasterAudio.PlaySoundAndForget("CloseDoor");

        if (m_rain != null)
        {
            Destroy(m_rain.gameObject);
        }
       

        // A fresh rain object is made on every exit, replacing any previous one.
        m_rain = Instantiate(RainPrefab, transform);

        SceneRenderer.DOColor(OutsideSceneColor, ChangeSceneDuration);

        foreach (SpriteRenderer spr in TempObstacle.GetComponentsInChildren<SpriteRenderer>())
        {
            spr.DOColor(OutsideSceneColor, ChangeSceneDuration);
        }

        // Killing the drop tween first keeps it from pulling the clouds back down after they are
        // moved to y 40.
        Clouds.DOKill();
        Clouds.transform.position = new Vector3(0f, 40f, 0f);
    }

    private IEnumerator Co_PlaySound(string soundGroupName)
    {
        while (true)
        {
            // Waits the length of the clip that was just played, then plays the group again.
            yield return new WaitForSeconds(MasterAudio.PlaySound(soundGroupName).ActingVariation.VarAudio.clip.length);
        }
    }

    /// <summary>
    /// Ends the round with success: shows the UI, marks rescued cats and switches the audio to the
    /// Sys bus.
    /// </summary>
    public void Win()
    {
        IsGameFinish = true;

        SuccessUI.gameObject.SetActive(true);

        List<Image> crossImages = new List<Image>();
        // All slots start black; then RescueCat slots picked at random without repeats turn white.
        foreach (Transform trans in CatsInSuccess)
        {
            trans.GetComponent<Image>().color = Color.black;
            crossImages.Add(trans.GetComponent<Image>());
        }

        for (int i = 0; i < PlayerData.RescueCat; i++)
        {
            Image image = crossImages[Random.Range(0, crossImages.Count)];
            crossImages.Remove(image);
            image.color = Color.white;
        }

        MasterAudio.FadePlaylistToVolume(0f, ChangeSceneDuration);
        MasterAudio.FadeBusToVolume("Outside", 0f, ChangeSceneDuration);
        MasterAudio.FadeBusToVolume("Sys", 1f, ChangeSceneDuration);


        MasterAudio.PlaySoundAndForget("Success");

        // Separate panels for rescuing none versus at least one cat.
        ZeroCatSuccess.gameObject.SetActive(PlayerData.RescueCat == 0);
        NonZeroCatSuccess.gameObject.SetActive(PlayerData.RescueCat != 0);

        ZeroCatNext.gameObject.SetActive(PlayerData.RescueCat == 0);
        NonZeroCatNext.gameObject.SetActive(PlayerData.RescueCat != 0);



        // The index wraps; with 3 sprites and 4 rescued cats it picks sprite 1.
        Achievement.sprite = AchievementSP[PlayerData.RescueCat % AchievementSP.Count];
        Achievement.SetNativeSize();
    }
}

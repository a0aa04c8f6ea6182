/*
 * Drives one cat's happiness: on spawn it plays effects, creates a health entry in the shared list
 * UI, fills happiness to max, then drains it every frame. Each happiness change updates both the
 * list entry and the cat's own CatHealth. When happiness runs out the cat destroys itself and
 * reports a death to the head-icon UI, and destroying it also removes its list entry.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Cat : MonoBehaviour
{
    public ParticleSystem ShowVFX;
    public string ShowSound;

    public SpriteRenderer CatHead;
    public Happiness Happy;
    public CatHealth CatHealth;

    /// <summary>
    /// Happiness lost per second; from a Max of 100 a cat lasts about 100 / 2.1 ≈ 47.6 s.
    /// </summary>
    public float HappinessConsumePerSecond = 2.1f;
    /// <summary>
    /// UI entry created in Start under CatHealthContent, separate from the CatHealth field on the
    /// cat itself.
    /// </summary>
    private CatHealth m_catHealth;

    
    private void Awake()
    {
        // Listeners are added in Awake so the Recover call in Start already reaches
        // OnHappyChanged.
        Happy.EventOnValueChanged.AddListener(OnHappyChanged);
        Happy.EventOnValueExhaust.AddListener(OnUnhappy);
    }

    private void Start()
    {
        ParticleSystem particle = Instantiate(ShowVFX, SingletonMono<MainScene>.Instance.Layers.EffectLayer);
        particle.transform.position = transform.position;

        MasterAudio.PlaySoundAndForget(ShowSound);

        CatHealth c = Instantiate(SingletonMono<CatHealthContent>.Instance.Prefab, SingletonMono<CatHealthContent>.Instance.transform);
        SingletonMono<CatHealthContent>.Instance.AppendChild(c.transform as RectTransform);
        // Must be assigned before Recover, because Recover fires OnHappyChanged, which uses
        // m_catHealth.
        m_catHealth = c.Init(this);
        CatHealth.Init(this);
        Happy.Recover();
    }

    private void Update()
    {
        // Scaled by deltaTime so the drain is per second, not per frame.
        Happy.Reduce(HappinessConsumePerSecond * Time.deltaTime);
    }

    private void OnHappyChanged(float value)
    {
        m_catHealth.ChangeHappy(Happy);
        CatHealth.ChangeHappy(Happy);
    }

    /// <summary>
    /// Runs once, since Happiness stops firing after it is exhausted.
    /// </summary>
    private void OnUnhappy()
    {
        Destroy(gameObject);
        SingletonMono<CatHeadIconContent>.Instance.KillCat();
    }

    private void OnDestroy()
    {
        // Also runs when MainScene.StartGame clears the cat layer, so restarts remove the list
        // entries too.
        if (m_catHealth != null)
        {
            Destroy(m_catHealth.gameObject);
        }
    }
}

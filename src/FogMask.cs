/*
 * Scales the fog mask so the visible area grows with the player's happiness. SetRadius, called
 * through the player-happiness event, only sets a target scale; Update eases the real scale toward
 * it each frame, and Clear sets a large fixed target.
 */
using UnityEngine;

public class FogMask : SingletonMono<FogMask>
{
    public float ClearRadius = 42f;
    public float Min;
    public float ExtraScale;

    private Vector3 m_scale;

    protected override void Awake()
    {
        base.Awake();
        GameEventManager.Event_Player_HappinessChanged.AddListener(SetRadius);
    }

    public void SetRadius(Happiness happiness)
    {
        // Maps happiness onto the range from Min to twice the outside camera size plus ExtraScale.
        // For example, happiness 50 of 0–100, camera 3.5, ExtraScale 0 and Min 2 gives 0.5 × (7 −
        // 2) + 2 = 4.5.
        float scale = (happiness.Value / (happiness.Max - happiness.Min)) * ((SingletonMono<MainScene>.Instance.OutHomeCameraSize + ExtraScale) * 2 - Min) + Min;
        m_scale = new Vector3(scale, scale, 1);
    }

    private void Update()
    {
        // Moves a fraction deltaTime / ChangeSceneDuration × 3 of the gap each frame; at 60 fps
        // and 1 s that is about 5%, so the scale settles in well under a second.
        transform.localScale = Vector3.Lerp(transform.localScale, m_scale, Time.deltaTime / MainScene.ChangeSceneDuration * 3f);
    }

    public void Clear()
    {
        m_scale = new Vector3(ClearRadius, ClearRadius, 1);
    }
}

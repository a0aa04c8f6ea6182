/*
 * Keeps the player's happiness bar in step. Awake registers the singleton and then subscribes to
 * the player's happiness event, whose handler sets the fill to value over maximum; SetScale
 * stretches only the width.
 */
using UnityEngine;
using UnityEngine.UI;

public class HappinessBar : SingletonMono<HappinessBar>
{
    public Image Fill;

    protected override void Awake()
    {
        base.Awake();
        GameEventManager.Event_Player_HappinessChanged.AddListener(OnHappinessChanged);
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, transform.localScale.y, transform.localScale.z);
    }

    private void OnHappinessChanged(Happiness happiness)
    {
        Fill.fillAmount = happiness.Value / happiness.Max;
    }
}

/*
 * Buff asset that raises the player's maximum happiness and widens the happiness bar to match.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IncreaseHappy", menuName = "【增益】/IncreaseHappy")]
public class BuffIncreaseHappy : BuffBase
{
    public float Increase;
    public override void ApplyTo(Player player)
    {
        base.ApplyTo(player);
        // This runs before Max grows, so the ratio uses the old maximum: an Increase of 20 on a
        // Max of 100 gives a scale of 1.2.
        SingletonMono<HappinessBar>.Instance.SetScale(1 + Increase / player.Happy.Max);
        player.Happy.Max += Increase;
    }

    public override void Undo(Player player)
    {
        // Undo resets the bar's scale to 1 only if the bar instance still exists.
        if (SingletonMono<HappinessBar>.Instance != null)
        {
            SingletonMono<HappinessBar>.Instance.SetScale(1f);
        }
    }
}

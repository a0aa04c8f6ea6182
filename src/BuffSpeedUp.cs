/*
 * Creates a buff asset that adds AddSpeed to the player's Speed after the shared effect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpeedUp", menuName = "【增益】/SpeedUp")]
public class BuffSpeedUp : BuffBase
{
    public float AddSpeed;

    public override void ApplyTo(Player player)
    {
        base.ApplyTo(player);
        // Each apply adds again, so two pickups stack.
        player.Speed += AddSpeed;
    }
}

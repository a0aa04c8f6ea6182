/*
 * Creates a buff asset that widens the fog-of-war view by adding IncreaseView to the FogMask
 * singleton's ExtraScale.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IncreaseView", menuName = "【增益】/IncreaseView")]
public class BuffIncreaseView : BuffBase
{
    public float IncreaseView;

    public override void ApplyTo(Player player)
    {
        base.ApplyTo(player);

        FogMask fogMask = SingletonMono<FogMask>.Instance;
        // ExtraScale is read only inside FogMask.SetRadius, so the wider view shows up at the next
        // happiness change, not at once.
        fogMask.ExtraScale += IncreaseView;
    }

    public override void Undo(Player player)
    {
    }
}

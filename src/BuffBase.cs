/*
 * Gives every buff a shared apply step: it spawns the VFX particle at the player's position under
 * the scene's effect layer and plays the SFX sound, and subclasses add their own effect on top.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BuffBase : ScriptableObject
{
    public ParticleSystem VFX;
    public string SFX;

    /// <summary>
    /// Subclasses call this base first, so every buff gets the same visual and sound feedback
    /// before its own change.
    /// </summary>
    public virtual void ApplyTo(Player player)
    {
        ParticleSystem particle = Instantiate(VFX, SingletonMono<MainScene>.Instance.Layers.EffectLayer);
        particle.transform.position = player.transform.position;

        MasterAudio.PlaySoundAndForget(SFX);
    }

    /// <summary>
    /// Does nothing in the base class.
    /// </summary>
    public virtual void Undo(Player player)
    {
    }
}

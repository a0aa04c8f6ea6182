// Stand-in for Master Audio (DarkTonic.MasterAudio): no sound is made. It keeps the sound groups
// that the scene gives it, the volumes and the names played.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio;

public record PlaySoundResult(SoundGroupVariation ActingVariation);

public record SoundGroupVariation(AudioSource VarAudio);

public static class MasterAudio
{
    public static readonly List<string> Played = new List<string>();
    private static readonly Dictionary<string, AudioClip> s_groups = new Dictionary<string, AudioClip>();
    // Each bus's fade; the playlist's bus is "".
    private static readonly Dictionary<string, (float from, float to, float start, float time)> s_volumes = new Dictionary<string, (float, float, float, float)>();

    public static void AddSoundGroup(string name, AudioClip clip) => s_groups[name] = clip;

    public static float GetBusVolume(string bus)
    {
        (float from, float to, float start, float time) = s_volumes.GetValueOrDefault(bus, (1, 1, 0, 0));
        return time > 0 ? from + (to - from) * Mathf.Clamp((Time.time - start) / time, 0, 1) : to;
    }

    public static void PlaySoundAndForget(string name) => PlaySound(name);

    public static PlaySoundResult PlaySound(string name)
    {
        Played.Add(name);
        return new PlaySoundResult(new SoundGroupVariation(new AudioSource { clip = s_groups.GetValueOrDefault(name) }));
    }

    public static void FadePlaylistToVolume(float volume, float time) => FadeBusToVolume("", volume, time);

    public static void SetBusVolumeByName(string bus, float volume) => FadeBusToVolume(bus, volume, 0);

    public static void FadeBusToVolume(string bus, float volume, float time) => s_volumes[bus] = (GetBusVolume(bus), volume, Time.time, time);

    /// <summary>
    /// Does nothing here, where Master Audio stops every sound playing on the bus.
    /// </summary>
    public static void StopBus(string bus)
    {
    }

    internal static void Clear()
    {
        Played.Clear();
        s_groups.Clear();
        s_volumes.Clear();
    }
}

/*
 * Plays clips from an inspector-filled array through one shared AudioSource, using static calls
 * that go through the instance set in Awake, so Awake must run before any call.
 */
using UnityEngine;

public class SoundManagerController : MonoBehaviour
{
    public static SoundManagerController Instance;

    public AudioClip[] AudioClips;

    void Awake()
    {
        Instance = this;
    }

    public static void PlaySound(SoundType index)
    {
        if(index==SoundType.noSound) return;
        if (index == SoundType.onOver) return;
        // The enum's integer value indexes AudioClips directly, so the enum order must match the
        // array order; out-of-range values are only logged.
        if ((int) index >= 0 && (int) index < Instance.AudioClips.Length)
        {
            Instance.audio.PlayOneShot(Instance.AudioClips[(int) index]);
        }
        else
        {
            ESDebug.LogError("SoundManager : trying to play Sound with index = " + (int) index);
        }
    }

    public static void StopSound(SoundType index)
    {
        if (index == SoundType.noSound) return;
        if (index == SoundType.onOver) return;
        if ((int)index >= 0 && (int)index < Instance.AudioClips.Length)
        {
            // Pauses the whole shared source; the index only decides whether the pause runs.
            Instance.audio.Pause();

        }
        else
        {
            ESDebug.LogError("SoundManager : trying to play Sound with index = " + (int)index);
        }
    }
}

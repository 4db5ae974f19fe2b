/*
 * On Start, writes the global SoundManager's current sound and music values back into it, and
 * offers setters that forward to it.
 */
using Game.Managers;
using UnityEngine;

public class LocalSoundManager : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        SetSoundVolume(SoundManager.instance.GetSoundValue());
        SetMusicVolume(SoundManager.instance.GetMusicValue());
    }

    public void SetSoundVolume(float value)
    {
        SoundManager.instance.SetSoundValue(value);
    }

    public void SetMusicVolume(float value)
    {
        SoundManager.instance.SetMusicValue(value);
    }
}

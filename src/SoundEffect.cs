/*
 * Plays or stops two serialized AudioSources together; both must be assigned, as neither call
 * checks for null.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
    [SerializeField]
    private AudioSource beginAudioSource;
    [SerializeField]
    private AudioSource updateAudioSource;

    public void Begin()
    {
        beginAudioSource.Play();
        updateAudioSource.Play();
    }

    public void End()
    {
        beginAudioSource.Stop();
        updateAudioSource.Stop();
    }
}

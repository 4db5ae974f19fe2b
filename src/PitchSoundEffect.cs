/*
 * Sets the attached AudioSource's pitch to a shared static AllPitch times this component's Pitch;
 * changing either recomputes it, the static one through an event that enabled instances subscribe
 * to.
 */
using UnityEngine;

public delegate void ChangePitchHandler();

[RequireComponent(typeof(AudioSource))]
public class PitchSoundEffect : MonoBehaviour
{
    [SerializeField]
    private float _pitch = 1f;
    public float Pitch { get { return _pitch; } set { _pitch = value; ChangePitch(); } }
    private AudioSource _audioSource;
    public AudioSource m_AudioSource { get { if (_audioSource == null) {
                _audioSource = GetComponent<AudioSource>();
            } return _audioSource; } }
    private static event ChangePitchHandler OnChangePitch;

    private static float _allPitch = 1f;
    public static float AllPitch { get { return _allPitch; } set { _allPitch = value; if (OnChangePitch != null) OnChangePitch(); } }

    protected virtual void OnEnable()
    {
        // Applies the current product right away, since AllPitch may have changed while this was
        // disabled.
        ChangePitch();
        OnChangePitch += ChangePitch;
    }

    protected virtual void OnDisable()
    {
        OnChangePitch -= ChangePitch;
    }

    private void ChangePitch()
    {
        m_AudioSource.pitch = AllPitch * Pitch;
    }
}

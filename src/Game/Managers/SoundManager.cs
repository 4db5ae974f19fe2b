using UnityEngine;

namespace Game.Managers
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;

        [SerializeField]
        private AudioSource music;

        void Awake()
        {
            instance = this;
        }

        public float GetSoundValue()
        {
            return PlayerPrefs.GetFloat("SoundValue", 1f);
        }

        public void SetSoundValue(float value)
        {
            PlayerPrefs.SetFloat("SoundValue", value);
            AudioListener.volume = value;
        }

        public float GetMusicValue()
        {
            return PlayerPrefs.GetFloat("MusicValue", 1f);
        }

        public void SetMusicValue(float value)
        {
            PlayerPrefs.SetFloat("MusicValue", value);
            music.volume = value;
        }
    }
}

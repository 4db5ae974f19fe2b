using System;
using UnityEngine;

namespace Game.UI
{
    public class UIGame : MonoBehaviour
    {
        public static UIGame Instance { get; private set; }

        private float timeScaleBeforePause = 1f;

        public event Action OnResume;

        /// <summary>
        /// The channel menu hooks the pause buttons here, while Canvas/Pause is still active.
        /// </summary>
        void Awake()
        {
            Instance = this;
            AMenu.CreateInstance();
            AMenu.mInstance.addListener();
            PausePanel.SetActive(false);
        }

        private GameObject PausePanel
        {
            get { return transform.Find("Canvas/Pause").gameObject; }
        }

        public void Pause()
        {
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
            PausePanel.SetActive(true);
        }

        public void Resume()
        {
            Time.timeScale = timeScaleBeforePause;
            PausePanel.SetActive(false);
            if (OnResume != null) OnResume();
        }
    }
}

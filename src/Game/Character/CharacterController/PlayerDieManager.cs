using System;
using UnityEngine;

namespace Game.Character.CharacterController
{
    public class PlayerDieManager : MonoBehaviour
    {
        public static PlayerDieManager Instance { get; private set; }

        [SerializeField]
        private Player player;

        public event Action<float> PlayerDiedEvent;

        void Awake()
        {
            Instance = this;
            player.DiedEvent += OnPlayerDied;
        }

        void OnPlayerDied()
        {
            if (PlayerDiedEvent != null) PlayerDiedEvent(Time.time);
        }
    }
}

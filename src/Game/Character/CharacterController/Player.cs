using System;
using Game.Character.Stats;

namespace Game.Character.CharacterController
{
    public class Player : HitEntity
    {
        public PlayerStats stats = new PlayerStats();
        public float OnCollisionKnockingTreshold = 10f;

        public event Action PlayerEnableEvent;
        public event Action PlayerDisableEvent;
        public event Action<bool> PlayerGetInOutVehicleEvent;
        public event Action DiedEvent;

        void OnEnable()
        {
            if (PlayerEnableEvent != null) PlayerEnableEvent();
        }

        void OnDisable()
        {
            if (PlayerDisableEvent != null) PlayerDisableEvent();
        }

        public void GetInOutVehicle(bool getIn)
        {
            if (PlayerGetInOutVehicleEvent != null) PlayerGetInOutVehicleEvent(getIn);
        }

        public void Die()
        {
            if (DiedEvent != null) DiedEvent();
        }
    }
}

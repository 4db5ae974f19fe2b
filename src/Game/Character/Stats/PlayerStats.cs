using System;
using System.Collections.Generic;

namespace Game.Character.Stats
{
    public class PlayerStats
    {
        /// <summary>
        /// AccelerationForce is the slowed time scale, AccelerationTime the seconds it may last.
        /// </summary>
        private readonly Dictionary<StatsList, float> stats = new Dictionary<StatsList, float>
        {
            { StatsList.AccelerationForce, 0.5f },
            { StatsList.AccelerationTime, 5f }
        };

        public event Action<StatsList> OnUpdateState;

        public float GetPlayerStat(StatsList stat)
        {
            return stats[stat];
        }

        public void SetPlayerStat(StatsList stat, float value)
        {
            stats[stat] = value;
            if (OnUpdateState != null) OnUpdateState(stat);
        }
    }
}

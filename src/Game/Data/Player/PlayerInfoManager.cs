using UnityEngine;

namespace Game.Data.Player
{
    public class PlayerInfoManager
    {
        public static int Gems
        {
            get { return PlayerPrefs.GetInt("Gems", 0); }
            set { PlayerPrefs.SetInt("Gems", value); }
        }
    }
}

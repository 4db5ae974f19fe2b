using UnityEngine;

namespace Game.Weapons
{
    public class Weapon : MonoBehaviour
    {
        public float AttackDelay = 0.5f;
    }
}

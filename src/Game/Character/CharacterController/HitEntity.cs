using Game.Factions;
using UnityEngine;

namespace Game.Character.CharacterController
{
    public class HitEntity : MonoBehaviour
    {
        public Faction Faction;
    }
}

using System;
using UnityEngine;

namespace Game.Weapons
{
    public class WeaponController : MonoBehaviour
    {
        [SerializeField]
        private Weapon currentWeapon;

        public event Action<Weapon, Weapon> OnChangeWeapon;

        public Weapon CurrentWeapon
        {
            get { return currentWeapon; }
        }

        public void ChangeWeapon(Weapon weapon)
        {
            Weapon oldWeapon = currentWeapon;
            currentWeapon = weapon;
            if (OnChangeWeapon != null) OnChangeWeapon(oldWeapon, weapon);
        }
    }
}

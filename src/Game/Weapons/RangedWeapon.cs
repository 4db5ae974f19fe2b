namespace Game.Weapons
{
    public class RangedWeapon : Weapon
    {
        public float RechargeDelay = 2f;
    }
}

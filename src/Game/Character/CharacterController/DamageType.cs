namespace Game.Character.CharacterController
{
    public enum DamageType
    {
        Bullet,
        Collision,
        Energy,
        Explosion,
        Instant,
        MeleeHit,
        Water
    }
}

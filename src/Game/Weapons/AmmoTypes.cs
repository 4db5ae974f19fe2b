namespace Game.Weapons
{
    public enum AmmoTypes
    {
        None,
        mm9,
        Magnum357,
        NATO556mm,
        mm762,
        cal12,
        Rocket,
        HomingRocket,
        Grenade,
        Battery,
        HVBattery
    }
}

namespace Game.Character.Stats
{
    public enum StatsList
    {
        AccelerationForce,
        AccelerationTime
    }
}

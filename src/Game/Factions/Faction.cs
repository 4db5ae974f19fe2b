namespace Game.Factions
{
    public enum Faction
    {
        Player,
        Enemy,
        Neutral
    }
}

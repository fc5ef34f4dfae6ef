/// <summary>
/// Rarity tiers from Common to Legendary; Count comes after the last tier, so its value equals the
/// number of tiers, four.
/// </summary>
public enum Rarity
{
    Common, Rare, Epic, Legendary, Count
}

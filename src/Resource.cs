/// <summary>
/// A consumable that refills one of the player's needs; the pick-up is reported to the server.
/// </summary>
public abstract class Resource : Consumable
{
}

/*
 * Marks a multiplayer entity as the sending or receiving side.
 */
namespace NorviRen.FollowDORLATRA.Enums
{
    public enum MultiplayerEntityType
    {
        Sender,
        Reciever
    }
}

/*
 * Where a piece of networked data came from: Socket.IO, UNet, REST, local, or other.
 */
namespace NorviRen.FollowDORLATRA.Enums
{
    public enum DataSource
    {
        SocketIO,
        Unet,
        REST,
        Local,
        Other
    }
}

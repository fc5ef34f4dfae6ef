/*
 * Lets an object report whether its network updates are Important or None.
 */
using NorviRen.FollowDORLATRA.Enums;

namespace Assets.Scripts.Networking
{
    public interface INetworkRelevant
    {
         NetworkRelevancy GetNetworkRelevancy();
    }
}

/*
 * Lets an object receive the NetworkService it depends on through Inject.
 */
using NorviRen.FollowDORLATRA.Networking;

namespace Networking.Interfaces
{
    public interface Injectable
    {
        void Inject(NetworkService networkService);
    }
}

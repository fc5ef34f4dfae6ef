/*
 * Two networking contracts: ISynchronizeCharacter sends a character's status, position and picked
 * card tagged with a DataSource, and IUpdate applies Socket.IO events to one or many entities and
 * sets up and disposes its listeners.
 */
using NorviRen.FollowDORLATRA.Enums;
using SocketIO;
using UnityEngine;
namespace NorviRen.FollowDORLATRA.Networking
{
    public interface ISynchronizeCharacter
    {
        void SendStatus<T>(T _data, DataSource source);
        void SendPostion<T>(T _data, DataSource source);
        void SendPickedCard<T>(T _data, DataSource source);
    }
    public interface IUpdate
    {
        void UpdateEntity(SocketIOEvent e);
        void UpdateEntities(SocketIOEvent e);
        void AddEntities(SocketIOEvent e);
        void AddEntity(SocketIOEvent e);
        void DisposeSockets();
        SocketListener[] InitSocket();
    }
}

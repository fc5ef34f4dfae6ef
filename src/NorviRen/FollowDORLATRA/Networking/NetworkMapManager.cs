/*
 * A MonoBehaviour that implements IUpdate and requires a NetworkService component on the same
 * GameObject. Each of its handlers, and InitSocket and DisposeSockets, throws
 * NotImplementedException when called.
 */
using System;
using Networking.Interfaces;
using UnityEngine;

namespace NorviRen.FollowDORLATRA.Networking
{
    /// <summary>
    /// Usado para obtener datos del Server
    /// </summary>
    [RequireComponent(typeof(NetworkService))]
    public class NetworkMapManager : MonoBehaviour, IUpdate
    {
        NetworkService _ns;

        #region Update Data
        public void UpdateEntity(SocketIO.SocketIOEvent e)
        {
            throw new NotImplementedException();
        }

        public void UpdateEntities(SocketIO.SocketIOEvent e)
        {
            throw new NotImplementedException();
        }

        public void AddEntities(SocketIO.SocketIOEvent e)
        {
            throw new NotImplementedException();
        }

        public void AddEntity(SocketIO.SocketIOEvent e)
        {
            throw new NotImplementedException();
        }

        public void DisposeSockets()
        {
            throw new NotImplementedException();
        }

        public void DeleteEntity(SocketIO.SocketIOEvent e)
        {
            throw new NotImplementedException();
        }

        #endregion

        public SocketListener[] InitSocket()
        {
            throw new NotImplementedException();
        }
    }
}

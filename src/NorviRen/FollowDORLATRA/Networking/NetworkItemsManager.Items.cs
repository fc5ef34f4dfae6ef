using SocketIO;

namespace NorviRen.FollowDORLATRA.Networking
{
    public partial class NetworkItemsManager
    {
        /// <summary>
        /// Asks the server for the item catalogue; StoreMultiplayerItems builds CardDB from the reply.
        /// </summary>
        private void GetItemsFromServer()
        {
            JSONObject data = new JSONObject();
            data.AddField("id", GameManager.Instance.User.id.ToString());
            _ns.EmitToServer(data, "getItems", StoreMultiplayerItems);
        }

        public void OnSceneChange()
        {
            DisposeSockets();
        }

        public void UpdateEntities(SocketIOEvent e)
        {
        }

        public void AddEntity(SocketIOEvent e)
        {
        }
    }
}

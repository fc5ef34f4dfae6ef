/*
 * Loads the item catalogue and keeps the items on the map in step with socket events. On Start it
 * waits for the first server connection, then fills the card database from local data or from
 * server item data, and writes base64 photos to disk on the way. Both paths then raise
 * OnItemsDictGenerated and announce the player with InitOnlinePlayer. The "instantiateMapItems"
 * and "updateItem" events spawn and remove map objects, and each spawned item is tracked in the
 * static _itemsOnline list, which the static filter methods show and hide by itemId. The static
 * fields _ns and _itemsOnline are shared by all instances and stay null until Inject or
 * InitComponents sets them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Networking.Interfaces;
using Networking.Services;
using NorviRen.FollowDORLATRA.Enums;
using SocketIO;
using UnityEngine;
using Newtonsoft.Json;
using System.IO;

namespace NorviRen.FollowDORLATRA.Networking
{
    /// <summary>
    /// Usado por jugador para actualizar los datos del mapa.
    /// </summary>
    public partial class NetworkItemsManager : MonoBehaviour, IUpdate, Injectable, ICleanable
    {
        /// <summary>
        /// Returns the subject and creates it only if the field is null. InitComponents adds this
        /// same subject to NetworkService.NeededToInit.
        /// </summary>
        public System.IObservable<UniRx.Unit> OnGetItemsDownAsObservable()
        {
            return _getItems ?? (_getItems = new UniRx.Subject<UniRx.Unit>());
        }

        private UniRx.Subject<UniRx.Unit> _getItems = new UniRx.Subject<UniRx.Unit>();

        /// <summary>
        /// Raised once the item dictionary is built, on the local path and on the server path
        /// alike.
        /// </summary>
        public static event Action OnItemsDictGenerated;

        #region Variables
        
        /// <summary>
        /// Static so that SendPickedItem and other static members can emit without an instance.
        /// Whichever of Inject or InitComponents runs last sets it.
        /// </summary>
        private static NetworkService _ns;
        /// <summary>
        /// Map items spawned by AddEntities, each paired with its GameObject. It is static so the
        /// filter methods can reach it.
        /// </summary>
        private static List<MapItem> _itemsOnline;
        //bad smell - esto es un acoplamiento funesto
        private CardsManager _cm;

        private SocketListener[] _listeners;
        #endregion
        public void Inject(NetworkService networkService)
        {
            _ns = networkService;
        }

        [SerializeField]
        private CardDB _cardDb;

        /// <summary>
        /// The socket listeners are subscribed right after InitComponents, so _ns must be set by
        /// then, either through Inject or through the scene lookup.
        /// </summary>
        void Start()
        {
            InitComponents();
            _ns.SuscribeToSocket(InitSocket());
        }
        
        private void InitComponents()
        {
            _cm = FindObjectOfType<CardsManager>();

            //Close Network Service dependency - ya esta inyectado en el editor 
            if (null == _ns) _ns = FindObjectOfType<NetworkService>();

            // The first step of the coroutine already uses _ns, which is resolved on the line
            // above.
            StartCoroutine(StartGetItems());

            _ns.NeededToInit.Add(_getItems);

            // Replaces the shared static list, so entries tracked before this point are no longer
            // listed.
            _itemsOnline = new List<MapItem>();
        }
        

        private IEnumerator StartGetItems()
        {
            yield return _ns.WaitTillServerConnected();

            // GameManager.GetServerItems decides whether the catalogue comes from the server or
            // from the local CardDB.
            if (GameManager.Instance.GetServerItems)
            {
                GetItemsFromServer();
            }
            else
            {
                StartCoroutine(GetLocalItems());
            }
        }

        private IEnumerator GetLocalItems()
        {
            _cardDb.GenerateItemDict();
            // A fixed two-second pause separates building the local dictionary from raising
            // OnItemsDictGenerated.
            yield return new WaitForSeconds(2);
            OnItemsDictGenerated?.Invoke();
            _ns.InitOnlinePlayer();
        }
       
        /// <summary>
        /// Sends the player id and the map item id as strings under "pickUpItem". When no callback
        /// is given, the reply goes to DefaultResponseAction, which only logs it.
        /// </summary>
        public static void SendPickedItem(int playerID, int mapID, System.Action<JSONObject> res = null)
        {
            JSONObject data = new JSONObject();
            data.AddField("playerId", playerID.ToString());
            data.AddField("id", mapID.ToString());

            if (res != null)
            {
                _ns.EmitToServer(data, "pickUpItem", res);
            }
            else
            {
                _ns.EmitToServer(data, "pickUpItem", DefaultResponseAction);
            }
        }
        private static void DefaultResponseAction(JSONObject res)
        {
            // Reads the "success" flag from the first element of the reply. bool.Parse throws
            // unless that text is "true" or "false".
            if (bool.Parse(res[0]["success"].ToString()))
                Debug.Log("DefaultResponseAction item picked" + res.ToString());
            else
                Debug.Log("error server -> DefaultResponseAction item picked" + res.ToString());
        }    

        public void SendItemData(Card card, DataSource service)
        {
        }

        public void RecievePickedItem(int ID, DataSource service)
        {
        }

        public void RecieveCItemData(Card card, DataSource service)
        {
        }

        private void InstantiateMapItems(SocketIOEvent e)
        {
            Debug.LogWarning("DATA DESDE INSTANTIATE MAP ITEMS "+e.data.ToString());
            var itemsJson = e.data["items"].ToString();
        }


        private void UpdateMapItem(SocketIOEvent e)
        {
            Debug.LogWarning("UpdateItem ItemJson: " + e.data.ToString());
            var itemJson = e.data["item"].ToString();
        }

        private void DeleteMapItem(SocketIOEvent e)
        {
        }

        private void StoreMultiplayerItems(JSONObject data)
        {
            Debug.LogWarning("ITEMS ----> " + data);
            // The first element of the reply must be a JSON array of ItemData. The database is
            // then built in a coroutine.
            var theItems = JsonConvert.DeserializeObject<ItemData[]>(data[0].ToString());
            StartCoroutine(GenerateCardDataBase(theItems));
        }
        private IEnumerator GenerateCardDataBase(ItemData[] data)
        {
            try
            {
                // An empty list stores nothing but still raises OnItemsDictGenerated and
                // InitOnlinePlayer, so the player is announced to the server.
                foreach (ItemData item in data)
                {
                    // Each item that is kept is awaited in turn, so images are saved and items
                    // stored one after another.
                    if (item.itemId > 3) // filtrar items de zombies
                    {
                        yield return AddItemsFromServer(item);
                    }
                }
                OnItemsDictGenerated?.Invoke();
                _ns.InitOnlinePlayer();
            }
            finally
            {
                // The count compares against every received entry, including the skipped ids 0
                // to 3.
                if (_cardDb.GetItemsCount() != data.Length)
                {
                    // This runs in finally, so it also logs when a step of the loop throws.
                    Debug.LogError($"Error generando la base de datos de items. Se generaron <{_cardDb.GetItemsCount()}> de <{data.Length}>");
                }
            }
            
        }

        /// <summary>
        /// Builds the path persistentDataPath/Images/Items/&lt;itemId&gt; with no file extension,
        /// so itemId 7 gives .../Images/Items/7. The item is stored with this path even when no
        /// photo was saved.
        /// </summary>
        private IEnumerator AddItemsFromServer(ItemData item)
        {
            string imagesPath = Path.Combine(Application.persistentDataPath, "Images");
            string itemsImagesPath = Path.Combine(imagesPath, "Items");
            
            string itemPath = Path.Combine(itemsImagesPath, item.itemId.ToString());

            // descripcion holds JSON. When it has a "photo" string, that string replaces
            // item.photo before the image is written.
            var json = JSONObject.Create(item.descripcion);
            var photo = json["photo"];
            if (photo != null)
            {
                item.photo = photo.str;
                Debug.LogWarning("ITEM ID -> " + item.itemId);
                yield return SaveImage(item.photo, itemPath);
            }
            // The database check runs after the image write, so a missing CardDB still leaves the
            // image on disk.
            if (_cardDb == null)
            {
                Debug.LogError("Agregar referencia en editor de <CardDB>");
                yield break;
            }
           
            _cardDb.StoreMultiplayerItem(item, itemPath);
        }
        
        private IEnumerator SaveImage(string photo, string path)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid base64.
            // The file is written synchronously, and the coroutine ends in the same step.
            var bytes = Convert.FromBase64String(photo);
            BinaryHandler.SaveBinary(path, bytes);
            yield break;
        }

        #region Test de infeccion

        /// <summary>
        /// Handles "updateItem". The action string has its JSON quotes stripped, and only "remove"
        /// does anything: it deletes the tracked item with the parsed id. Every other action is
        /// ignored.
        /// </summary>
        public void UpdateEntity(SocketIOEvent e)
        {

            Debug.LogWarning("UpdateItem ItemJson: " + e.data.ToString());
            var itemJson = e.data["item"].ToString();
            var action = e.data["action"].ToString().Replace("\"","");

            MapItem item = JsonConvert.DeserializeObject<MapItem>(itemJson);

            switch (action)
            {
                case "remove":
                    DeleteEntity(item.id);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles "instantiateMapItems" by spawning each item whose id is not tracked yet. A
        /// failure on one item is logged and the loop moves on to the rest. A parse failure is
        /// logged for the whole batch. The loading panel is hidden in every case.
        /// </summary>
        public void AddEntities(SocketIOEvent e)
        {
            try
            {
                try
                {
                    var itemsJson = e.data["items"].ToString();
                    MapItem[] items = JsonConvert.DeserializeObject<MapItem[]>(itemsJson);
                    Debug.Log("<color=orange> Items obtenidos del servidor -> cantidad : " + items.Length + " </color>");

                    foreach (var i in items)
                    {
                        try
                        {
                            // Repeats within the same batch are skipped as well, because each
                            // spawned item is added to the list before the next one is checked.
                            if (_itemsOnline.All(p => p.id != i.id))
                            {
                                // Boxed video items use video prefab 0, and all other items use
                                // the prefab of the CardDB entry for their itemId.
                                GameObject card = i.boxed == BoxedType.boxedVideo ? _cardDb.GetVideoPrefab(0) : _cardDb.GetItem(i.itemId).ItemPrefab;
                                // A null prefab is only logged and is still passed to
                                // MapObjSpawner.Spawn.
                                if (card == null) Debug.LogWarning("Trying to add entitie with null prefab");
                                GameObject obj = MapObjSpawner.Spawn(card, i.lat, i.lng, null);
                                i.SetGameObject(obj);
                                // Tracked only once spawned. If the prefab lookup or spawn throws,
                                // the id is not listed, so the filters never meet it without an
                                // object and a later copy of it is spawned again.
                                _itemsOnline.Add(i);
                                Item itemToAdd = obj.GetComponent<Item>();
                                itemToAdd.temporalData = i;

                                if (i.itemId > 3) //ITEMS DEL 0 AL 3 SON SOLO PARA ZOMBIE
                                {
                                    Card theCard = itemToAdd as Card;
                                    if (null != theCard)
                                    {
                                        // Card data is taken from CardDB by itemId, and only for
                                        // ids above 3.
                                        theCard.data = _cardDb.SearchByID(i.itemId);
                                    }
                                }
                            }
                        }
                        catch (Exception exx)
                        {
                            Debug.LogWarning(exx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex);
                }

            }
            finally
            {
                LoadingScreen.Instance.ShowLoadingPanel(false);

            }
        }

        /// <summary>
        /// Unknown ids are ignored. The entry leaves the list before its card is destroyed, so an
        /// object without a Card component stops being tracked but stays in the scene.
        /// </summary>
        private void DeleteEntity(int id)
        {
            MapItem i = _itemsOnline.FirstOrDefault(x => x.id == id);
            if (i == null) return;
            _itemsOnline.Remove(i);
            i.GetGameObject()?.GetComponent<Card>()?.DestroyCard();
        }

        /// <summary>
        /// Keeps the array in _listeners so DisposeSockets can later remove the same delegates.
        /// Both listeners are tagged with the scene "Game".
        /// </summary>
        public SocketListener[] InitSocket()
        {
            return _listeners = new SocketListener[]
            {
                new SocketListener("instantiateMapItems", AddEntities, "Game"),
                new SocketListener("updateItem", UpdateEntity, "Game"),
            };
        }

        #endregion

        /// <summary>
        /// Item ids that are currently hidden. It is static, so the filter outlives any single
        /// instance.
        /// </summary>
        private static readonly List<int> _idToFilter = new List<int>();

        /// <summary>
        /// Adds itemId to the filter at most once, then applies the whole filter again to every
        /// tracked item. For example, with the filter {5} and a call for 8, items with itemId 5 or
        /// 8 become inactive and all others active.
        /// </summary>
        public static void HideItemsByItemId(int itemId)
        {
            if(!_idToFilter.Contains(itemId)) _idToFilter.Add(itemId);
            // Items whose itemId is in the list end up inactive, and all others active.
            foreach(var item in _itemsOnline)
            {
                var isFilter = _idToFilter.Contains(item.itemId);
                // SetActive is called only when the state is wrong: activeInHierarchy equal to
                // isFilter means a filtered item is visible or an unfiltered one is hidden.
                if(item.GetGameObject().activeInHierarchy == isFilter)
                {
                    item.GetGameObject().SetActive(!isFilter);
                }   
            }
        }
        /// <summary>
        /// Removing one id shows every tracked item, including items whose ids are still in the
        /// filter, until HideItemsByItemId runs again.
        /// </summary>
        public static void ExtractFromIdToFilter(int itemId)
        {
            if(!_idToFilter.Contains(itemId)) return;
            
            _idToFilter.Remove(itemId);
            ShowAllItemsInMap();
        }
        /// <summary>
        /// Activates every tracked object and leaves _idToFilter unchanged.
        /// </summary>
        public static void ShowAllItemsInMap()
        {
            _itemsOnline.ForEach(i=>i.GetGameObject().SetActive(true));
        }

        /// <summary>
        /// Removes only the listeners tagged "Game", which are both of those from InitSocket.
        /// Returns early if InitSocket has never run.
        /// </summary>
        public void DisposeSockets()
        {
            if (_listeners == null) return;
            _ns.DisposeSocket(_listeners.Where(x => x.scene.Contains("Game")));
        }
    }
}

/*
 * Owns the single Socket.IO connection and routes traffic through it. The first NetworkService
 * becomes the static Instance and survives scene loads, and later copies destroy themselves. Other
 * components register SocketListener arrays with SuscribeToSocket, remove them with DisposeSocket
 * and send with EmitToServer. Connection state comes from the socket's "open" and "close" events,
 * which raise OnFirstServerConnected once and OnServerConnected on each change, and from a
 * five-second poll that shows or hides a no-connection popup. On entering the game scene the
 * service injects itself into the Injectable components of the "Networking" object. Going to the
 * menu or quitting sends "outGame" for the current user.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Networking.Interfaces;
using Networking.Services;
using NorviRen.FollowDORLATRA.Enums;
using SocketIO;
using UnityEngine;
using GoShared;
using Newtonsoft.Json;
using WebSocketSharp;

namespace NorviRen.FollowDORLATRA.Networking
{
    /// <summary>
    /// Pairs a socket event name with its handler. scene tags the listener so that DisposeSockets
    /// can pick a subset, and it defaults to an empty string.
    /// </summary>
    public struct SocketListener
    {
        public string methodName;
        public Action<SocketIOEvent> method;
        public string scene;

        public SocketListener(string methodName, Action<SocketIOEvent> method, string scene = "")
        {
            this.methodName = methodName;
            this.method = method;
            this.scene = scene;
        }
    }

    /// <summary>
    /// Servicio principal de coneccion con el servidor
    /// </summary>
    [RequireComponent(typeof(SocketIOComponent))]
    public class NetworkService : MonoBehaviour
    {
        [SerializeField]
        private SocketIOComponent _socket;

        private LocationManager location;

        private string _url;

        private bool _FirstConnectionHappened;

        /// <summary>
        /// Raised only on the first "open" event.
        /// </summary>
        public Action OnFirstServerConnected;
        /// <summary>
        /// Called with true on every "open" event and with false on every "close" event.
        /// </summary>
        public Action<bool> OnServerConnected;

        /// <summary>
        /// Other components add observables to this list; NetworkItemsManager adds its item-loading
        /// subject here.
        /// </summary>
        public List<System.IObservable<UniRx.Unit>> NeededToInit { get; } = new List<System.IObservable<UniRx.Unit>>();

        /// <summary>
        /// True only when the underlying WebSocket reports alive and the Socket.IO component
        /// reports connected. SendPackage waits for it.
        /// </summary>
        private bool ServerFullyConecteded => _socket.socket.IsAlive && _socket.IsConnected;

        #region Unity Methods

        public static NetworkService Instance { get; private set; }
        
        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, and it fills
        /// _socket from the same GameObject.
        /// </summary>
        void Reset()
        {
            _socket = GetComponent<SocketIOComponent>();
        }

        void Awake()
        {
            // A second instance destroys its whole GameObject and returns before the services are
            // set up, so TriviaService and POIService stay bound to the first instance.
            if (Instance != null && Instance != this)
            {
                Debug.LogWarning("No se permiten dos instancias del singleton 'NetworkService.Instance'");
                Destroy(gameObject);
                return;
            }
            
            Instance = this;
            DontDestroyOnLoad(gameObject);
            TriviaService.Init(this);
            POIService.Init(this);
        }

        void Start()
        {
            // GameManager.Instance must exist by Start, because its scene callbacks drive
            // injection and disconnection.
            GameManager.Instance.onInGameLoaded += OnInGameScene;
            GameManager.Instance.onMenuLoaded += OnMenuScene;
            _socket.On("open", (e)=> ServerOpen(e));
            _socket.On("error", (e) => ServerError(e));
            _socket.On("close", (e) => ServerClose(e));

            // Raw WebSocket events are only logged. Connection state is tracked through the
            // Socket.IO "open" and "close" events registered above.
            _socket.socket.OnClose += (sender, args) =>
            {
                Debug.LogWarning("WEB SOCKET CLOSED -> " + args.Reason);
            };

            _socket.socket.OnError += (sender, args) =>
            {
                Debug.LogWarning("WEB SOCKET ON ERROR ->" + args.Message);
            };
        }

        private float time;

        [SerializeField]
        private GameObject _popUpNoConnection;
        void Update()
        {
            // Adds the real frame time, so the check runs every 5 seconds at any frame rate, also
            // while the time scale is 0.
            time += Time.unscaledDeltaTime;
            // At 60 fps about 300 frames pass before each check. ServerStatusChecker resets time
            // to 0, so the cycle repeats.
            if(time > 5)
            {
                ServerStatusChecker();
            }
        }


        #endregion

        #region Server Emit / Suscribe / Dispose

        /// <summary>
        /// Still emits when the socket is not alive: it first sets the WebSocket state to Closed
        /// and shows the no-connection popup, and otherwise hides the popup. It returns without
        /// emitting only when _socket is unset.
        /// </summary>
        public void EmitToServer(JSONObject data, string path, Action<JSONObject> callback = null)
        {
            if (null == _socket) return;

            if (!_socket.socket.IsAlive){

                _socket.socket._readyState = WebSocketState.Closed;
                Debug.Log("<color=purple><b> Server is Alive: "+_socket.socket.IsAlive.ToString() + ", reconectando </b></color>");
                _popUpNoConnection.SetActive(true);
            }
            else{
                _popUpNoConnection.SetActive(false);
            }

            // With a callback, the server's acknowledgement is passed to it. Without one, the
            // event is sent without waiting for a reply.
            if (callback == null) _socket.Emit(path, data);
            else _socket.Emit(path, data, callback);
        }

        /// <summary>
        /// Uso interno, recomendado usar <see>SuscribeToSocket(SocketListener[])</see>
        /// </summary>
        /// <param name="listeners"></param>
        public void SuscribeToSocket(SocketListener[] listeners)
        {
            // Each name and handler pair is registered separately with On.
            foreach (var listener in listeners)
            {
                _socket.On(listener.methodName, listener.method);
            }
        }
        /// <summary>
        /// Suscribir desde un script generico
        /// </summary>
        public void SuscribeToSocket(string name, Action<SocketIOEvent> method)
        {
            _socket.On(name, method); 
        }

        /// <summary>
        /// Uso interno, recomendable usar <see>DisposeSocket(SocketListener[])</see>
        /// </summary>
        public void DisposeSocket(IEnumerable<SocketListener> listeners)
        {
            
            if (null == listeners) return;
            foreach (var listener in listeners)
            {
                // Off needs the same delegate instance that was given to On, which is why callers
                // keep their SocketListener arrays.
                _socket.Off(listener.methodName, listener.method);
            }
        }
        /// <summary>
        /// Desuscribir desde un script generico
        /// Es recomendado utilizar la interfaz <see>Networking.Interfaces.Updateable</see>.<see>DisposeSockets()</see> dentro de la clase
        /// y terminar desuscribiendo todos los eventos existentes de una vez.
        /// </summary>
        public void DisposeSocket(string methodName, Action<SocketIOEvent> method)
        {
            _socket.Off(methodName, method);
        }
        #endregion

        /// <summary>
        /// Sends "inGame" with the user's id, type, coordinates and compass heading, all as
        /// strings. Numbers are formatted with ToString and commas are replaced by dots, so a
        /// locale that writes 40,5 sends 40.5. Without a user it falls back to fixed default id and
        /// type values.
        /// </summary>
        public void InitOnlinePlayer()
        {
            // The LocationManager is looked up once and cached. OnInGameScene also refreshes it.
            if (null == location) location = FindObjectOfType<LocationManager>();
            Player p = GameManager.Instance.User;
            string latitud = location.currentLocation.latitude.ToString().Replace(",",".");
            string longitud = location.currentLocation.longitude.ToString().Replace(",", ".");
            JSONObject data = new JSONObject();

            data.AddField("id", p != null ? p.id.ToString() : "5");
            data.AddField("latitud", latitud);
            data.AddField("longitud", longitud);
            data.AddField("compass", Input.compass.magneticHeading.ToString().Replace(",", "."));
            data.AddField("tipo", p != null ? p.tipo : "cz_f_53");
            Debug.Log("Iniciando mi jugador en socket " + data);
            _socket.Emit("inGame", data); // emitimos datos de inicialización
        }

        #region server status messages

        /// <summary>
        /// Es llamado por el <see cref="SocketIOComponent"/> al suceder un evento de socket.
        /// </summary>
        /// <param name="e"></param>
        private void ServerOpen(SocketIOEvent e)
        {
            Debug.Log("[SocketIO] Open received: " + e.name + ": " + e.data);

            // This class never resets the flag, so a reconnect raises only OnServerConnected.
            if (!_FirstConnectionHappened)
            {
                _FirstConnectionHappened = true;
                OnFirstServerConnected?.Invoke();
            }

            OnServerConnected?.Invoke(true);
        }

        private void ServerError(SocketIOEvent e)
        {
            Debug.Log("[SocketIO] Error received: " + e.name + " : "+e.ToString());
            Debug.LogErrorFormat("ERROR SERVIDOR");
        }

        private void ServerClose(SocketIOEvent e)
        {
            Debug.Log("[SocketIO] Close received: " + e.name + " : " + e.ToString());
            Debug.LogErrorFormat("SERVIDOR DESCONECTADO");
            
            OnServerConnected?.Invoke(false);
        }

        #endregion

        #region Funciones de InGame

        /// <summary>
        /// Looks up the LocationManager. Then, if a GameObject named "Networking" exists, passes
        /// this service to each Injectable on it, such as NetworkItemsManager.
        /// </summary>
        private void OnInGameScene()
        {
            location = FindObjectOfType<LocationManager>();
            var sceneScriptManager = GameObject.Find("Networking");
            if (sceneScriptManager == null) return;
            var screenScriptables = sceneScriptManager.GetComponents<Injectable>();
            foreach(var scriptable in screenScriptables)
            {
                scriptable.Inject(this);
            }
        }

        private void OnMenuScene()
        {
            DisconnectLocalPlayer();
        }

        private void OnApplicationQuit()
        {
            
            DisconnectLocalPlayer();
        }

        /// <summary>
        /// Sends nothing when there is no user. Otherwise "outGame" carries the user id through
        /// EmitToServer, which also updates the popup.
        /// </summary>
        public void DisconnectLocalPlayer()
        {
            //este chequeo es para el menú
            if (GameManager.Instance.User == null) return;
            //imagino que sólo es local, asi que tomamos el usuario
            //de GameManager
            JSONObject data = new JSONObject();
            data.AddField("id", GameManager.Instance.User.id);
            EmitToServer(data, "outGame");
        }
        #endregion

        #region Querys
            
        /// <summary>
        /// Yields once per frame until the socket is connected and at least one "open" event has
        /// arrived. After a disconnect only IsConnected holds it back, because the flag stays set.
        /// </summary>
        public IEnumerator WaitTillServerConnected()
        {
            while (!_socket.IsConnected || !_FirstConnectionHappened)
            {
                yield return null;
            }

            Debug.Log("Server is connected? " + _socket.IsConnected.ToString());
        }

        /// <summary>
        /// Waits for both connection checks before emitting, unlike EmitToServer, which emits at
        /// once.
        /// </summary>
        private IEnumerator SendPackage(JSONObject data, string path, Action<JSONObject> callback = null)
        {
            yield return new WaitUntil(() => ServerFullyConecteded);
            if (callback == null)
                _socket.Emit(path, data);
            else
                _socket.Emit(path, data, callback);
        }
        #endregion



        /// <summary>
        /// Se encarga del estado de la conexión para redibujar el socket y notificar al jugador que no está conectado
        /// </summary>
        private void ServerStatusChecker()
        {
            // Resetting the timer here starts the next five-second interval whatever the result.
            time = 0;
            if (!_socket.socket.IsAlive)
            {
                Debug.Log("<color=lightgreen> Sin conexión, reestableciendo socket </color>");
                _popUpNoConnection.SetActive(true);
            }
            else
            {

                Debug.Log("<color=lightblue> Estado de conexion normal</color>");
                _popUpNoConnection.SetActive(false);
            }


        }

  
    }
}

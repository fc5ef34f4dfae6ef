/*
 * Keeps the scene's remote players in step with a Socket.IO game server and reports the local
 * player back to it. Start resolves PlayersManager and NetworkService, then hands the service the
 * three listeners built by InitSocket. Their handlers turn incoming JSON into MapPlayer objects,
 * record ids in _playersOnline and ask PlayersManager to spawn, move or remove those players. Once
 * the loading screen first reports false, the local player's position changes are sent, and a
 * status goes out every 15 seconds. Pause, quit and lost focus each send an extra status, and
 * OnSceneChange clears the roster and disposes the same listener array.
 */
using Networking.Interfaces;
using NorviRen.FollowDORLATRA.Enums;
using SocketIO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Events;
using NorviRen.FollowDORLATRA.Networking;
using System;
using GoShared;

namespace NorviRen.FollowDORLATRA.Networking
{
    public class NetworkPlayersManager : MonoBehaviour, IUpdate, ICleanable, Injectable
    {

        [SerializeField]
        private NetworkService _ns;
        /// <summary>
        /// Roster of remote players already spawned, checked by id so that repeated join or move
        /// messages don't spawn the same id twice.
        /// </summary>
        private List<MapPlayer> _playersOnline;
        private PlayersManager _pm;
        /// <summary>
        /// Set on the first qualifying loading-screen change, so the position listener and the
        /// status coroutine are attached once.
        /// </summary>
        private bool gameStarted = false;

        /// <summary>
        /// Kept so that OnSceneChange disposes exactly the listeners registered in Start.
        /// </summary>
        SocketListener[] _listeners;

        private void Start()
        {
            // InitComponents must run first: it finds a NetworkService when the inspector left _ns
            // empty, and SuscribeToSocket is called on _ns.
            InitComponents();
            _ns.SuscribeToSocket( InitSocket() );
            GameManager.Instance.onMenuLoaded += OnSceneChange;
        }

        private void InitComponents()
        {
            // A PlayersManager on this GameObject is preferred; otherwise the first one found in
            // the scene is used.
            _pm = GetComponent<PlayersManager>();
            if( !_pm )
            {
                _pm = FindObjectOfType<PlayersManager>();
            }
            LoadingScreen.Instance.ScreenStatusChanged += OnGameStarted;
            _playersOnline = new List<MapPlayer>();
            if( null == _ns ) _ns = FindObjectOfType<NetworkService>();
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which pre-fills
        /// the serialized _ns field.
        /// </summary>
        void Reset()
        {
            _ns = FindObjectOfType<NetworkService>();
        }

        void OnGameStarted( bool state )
        {
            // The non-short-circuit | still ORs the two flags, so the method returns when already
            // started or when state is true; it goes on only for the first false status.
            if( gameStarted | state ) return;
            gameStarted = true;
            StartCoroutine( PeriodicallyUpdateStatus() );
            // Every later local location change is sent as a position that carries the logged-in
            // user's id.
            _pm.OnLocalLocationChange()
                .AddListener(
                c =>
                {
                    SendPosition(
                        GameManager.Instance.User.id,
                        c,
                        DataSource.SocketIO
                    );
                } );
        }

        IEnumerator PeriodicallyUpdateStatus()
        {
            // The local player is read once, before the loop. Each pass sends its status and then
            // waits 15 seconds; if the lookup returned null, the coroutine ends without sending.
            LocalPlayer localPlayer = _pm.GetLocalPlayer();
            while( localPlayer != null )
            {
                SendLocalPlayerStatus( localPlayer, DataSource.SocketIO );
                yield return new WaitForSeconds( 15 );
            }
        }

        void OnApplicationPause( bool pause )
        {
            Debug.Log( "-----------PAUSED-----------" );
            // This runs on both pause and resume, because the pause flag is not checked.
            SendLocalPlayerStatus( _pm.GetLocalPlayer(), DataSource.SocketIO );
        }

        void OnApplicationQuit()
        {
            SendLocalPlayerStatus( _pm.GetLocalPlayer(), DataSource.SocketIO );
        }

        void OnApplicationFocus( bool hasFocus )
        {
            // Only losing focus sends a status; regaining focus does nothing.
            if( !hasFocus )
            {
                SendLocalPlayerStatus( _pm.GetLocalPlayer(), DataSource.SocketIO );
            }
        }

        public void DisposeSockets()
        {
        }

        public SocketListener[] InitSocket()
        {
            // Each entry maps a server event name to its handler. updatePlayerPosition is both
            // received here and emitted by SendPosition.
            _listeners = new SocketListener[]
            {
                new SocketListener( "instantiatePlayers",   AddEntities,    "Game" ),
                new SocketListener( "updatePlayerPosition", UpdateEntity,   "Game" ),
                new SocketListener( "disconnectPlayer",     DeleteEntity,   "Game" )
            };

            return _listeners;
        }


        public void SendStatus<T>( T _data, DataSource source )
        {
        }
        private void SendPosition( int id, Coordinates c, DataSource service )
        {
            Player player = GameManager.Instance.User;
            JSONObject j = new JSONObject();

            // Position keys use the server's field names "latitud" and "longitud", not "lat" and
            // "lng". Commas are replaced as in InitOnlinePlayer, for cultures that write "12,5".
            j.AddField( "id", id.ToString() );
            j.AddField( "latitud", c.latitude.ToString().Replace( ",", "." ) );
            j.AddField( "longitud", c.longitude.ToString().Replace( ",", "." ) );

            // Only the SocketIO case emits; every other source builds the payload and drops it.
            switch( service )
            {
                case DataSource.SocketIO:
                    _ns.EmitToServer( j, "updatePlayerPosition" );
                    break;
                case DataSource.REST:
                    break;
                case DataSource.Local:
                    break;
                case DataSource.Unet:
                    break;
                case DataSource.Other:
                    break;
                default:
                    break;
            }
        }

        public void SendLocalPlayerStatus( LocalPlayer player, DataSource service = DataSource.SocketIO )
        {
            if( null != player )
            {
                JSONObject j = new JSONObject();

                j.AddField( "id",           player.humanPlayerData.ID.ToString() );
                // Stats are scaled by 100 before sending, so a thirst of 0.75 goes out as 75 under
                // "hidratacion". "salud" carries spirituality and "energia" carries hunger.
                j.AddField( "salud",        player.localPlayerData.spirituality * 100 );
                j.AddField( "hidratacion",  player.localPlayerData.thirst * 100 );
                j.AddField( "energia",      player.localPlayerData.hunger * 100 );
                j.AddField( "monedas",      (float)player.localPlayerData.Coins );
                j.AddField( "score",        (float)player.humanPlayerData.Score );

                switch( service )
                {
                    case DataSource.SocketIO:
                        _ns.EmitToServer( j, "updatePlayerStatus" );
                        break;
                    case DataSource.REST:
                        break;
                    case DataSource.Local:
                        break;
                    case DataSource.Unet:
                        break;
                    case DataSource.Other:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // A null player only logs a warning, and nothing is emitted.
                Debug.LogWarning( "*Intentando emitir status del jugador pero la referencia es nula (NetworkPlayersManager)" );
            }
        }

        public void SendScore( int ID, int Score, DataSource service )
        {
        }

        public void playerConnected( SocketIOEvent e )
        {
            Debug.Log( e.data[0].ToString() + "has connected" );
        }

        public void IniciarPlayerSocket( float compass )
        {
        }

        public void EnviarPosicionSocket( float latitud, float longitud, float compass, float comida, float agua, float saludEspiritual )
        {
        }

        public void Disconnect()
        {
            Debug.Log( "<<<Desconectandome del juego y avisando a socket>>>" );
        }

        public void UpdateEntity( SocketIOEvent e )
        {
            // The "player" node is turned back into text and deserialized with Json.NET into a
            // MapPlayer.
            MapPlayer player = JsonConvert
                .DeserializeObject<MapPlayer>(
                    e.data[ "player" ].ToString()
                );

            // Unknown ids are added to the roster and spawned; known ids are moved. For example,
            // the first message for id a7 spawns it, and the second one for a7 calls MovePlayer.
            if( _playersOnline.All( p => p.id != player.id ) )
            {
                _playersOnline.Add( player );
                AddEntity( player );
            }
            else
            {
                _pm.MovePlayer( player );
            }
        }

        public void UpdateEntities( SocketIOEvent e )
        {
        }

        /// <summary>
        /// Neither AddEntity overload touches _playersOnline. A caller that tracks players adds the
        /// id itself, as UpdateEntity does before calling the overload below.
        /// </summary>
        public void AddEntity( SocketIOEvent e )
        {
            string s = e.data[ "player" ].ToString();
            MapPlayer player = JsonConvert.DeserializeObject<MapPlayer>( s );

            _pm.SpawnNetworkPlayer( player );
        }

        public void AddEntity( MapPlayer player )
        {
            _pm.SpawnNetworkPlayer( player );
        }

        public void AddEntities( SocketIOEvent e )
        {
            // "clients" holds the full array of players sent with instantiatePlayers.
            string raw = e.data[ "clients" ].ToString();

            MapPlayer[] players = JsonConvert.DeserializeObject<MapPlayer[]>( raw );

            foreach( var p in players )
            {
                // The roster grows inside the loop, so a repeated id within one batch is spawned
                // once: clients [a, b, a] spawns a and b.
                if( _playersOnline.All( x => x.id != p.id ) )
                {
                    _playersOnline.Add( p );
                    _pm.SpawnNetworkPlayer( p );
                }
            }
        }




        void DeleteEntity( SocketIOEvent e )
        {
            Debug.LogWarning( "Jugador Desconectado id -> " + e.data[ "data" ][ "id" ].ToString().Replace( "\"", "" ) );

            // The id node's text keeps its JSON quotes, which are stripped so that it compares
            // equal to MapPlayer.id.
            string _playerId = e.data[ "data" ][ "id" ].ToString().Replace( "\"", "" );
            try
            {
                // For an unknown id, p is null and List.Remove just returns false; PlayersManager
                // is still told about the disconnect.
                MapPlayer p = _playersOnline.FirstOrDefault( x => x.id == _playerId );
                _playersOnline.Remove( p );

                _pm.PlayerDisconnected( _playerId );
            }
            catch( Exception ae )
            {
                // Any exception from the lookup or from PlayersManager is logged here, so it does
                // not leave the socket callback.
                Debug.LogWarning( "error LINQ desde disconnect al buscar jugador en mapa  " + ae.Message );
            }
        }

        public void OnSceneChange()
        {
            // Unsubscribing from the loading screen sits inside this null check, while the
            // listeners are disposed in every case.
            if( null != _playersOnline )
            {
                _playersOnline.Clear();
                LoadingScreen.Instance.ScreenStatusChanged -= OnGameStarted;
            }
            _ns.DisposeSocket( _listeners );
        }

        public void Inject( NetworkService networkService )
        {
            // Sets the service used by all later emits and by the dispose call in OnSceneChange.
            _ns = networkService;
        }
    }

    /// <summary>
    /// Serializable map item that holds ids, coordinates, a type string and a boxed kind. It also
    /// references the GameObject shown for it through a private serialized field reached by
    /// GetGameObject and SetGameObject.
    /// </summary>
    [Serializable] public class MapItem
    {
        public int id;
        public int itemId;
        public double lat;
        public double lng;
        public string tipo;
        public BoxedType boxed;

        [SerializeField] GameObject _container;


        public GameObject GetGameObject()
        {
            return _container;
        }
        public void SetGameObject( GameObject gameObject )
        {
            _container = gameObject;
        }
    }
}

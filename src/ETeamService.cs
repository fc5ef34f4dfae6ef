/*
 * Client side of team ("eteam") features over a socket connection held by a NetworkService.
 * Requests such as invitations, team creation and data refreshes go out as JSON through
 * EmitToServer, and replies are parsed into ETeamData or ETeamMemberData and handed to the public
 * OnUpdate actions. Three server events are subscribed with a listener array built in InitService.
 * The same array goes back to DisposeSocket when the game scene unloads, when the component is
 * disabled, or when OnSceneChange is called. Awake must find the NetworkService before Start
 * subscribes.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using SocketIO;
using ETeam;
using NorviRen.FollowDORLATRA.Networking;
using Networking.Services;
using Networking.Interfaces;
using UniRx;



public class ETeamService : MonoBehaviour , IETeamService, ICleanable
{
    private NetworkService _ns;
    public static ETeamService Instance {get; private set;}

    public Action<bool> OnServerConnected = null;
    
    private SocketListener[] _listeners;

    public Action<ETeamData> OnUpdateETeam { get; set; }
    public Action<ETeamData> OnUpdateETeamMessages { get; set; }
    public Action<ETeamMemberData> OnUpdateETeamMember { get; set; }

    public void InviteTeamMember(int playerId, string toEmail, Action<JSONObject> callback)
    {
        JSONObject data = new JSONObject();

        data.AddField("playerId", playerId);
        data.AddField("to", toEmail);

        _ns.EmitToServer(data, "sendInvitation", callback);
    }

    public void CreateEteam(int playerId ,string eTeamName, Action<JSONObject> callback)
    {
        JSONObject data = new JSONObject();
        
        data.AddField("playerId",playerId);
        data.AddField("name", eTeamName);
        
        _ns.EmitToServer(data,"addEteam",callback);
    }

    #region OnEvents

    public Action<bool> NoEteam { get; set; }
    #endregion

    void Awake()
    {
        // A second instance logs and removes itself. Instance keeps pointing at the first one.
        if (Instance != null && Instance != this)
        {
            Debug.LogWarning("No se permiten dos intancias de <ETEAMSERVICE> , eliminando esta");
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        // _ns is looked up here, before Start and OnEnable use it, and every request and
        // subscription goes through it.
        _ns = FindObjectOfType<NetworkService>();
    }

    void Start()
    {
        InitService();
        // DisposeService also runs on the GameManager's in-game unload event, and OnDestroy
        // removes that handler again.
        GameManager.Instance.onInGameUnloaded += DisposeService;
    }

    #region Public
    public void RefreshEteamData()
    {
        JSONObject data = new JSONObject();
        // An empty payload is sent. The handler passed on is whatever OnUpdateETeam holds at this
        // call, so handlers added later miss this reply.
        GetEteamData(data, OnUpdateETeam);
    }

    public void RefreshMemberData(int id)
    {
        JSONObject data = new JSONObject();
        data.AddField("memberId", id);
        GetMemberData(data, OnUpdateETeamMember);
    }
    #endregion


    #region Actions
    void GetEteamData(JSONObject data, Action<ETeamData> action)
    {
        _ns.EmitToServer(data, "getEteamData", eTeam => { action?.Invoke(ParseETeamData(eTeam)); });
    }


    void GetMemberData(JSONObject data, Action<ETeamMemberData> action)
    {
        _ns.EmitToServer(data, "getMemberData", member => action?.Invoke(ParseMemberData(member)));
    }

    void GetRestData(JSONObject data, Action<JSONObject> action)
    {
    }
    #endregion

    #region Init
    void InitService()
    {
        _ns.OnServerConnected += OnServerConnected;

        _ns.SuscribeToSocket(SocketListeners());
    }
    #endregion

    #region Dispose
    void DisposeService()
    {
        _ns.OnServerConnected -= OnServerConnected;
        _ns.DisposeSocket(_listeners);
    }
    #endregion

    #region Parser
    ETeamData ParseETeamData(JSONObject eTeamData)
    {
        try
        {
            // Only element 0 of the reply is deserialized. Any failure is logged, and the default
            // value is passed on to the handlers.
            return JsonConvert.DeserializeObject<ETeamData>(eTeamData[0].ToString());
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            return default(ETeamData);
        }
    }

    ETeamMemberData ParseMemberData(JSONObject memberData)
    {
        // Element 0 of the reply must hold an array, and its first member is returned. There is no
        // try here, so a reply that doesn't parse throws out of the callback.
        return JsonConvert.DeserializeObject<ETeamMemberData[]>(memberData[0].ToString())[0];
    }
    #endregion

    #region Sockets
    #region Callbacks
    void UpdateEteam(SocketIOEvent e)
    {
        var eteamData = ParseETeamData(e.data);
        OnUpdateETeam?.Invoke(eteamData);
    }

    void UpdateEteam(JSONObject e)
    {
        // A missing "eteam" field, whether null or JSON null, sends nothing to the handlers.
        if (e == null || e == JSONObject.nullJO) return;
        var eteamData = ParseETeamData(e);
        OnUpdateETeam?.Invoke(eteamData);
    }

    void UpdateEteamMessage(SocketIOEvent e)
    {
        var eteamData = ParseETeamData(e.data);
        OnUpdateETeamMessages?.Invoke(eteamData);
    }

    void InitEteamStatus(SocketIOEvent e)
    {
        // "success" is read as text and must be "true" or "false" for bool.Parse. True passes the
        // "eteam" object on, and false raises NoEteam with false.
        var hasEteam = e.data["success"].ToString();
        if (bool.Parse(hasEteam))
        {
            UpdateEteam(e.data["eteam"]);
        }
        else
        {
            NoEteam?.Invoke(false);
        }
    }
    #endregion
    /// <summary>
    /// The expression both stores the array in _listeners and returns it, so DisposeService and
    /// OnSceneChange unsubscribe the very listeners that were subscribed.
    /// </summary>
    SocketListener[] SocketListeners() => _listeners = new []
    {
        new SocketListener("updateETeam", UpdateEteam, "Game"),
        new SocketListener("updateETeamMessage", UpdateEteamMessage, "Game"),
        new SocketListener("getEteamPlayer", InitEteamStatus, "Game"),
    };
    #endregion

    private void OnEnable()
    {
        // Start subscribes the first time; after an OnDisable the listeners are subscribed again here.
        if (_listeners != null) InitService();
    }

    private void OnDisable()
    {
        DisposeService();
    }

    private void OnDestroy()
    {
        GameManager.Instance.onInGameUnloaded -= DisposeService;
    }

    #region Block scene changes
    public void OnSceneChange()
    {
        _ns.DisposeSocket(_listeners);
    }
    #endregion
}

/*
 * Builds the social part of the InGame scene: a SocialData object that holds the eTeam service and
 * manager and the messages manager, and a SocialUI object under the main canvas with the messages
 * screen and the eTeam screen. Row prefabs and popups are built first and then handed by name to
 * MessagesControllerUI. The eTeam screen's view is created next, and the manager added in
 * BuildSocial is wired to it afterwards. BuildETeamScreen therefore needs g.ETeamManager already
 * set. BuildSocial also needs g.Canvas, or SocialUI is created at the scene root.
 */
using ETeam;
using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>The messages screen and the eTeam screen, with the managers behind them.</summary>
public partial class InGame
{
    /// <summary>
    /// Holds the eTeam service, the messages manager and the eTeam manager, tagged DataContainer
    /// like the Networking object.
    /// </summary>
    public GameObject SocialData;
    public MessagesManager MessagesManager;
    public MessagesControllerUI MessagesUI;
    public PopupNewMessageUI PopupNewMessage;
    public PopupReceivedUI PopupReceived;
    public PopupInvitationUI PopupInvitation;
    public ETeamService ETeamService;
    /// <summary>ETeam.ETeamManager and ETeam.ETeamView are internal to the game: reach them through Host.Get/Set/Call.</summary>
    public Component ETeamManager, ETeamView;
}

public static partial class GameScenes
{
    static partial void BuildSocial(InGame g)
    {
        // ETeamService before ETeamManager on the same object: the manager reads ETeamService.Instance in its Awake.
        g.SocialData = Obj("SocialData");
        g.SocialData.tag = "DataContainer";
        g.ETeamService = g.SocialData.Add<ETeamService>();
        g.MessagesManager = g.SocialData.Add<MessagesManager>();
        // The type is looked up by full name in the assembly that defines ETeamService and added
        // to the same object, after the service.
        g.ETeamManager = g.SocialData.AddComponent(typeof(ETeamService).Assembly.GetType("ETeam.ETeamManager"));
        // g.Canvas must already be set by BuildInGameCore, or SocialUI becomes a root object.
        var ui = Obj("SocialUI", g.Canvas);
        BuildMessagesScreen(g, Obj("Messages", ui));
        BuildETeamScreen(g, Obj("ETeamScreen", ui));
    }

    /// <summary>
    /// Creates one child per name under row; only the first is active. For ("Pending", "Accepted",
    /// "Rejected"), Pending starts shown and the other two are hidden.
    /// </summary>
    static GameObject[] SocialStates(GameObject row, params string[] names)
    {
        var list = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++) list[i] = Obj(names[i], row, i == 0);
        return list;
    }

    /// <summary>
    /// Builds the prefab for both received messages and received invitations; each call makes a
    /// separate prefab with the three states Pending, Accepted and Rejected.
    /// </summary>
    static GameObject ReceivedRowPrefab(string name)
    {
        var p = Host.Prefab(name);
        var s = SocialStates(p, "Pending", "Accepted", "Rejected");
        p.Add<ReceiveMessageUI>("emisorName", Label("Sender", p), "message", Label("Text", p), "messageTime", Label("Time", p),
            "photo", Comp<Image>("Photo", p), "btnFriendBox", Btn("BtnOpen", p), "newMessagesCant", Obj("NewBadge", p),
            "_pendingUi", s[0], "_acceptedUi", s[1], "_rejectedUi", s[2]);
        return p;
    }

    /// <summary>
    /// The states array reaches SentMessageUI as statesMessage in the given order, and the first
    /// state starts active.
    /// </summary>
    static GameObject SentRowPrefab(string name, params string[] states)
    {
        var p = Host.Prefab(name);
        var s = SocialStates(p, states);
        p.Add<SentMessageUI>("photo", Comp<Image>("Photo", p), "otherName", Label("To", p), "message", Label("Text", p),
            "messageTime", Label("Time", p), "statesMessage", s);
        return p;
    }

    /// <summary>
    /// Returns the label, not the badge: the label's parent starts inactive, so the counter is
    /// hidden until something activates that parent.
    /// </summary>
    static Text MessageCounter(string name, GameObject parent) => Label("Count", Obj(name, parent, false), "0");

    static void BuildMessagesScreen(InGame g, GameObject screen)
    {
        // Every popup starts inactive. Its close button only hides it.
        var popNew = Obj("PopupNewMessage", screen, false);
        g.PopupNewMessage = popNew.Add<PopupNewMessageUI>("dropdownFriends", Drop("DropdownFriends", popNew),
            "message", Field("InputMessage", popNew), "btnSend", Btn("BtnSend", popNew));
        Btn("BtnClose", popNew, () => popNew.SetActive(false));

        var popRec = Obj("PopupReceived", screen, false);
        g.PopupReceived = popRec.Add<PopupReceivedUI>("senderName", Label("Sender", popRec), "messageText", Label("Text", popRec));
        Btn("BtnClose", popRec, () => popRec.SetActive(false));

        var popInv = Obj("PopupInvitation", screen, false);
        // Accept and reject both hide the popup through these listeners, in addition to whatever
        // PopupInvitationUI adds to them.
        g.PopupInvitation = popInv.Add<PopupInvitationUI>("emisorName", Label("Sender", popInv), "emisorMessage", Label("Text", popInv),
            "btnAceptInvitation", Btn("BtnAccept", popInv, () => popInv.SetActive(false)),
            "btnRejectInvitation", Btn("BtnReject", popInv, () => popInv.SetActive(false)));

        // Created before the controller so that _refreshMessages and the Animation added to its
        // object belong to the same button.
        var refresh = Btn("BtnRefresh", screen);
        // Messages and invitations use different sent prefabs: messages move through Pending, Sent
        // and Read, and invitations through Pending, Accepted and Rejected.
        g.MessagesUI = screen.Add<MessagesControllerUI>(
            "receivedParent", Obj("ReceivedList", screen).transform, "sentParent", Obj("SentList", screen).transform,
            "dontReceivedMessages", Label("NoReceived", screen, "No tienes mensajes").gameObject,
            "dontSentMessages", Label("NoSent", screen, "No enviaste mensajes").gameObject,
            "receivedPrefab", ReceivedRowPrefab("ReceivedMessage"), "recieveInvitationPrefab", ReceivedRowPrefab("ReceivedInvitation"),
            "sentPrefab", SentRowPrefab("SentMessage", "Pending", "Sent", "Read"),
            "sentInvitationPrefab", SentRowPrefab("SentInvitation", "Pending", "Accepted", "Rejected"),
            "popupNewMessage", popNew, "popupReceived", popRec, "popupInvitation", popInv,
            "cantMessagesReceived", MessageCounter("ReceivedBadge", screen), "cantMessagesPend", MessageCounter("PendingBadge", screen),
            "btnNewMessage", Btn("BtnNewMessage", screen), "_refreshMessages", refresh,
            "_refreshAnimation", refresh.gameObject.Add<Animation>());
    }

    static void BuildETeamScreen(InGame g, GameObject screen)
    {
        // memberPrefab receives the ETeamMemberView component, not the prefab's GameObject.
        var member = Host.Prefab("ETeamMember");
        var memberView = member.Add<ETeamMemberView>("profileImg", Comp<Image>("Photo", member), "userName", Label("Name", member),
            "score", Label("Score", member), "level", Label("Level", member), "messagesCount", Label("Messages", member));

        // All panels start hidden except PanelLoading, which Obj creates active, so the screen
        // opens on the loading panel.
        var team = Obj("PanelETeam", screen, false);
        var noTeam = Obj("PanelNoETeam", screen, false);
        var create = Obj("PanelCreateETeam", screen, false);
        var invite = Obj("PanelInviteMember", screen, false);
        Btn("BtnCreate", noTeam, () => create.SetActive(true));
        var popup = Obj("PopUpInvitation", screen, false);
        Btn("BtnClose", popup, () => popup.SetActive(false));

        // ETeamView is found the same way as the manager and is filled by field name through With,
        // since only a Component reference is available.
        g.ETeamView = screen.AddComponent(typeof(ETeamService).Assembly.GetType("ETeam.ETeamView")).With(
            "memberPrefab", memberView, "membersView", Obj("Members", team).transform,
            "teamName", Label("TeamName", team), "teamScore", Label("TeamScore", team, "0"),
            "invitePlayerbtn", Btn("BtnInvite", team, () => invite.SetActive(true)),
            "_inputCreate", Field("InputName", create), "_confirmCreateEteam", Btn("BtnConfirm", create),
            "_inputInvite", Field("InputEmail", invite), "_confirmInviteMember", Btn("BtnConfirm", invite),
            "_panelEteam", team, "_panelNoEteam", noTeam, "_panelNoSignal", Obj("PanelNoSignal", screen, false),
            "_panelCreateEteam", create, "_panelInviteMember", invite, "_panelLoading", Obj("PanelLoading", screen),
            "_invitationTitle", Label("Title", popup), "_invitationDesc", Label("Text", popup), "_popUpInvitation", popup);

        // The backpack's eTeam gauge: the manager adds a tenth per member.
        var gauge = Obj("ETeamGauge", screen);
        // Links the manager added in BuildSocial to this view. The gauge starts with an empty fill
        // and the text "0".
        g.ETeamManager.With("_viewController", g.ETeamView,
            "eTeamFillImg", Comp<Image>("Fill", gauge, "fillAmount", 0f), "eTeamTextAmount", Label("Amount", gauge, "0"));
    }
}

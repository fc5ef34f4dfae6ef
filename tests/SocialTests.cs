/*
 * Drives the InGame scene's messages, read receipts, invitations and eTeam panels by clicking
 * buttons and pushing server events, then checks rows, counters, the badge and what the client
 * emitted. Every test but the Conversation one starts from InTeam, which waits until the demo mail
 * has arrived. Push and Click advance a fixed number of frames so handlers finish before the
 * asserts. The constructor hooks Unity's log for the test's lifetime, so any error or exception
 * logged inside game code lands in errors, and tests that reach the game end by asserting that
 * list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETeam;
using NorviRen.FollowDORLATRA.Mensajeria;
using SocketIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using State = NorviRen.FollowDORLATRA.Mensajeria.Message.MessageState;

/// <summary>Messages, read receipts, invitations and the eTeam, then the rules they rest on.</summary>
public class SocialTests : GameTest, IDisposable
{
    /// <summary>
    /// Holds the text of error and exception log entries, so a failure logged by game code fails
    /// the test even when the checked UI looks right.
    /// </summary>
    readonly List<string> errors = new List<string>();
    public SocialTests() => Application.logMessageReceived += Collect;
    /// <summary>
    /// Unhooks the handler so the static log event stops feeding this instance once the test is
    /// disposed.
    /// </summary>
    public void Dispose() => Application.logMessageReceived -= Collect;
    /// <summary>
    /// Warnings, asserts and plain logs are ignored; only LogType.Exception and LogType.Error are
    /// kept.
    /// </summary>
    void Collect(string text, string stack, LogType type) { if (type == LogType.Exception || type == LogType.Error) errors.Add(text); }

    static MessagesControllerUI UI => Game.MessagesUI;
    static List<ReceiveMessageUI> Received => UI.RecieveMessageUis;
    /// <summary>
    /// Returns payloads in emission order, which is why tests can index [1] or take Last().
    /// </summary>
    static List<JSONObject> Sent(string ev) => GameServer.Emitted.Where(e => e.ev == ev).Select(e => e.data).ToList();
    static T F<T>(object o, string name) => Host.Get<T>(o, name);
    static string Count(string label) => F<Text>(UI, label).text;
    /// <summary>
    /// Reads the Text on the badge's second child (index 1), so it depends on the badge's child
    /// order.
    /// </summary>
    static string Badge => Game.MessagesBadge.transform.GetChild(1).GetComponent<Text>().text;
    /// <summary>
    /// The tests read index 0 while a sent row awaits an answer, index 1 after an invitation state
    /// of 1, and index 2 after a read status of 2.
    /// </summary>
    static GameObject[] States(SentMessageUI row) => F<GameObject[]>(row, "statesMessage");
    static void Click(object o, string button) { EventSystem.Click(F<Button>(o, button).gameObject); Host.Step(2); }
    /// <summary>
    /// Payloads are written with single quotes, and every ' becomes ", so pushed text cannot
    /// contain an apostrophe; three frames let the event reach the UI.
    /// </summary>
    static void Push(string ev, string json) { GameServer.Push(ev, new JSONObject(json.Replace('\'', '"'))); Host.Step(3); }
    /// <summary>
    /// Clicks a named child of a panel without stepping frames.
    /// </summary>
    static void OpenPanel(string panel, string button) =>
        EventSystem.Click(F<GameObject>(Game.ETeamView, panel).transform.Find(button).gameObject);
    static Dictionary<int, ETeamMemberView> MemberViews => F<Dictionary<int, ETeamMemberView>>(Game.ETeamView, "members");
    static string Member(int id, string nick, int score) =>
        $"{{'playerId':{id},'nickname':'{nick}','score':{score},'level':2,'imagenPerfil':'{DemoServer.Picture}'}}";

    /// <summary>In the game, with the demo eTeam, its two messages, the echoed one and one invitation delivered.</summary>
    void InTeam()
    {
        EnterGame();
        // Three received rows are messages m-1 and m-2 plus invitation inv-1, and the one sent row
        // is the echoed message m-3.
        Assert.True(Host.RunUntil(() => Received.Count == 3 && UI.SentMessageUi.Count == 1), "the mail did not arrive");
        Host.Step(2);
    }

    [Fact]
    public void J24_SendMessage_ToATeammatePendingRowThenServerId()
    {
        InTeam();
        Click(UI, "btnNewMessage");
        var pop = Game.PopupNewMessage;
        var friends = F<Dropdown>(pop, "dropdownFriends");
        var text = F<InputField>(pop, "message");
        Assert.True(pop.gameObject.activeSelf);
        Assert.Equal(new[] { "Selecciona un amigo", "Pedro", "Juana", "Tomás" }, friends.options.Select(o => o.text));

        // With index 2 (Juana) chosen but no text, and then text with the placeholder at index 0,
        // neither send click may emit sendMessage.
        friends.value = 2;
        Click(pop, "btnSend");
        text.text = "¿Rezamos juntos?";
        friends.value = 0;
        Click(pop, "btnSend");
        Assert.Empty(Sent("sendMessage"));

        friends.value = 2;
        EventSystem.Click(F<Button>(pop, "btnSend").gameObject);
        var msg = Assert.Single(Sent("sendMessage"));
        // Dropdown index 2 is Juana, whose player id is 22.
        Assert.Equal("22", msg["to"].str);
        Assert.Equal("¿Rezamos juntos?", msg["message"]["text"].str);
        var row = UI.SentMessageUi.Last();
        Assert.Equal(msg["tempId"].str, row.tempId);
        Assert.True(States(row)[0].activeSelf);
        Assert.Equal("1", Count("cantMessagesPend"));
        Assert.False(pop.gameObject.activeSelf);

        Host.Step(3);
        Assert.Equal("m-101", row.messageId);
        Assert.Empty(errors);
    }

    [Fact]
    public void J25_ReceiveMessages_RowsCountersEchoStateUpdateAndRefresh()
    {
        InTeam();
        var rows = Received.Where(r => r.messageId.StartsWith("m-")).ToList();
        // Ordered by name because arrival order is not asserted.
        Assert.Equal(new[] { "Juana", "Pedro" }, rows.Select(r => F<Text>(r, "emisorName").text).OrderBy(n => n));
        Assert.All(rows, r => Assert.NotNull(F<Image>(r, "photo").sprite));
        Assert.Equal("2", Count("cantMessagesReceived"));
        // The badge counts all three received rows, while cantMessagesReceived counts only the two
        // messages.
        Assert.Equal("3", Badge);
        Assert.False(UI.dontReceivedMessages.activeSelf);
        var echo = Assert.Single(UI.SentMessageUi);
        Assert.Equal("m-3", echo.messageId);
        Assert.True(States(echo)[2].activeSelf);
        var update = Assert.Single(Sent("updateMessageState"));
        // The single updateMessageState batch holds one entry, for m-1 with state 1.
        Assert.Equal(1, update.Count);
        Assert.Equal("m-1", update[0]["messageId"].str);
        Assert.Equal("1", update[0]["state"].ToString());
        // Conversations are keyed by the other player's id as a string.
        Assert.Equal(new[] { "21", "22" }, F<Dictionary<string, Conversation>>(Game.MessagesManager, "conversations").Keys.OrderBy(k => k));

        // Redelivering m-2 through getAllMessages must not add a row.
        Push("getAllMessages", "{'success':true,'messages':[{'id':'m-2','from':'22','to':'7','currentState':1,'message':{'text':'¡Ya tengo diez cartas!'}}]}");
        Assert.Equal(3, Received.Count);

        var pedro = F<ETeamMember[]>(Game.ETeamManager, "Members").Single(m => m.Id == 21);
        Game.MessagesManager.SendSimpleTextMessage(pedro, "¡Hasta el domingo!");
        Host.Step(3);
        // The refresh button starts the animation and emits one refreshMessagesAndInvitations;
        // after the frames exactly one new row, from Pedro, is expected.
        Click(UI, "_refreshMessages");
        Assert.True(F<Animation>(UI, "_refreshAnimation").isPlaying);
        Assert.Single(Sent("refreshMessagesAndInvitations"));
        Host.Step(3);
        var reply = Assert.Single(Received.Skip(3));
        Assert.Equal("Pedro", F<Text>(reply, "emisorName").text);
        Assert.Equal(4, Received.Count);
        // The message to Pedro is still counted as pending.
        Assert.Equal("1", Count("cantMessagesPend"));
        Assert.Empty(errors);
    }

    [Fact]
    public void J26_Read_PopupReadStateConfirmationOnceAndSentRowState()
    {
        InTeam();
        var row = Received.Single(r => r.messageId == "m-2");
        // Two clicks on the same row must still produce one read confirmation and a single
        // decrement: received 2 to 1 and badge 3 to 2.
        Click(row, "btnFriendBox");
        Click(row, "btnFriendBox");
        var pop = Game.PopupReceived;
        Assert.True(pop.gameObject.activeSelf);
        Assert.Equal("Juana", F<Text>(pop, "senderName").text);
        Assert.Equal("¡Ya tengo diez cartas!", F<Text>(pop, "messageText").text);
        Assert.Equal(State.Read, F<Message>(row, "_currentMessage").currentState);
        var read = Assert.Single(Sent("sendReadConfirmation"));
        Assert.Equal("m-2", read["messageId"].str);
        Assert.Equal("22", read["to"].str);
        Assert.Equal("1", Count("cantMessagesReceived"));
        Assert.Equal("2", Badge);
        Assert.False(F<GameObject>(row, "newMessagesCant").activeSelf);

        var tomas = F<ETeamMember[]>(Game.ETeamManager, "Members").Single(m => m.Id == 23);
        Game.MessagesManager.SendSimpleTextMessage(tomas, "¡Bienvenido!");
        Host.Step(3);
        var mine = UI.SentMessageUi.Last();
        Assert.Equal("1", Count("cantMessagesPend"));
        // A status of 2 for the sent row's id moves it to states[2] and brings the pending count
        // from 1 to 0.
        Push("listenReadConfirmation", "{'messageId':'" + mine.messageId + "','status':2}");
        Assert.True(States(mine)[2].activeSelf);
        Assert.False(States(mine)[0].activeSelf);
        Assert.Equal("0", Count("cantMessagesPend"));
        Assert.Empty(errors);
    }

    [Fact]
    public void J27_Invitations_SendReceiveAnswerAndStates()
    {
        InTeam();
        var view = Game.ETeamView;
        var title = F<Text>(view, "_invitationTitle");
        Click(view, "invitePlayerbtn");
        Assert.True(F<GameObject>(view, "_panelInviteMember").activeSelf);
        // An unknown address yields the "Lo sentimos" popup and adds no sent row.
        F<InputField>(view, "_inputInvite").text = "nadie@mailbox.example";
        Click(view, "_confirmInviteMember");
        Assert.True(F<GameObject>(view, "_popUpInvitation").activeSelf);
        Assert.StartsWith("Lo sentimos", title.text);
        Assert.Contains("nadie@mailbox.example", F<Text>(view, "_invitationDesc").text);
        Assert.Single(UI.SentMessageUi);

        F<InputField>(view, "_inputInvite").text = DemoServer.FreeEmail;
        Click(view, "_confirmInviteMember");
        // Index 1 because index 0 is the attempt for the unknown address; playerId 7 is the
        // logged-in player.
        Assert.Equal(DemoServer.FreeEmail, Sent("sendInvitation")[1]["to"].str);
        Assert.Equal("7", Sent("sendInvitation")[1]["playerId"].ToString());
        Assert.StartsWith("La invitación ha sido enviada", title.text);
        var mine = UI.SentMessageUi.Single(r => r.email == DemoServer.FreeEmail);
        Assert.True(States(mine)[0].activeSelf);
        Assert.Equal(("1", "3"), (Count("cantMessagesPend"), Badge));
        // The invitation row is matched by email, and state 1 switches it to states[1].
        Push("updateInvitationState", "{'player':{'email':'" + DemoServer.FreeEmail + "'},'currentState':1}");
        Assert.True(States(mine)[1].activeSelf);
        Assert.False(States(mine)[0].activeSelf);
        Assert.Equal("0", Count("cantMessagesPend"));

        Push("listenInvitation", "{'success':true,'invitation':[{'id':'inv-2','from':'Andrés','to':'7','currentState':0}," +
            "{'id':'inv-3','from':'Marta','to':'7','currentState':1}]}");
        // Two rows arrive (3 to 5), yet the badge only rises from 3 to 4: inv-3 comes already
        // accepted, so only inv-2 counts.
        Assert.Equal(5, Received.Count);
        Assert.Equal("4", Badge);
        Assert.True(F<GameObject>(Received.Single(r => r.messageId == "inv-3"), "_acceptedUi").activeSelf);

        // Rejecting inv-1 must send state 2 and show _rejectedUi; accepting inv-2 must send state
        // 1 and show _acceptedUi.
        foreach (var (id, button, state, shown) in new[] { ("inv-1", "btnRejectInvitation", 2, "_rejectedUi"), ("inv-2", "btnAceptInvitation", 1, "_acceptedUi") })
        {
            var row = Received.Single(r => r.messageId == id);
            Assert.True(F<GameObject>(row, "_pendingUi").activeSelf);
            Click(row, "btnFriendBox");
            Assert.True(Game.PopupInvitation.gameObject.activeSelf);
            Assert.Equal("Te ha invitado a unirte a su eTeam", F<Text>(Game.PopupInvitation, "emisorMessage").text);
            Click(Game.PopupInvitation, button);
            var answer = Sent("sendInvitationResponse").Last();
            Assert.Equal(id, answer["invitationId"].str);
            Assert.Equal(state.ToString(), answer["currentState"].ToString());
            Assert.True(F<GameObject>(row, shown).activeSelf);
            Assert.False(F<GameObject>(row, "_pendingUi").activeSelf);
            // After an answer, clicking the row again must leave the invitation popup closed.
            Click(row, "btnFriendBox");
            Assert.False(Game.PopupInvitation.gameObject.activeSelf);
        }
        Assert.Equal(2, Sent("sendInvitationResponse").Count);
        Assert.Empty(errors);
    }

    [Fact]
    public void J28_ETeam_ShownUpdatedRefreshedAndCreated()
    {
        InTeam();
        var view = Game.ETeamView;
        var manager = Game.ETeamManager;
        Assert.Equal(DemoServer.TeamName, F<Text>(view, "teamName").text);
        Assert.Equal(new[] { 7, 21, 22, 23 }, MemberViews.Keys.OrderBy(k => k));
        // After the update below the score is 1500 + 120 + 95 = 1715, and the fill follows the
        // member count in tenths here: 4 members give 0.4, 3 give 0.3.
        Assert.Equal("1745", F<Text>(view, "teamScore").text);
        Assert.Equal(0.4f, F<Image>(manager, "eTeamFillImg").fillAmount, 3);
        Assert.Equal("4", F<Text>(manager, "eTeamTextAmount").text);
        Assert.True(F<GameObject>(view, "_panelEteam").activeSelf);
        Assert.False(F<GameObject>(view, "_panelLoading").activeSelf);

        // Cycles the service through Unity's disable and enable callbacks before the updateETeam
        // push.
        Game.ETeamService.enabled = false;
        Game.ETeamService.enabled = true;
        Push("updateETeam", "[{'name':'Los Pescadores','id':'et-1','membersData':[" + Member(7, "mariapilar", 1500) + "," +
            Member(21, "Pedro", 120) + "," + Member(22, "Juana", 95) + "]}]");
        Assert.Equal(new[] { 7, 21, 22 }, MemberViews.Keys.OrderBy(k => k));
        Assert.Equal("95", F<Text>(MemberViews[22], "score").text);
        Assert.Equal("1715", F<Text>(view, "teamScore").text);
        Assert.Equal(0.3f, F<Image>(manager, "eTeamFillImg").fillAmount, 3);

        // Id 21 answers as Pedro with score 150; any other id answers as new member 24, Rosa. The
        // quote replacement is done here because Push is bypassed.
        GameServer.Answer("getMemberData", d => new JSONObject(("[" + Member(d["memberId"].ToString() == "21" ? 21 : 24,
            d["memberId"].ToString() == "21" ? "Pedro" : "Rosa", 150) + "]").Replace('\'', '"')));
        Host.Call(manager, "RefreshMember", 21);
        Host.Call(manager, "RefreshMember", 24);
        Host.Step(3);
        // getMemberData is emitted once per RefreshMember call, in call order.
        Assert.Equal(new[] { 21, 24 }, Sent("getMemberData").Select(d => int.Parse(d["memberId"].ToString())));
        Assert.Equal("150", F<Text>(MemberViews[21], "score").text);
        Assert.Equal("Rosa", F<Text>(MemberViews[24], "userName").text);

        Host.Call(manager, "RefreshTeamData");
        Host.Step(3);
        Assert.Single(Sent("getEteamData"));
        // The team data answer restores members 7, 21, 22 and 23, dropping 24.
        Assert.Equal(new[] { 7, 21, 22, 23 }, MemberViews.Keys.OrderBy(k => k));

        // A failed getEteamPlayer switches to the no-eteam panel; creating a team then shows only
        // player 7.
        Push("getEteamPlayer", "{'success':false}");
        Assert.True(F<GameObject>(view, "_panelNoEteam").activeSelf);
        Assert.False(F<GameObject>(view, "_panelEteam").activeSelf);
        OpenPanel("_panelNoEteam", "BtnCreate");
        F<InputField>(view, "_inputCreate").text = "Los Samaritanos";
        Click(view, "_confirmCreateEteam");
        Host.Step(2);
        var create = Assert.Single(Sent("addEteam"));
        Assert.Equal("Los Samaritanos", create["name"].str);
        Assert.Equal("7", create["playerId"].ToString());
        Assert.Equal("Los Samaritanos", F<Text>(view, "teamName").text);
        Assert.Equal(new[] { 7 }, MemberViews.Keys);
        Assert.True(F<GameObject>(view, "_panelEteam").activeSelf);
        Assert.False(F<GameObject>(view, "_panelCreateEteam").activeSelf);
        Assert.Empty(errors);
    }

    [Fact]
    public void Conversation_LookupsAreNewestFirstAndOnlyReceivedCountsAsUnread()
    {
        Message M(string id, State s) => new Message { id = id, currentState = s };
        var c = new Conversation();
        Assert.Equal(0, c.GetUnreadCount());
        var old = M("a", State.Received);
        var newest = M("a", State.Received);
        // Id "a" is added twice; lookups must return the later one.
        c.AddReceivedMessages(new[] { old, M("b", State.Pending), M("c", State.Sent), M("d", State.Read), newest });
        Assert.Same(newest, c.GetReceivedMessage("a"));
        // A missing id throws NullReferenceException instead of returning null.
        Assert.Throws<NullReferenceException>(() => c.GetReceivedMessage("x"));
        // Only the two Received messages count as unread; Pending, Sent and Read do not.
        Assert.Equal(2, c.GetUnreadCount());
        c.UpdateReceived("a", State.Read);
        Assert.Equal((State.Received, State.Read), (old.currentState, newest.currentState));
        Assert.Equal(1, c.GetUnreadCount());

        var sent = new[] { M("s", State.Pending), M("s", State.Pending), M("t", State.Pending) };
        foreach (var m in sent) c.SendMessage(m);
        // updateSent counts from the newest: index 0 renames sent[2] to n3, index 2 renames
        // sent[0] to n1, and index 3 is out of range with three messages.
        c.updateSent(0, State.Sent, "n3");
        c.updateSent(2, State.Sent, "n1");
        Assert.Equal(new[] { "n1", "s", "n3" }, sent.Select(m => m.id));
        Assert.Throws<ArgumentOutOfRangeException>(() => c.updateSent(3, State.Sent));
        // Only sent[1] still carries id "s" and becomes Read; "zz" matches nothing and throws
        // nothing.
        c.UpdateSentMessages("s", State.Read);
        c.UpdateSentMessages("zz", State.Read);
        Assert.Equal(new[] { State.Sent, State.Read, State.Sent }, sent.Select(m => m.currentState));
    }

    [Fact]
    public void Counters_NeverGoBelowZero()
    {
        InTeam();
        // After the reset, reading m-2 must leave the badge at "0" and hide it rather than go
        // negative.
        UI.ResetUnreadMessagesCount();
        Click(Received.Single(r => r.messageId == "m-2"), "btnFriendBox");
        Assert.Equal("0", Badge);
        Assert.False(Game.MessagesBadge.activeSelf);
        // A confirmation and an invitation state that match no sent row must keep pending at "0"
        // and its counter hidden.
        Push("listenReadConfirmation", "{'messageId':'zz','status':2}");
        Push("updateInvitationState", "{'player':{'email':'zz@mailbox.example'},'currentState':2}");
        Assert.Equal("0", Count("cantMessagesPend"));
        Assert.False(F<Text>(UI, "cantMessagesPend").transform.parent.gameObject.activeSelf);
        Click(Received.Single(r => r.messageId == "m-1"), "btnFriendBox");
        Assert.Equal("0", Count("cantMessagesReceived"));
        Assert.Equal("0", Badge);
        Assert.Empty(errors);
    }

    [Fact]
    public void DuplicateIds_AreIgnored()
    {
        InTeam();
        // Redelivered m-1 and inv-1 must add no rows, no second updateMessageState and no badge
        // change.
        Push("listenMessage", "{'success':true,'messages':[{'id':'m-1','from':'21','to':'7','currentState':0,'message':{'text':'otra vez'}}]}");
        Push("listenInvitation", "{'success':true,'invitation':[{'id':'inv-1','from':'Lucía','to':'7','currentState':0}]}");
        Assert.Equal(3, Received.Count);
        Assert.Single(Sent("updateMessageState"));
        Assert.Equal("3", Badge);

        // When member 21 appears twice, the first entry (Pedro) is kept and the count shows 2.
        Push("updateETeam", "[{'name':'Dobles','id':'et-9','membersData':[" + Member(7, "mariapilar", 1500) + "," +
            Member(21, "Pedro", 120) + "," + Member(21, "Otro", 5) + "]}]");
        Assert.Equal(new[] { 7, 21 }, MemberViews.Keys.OrderBy(k => k));
        Assert.Equal("Pedro", F<Text>(MemberViews[21], "userName").text);
        Assert.Equal("2", F<Text>(Game.ETeamManager, "eTeamTextAmount").text);
        Assert.Empty(errors);
    }

    [Fact]
    public void FailedSuccess_ChangesNothing()
    {
        InTeam();
        // With success false, neither listen event nor the refresh answer may add rows.
        Push("listenMessage", "{'success':false,'messages':[{'id':'m-9','from':'21','to':'7','currentState':0,'message':{'text':'no'}}]}");
        Push("listenInvitation", "{'success':false,'invitation':[{'id':'inv-9','from':'Lucía','to':'7','currentState':0}]}");
        GameServer.Answer("refreshMessagesAndInvitations", d => new JSONObject("{\"success\":false}"));
        Click(UI, "_refreshMessages");
        Host.Step(3);
        Assert.Equal(3, Received.Count);

        Push("getEteamPlayer", "{'success':false}");
        OpenPanel("_panelNoEteam", "BtnCreate");
        // Creating a team under the existing name still emits addEteam once, but the four member
        // views, the no-eteam panel and the received count stay as they were.
        F<InputField>(Game.ETeamView, "_inputCreate").text = DemoServer.TeamName;
        Click(Game.ETeamView, "_confirmCreateEteam");
        Host.Step(2);
        Assert.Single(Sent("addEteam"));
        Assert.Equal(4, MemberViews.Count);
        Assert.True(F<GameObject>(Game.ETeamView, "_panelNoEteam").activeSelf);
        Assert.Equal("2", Count("cantMessagesReceived"));
        Assert.Empty(errors);
    }
}

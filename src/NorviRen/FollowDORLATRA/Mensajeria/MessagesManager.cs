/*
 * Keeps the local player's team messages and invitations in step with a Socket.IO server and the
 * messaging UI. Start finds the network service, team manager and UI, reads the local user id and
 * registers five socket listeners. Incoming message batches wait for team members to be generated,
 * are deduplicated by id, filed into per-partner Conversation objects and shown as sent or
 * received prefabs. Outgoing text messages get a temporary GUID, and the server's acknowledgement
 * is matched on it to fill in the real message id. Invitations follow a similar path, and both
 * flows bump running counters the UI uses for its sent and received checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ETeam;
using Newtonsoft.Json;
using Networking.Interfaces;
using Networking.Services;
using NorviRen.FollowDORLATRA.Networking;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace NorviRen.FollowDORLATRA.Mensajeria
{
    public class MessagesManager : MonoBehaviour, ICleanable
    {
        private NetworkService _networkService = null;
        private ETeamManager _eTeamManager;
        private MessagesControllerUI _messagesUI;
        /// <summary>
        /// Holds the array registered in Start so OnSceneChange can hand the same listener
        /// instances back to DisposeSocket.
        /// </summary>
        private SocketListener[] _listeners;
        /// <summary>
        /// The local user's id as text; message from/to fields are compared against it to tell
        /// outgoing from incoming messages.
        /// </summary>
        private string localID;

        /// <summary>
        /// Every message id handled so far, used to drop repeats when the server delivers a message
        /// again, for example through both listenMessage and getAllMessages.
        /// </summary>
        private List<Message> _currentMessages;
        private List<Invitation> _currentInvitations;

        #region EventHandlers

        private void Start()
        {
            _currentMessages = new List<Message>();
            _currentInvitations = new List<Invitation>();
            // The service and UI are looked up only when not already set; the team manager is
            // always looked up.
            if (null == _networkService) _networkService = FindObjectOfType<NetworkService>();
            if (null == _messagesUI) _messagesUI        = FindObjectOfType<MessagesControllerUI>();

            _eTeamManager = FindObjectOfType<ETeamManager>();
            conversations = new Dictionary<string, Conversation>();

            // localID must be set before subscribing, because the handlers compare message senders
            // against it.
            localID = GameManager.Instance.User.id.ToString();
            _networkService.SuscribeToSocket(SocketListeners());
        }

        SocketListener[] SocketListeners()
        {
            // Both listenMessage and getAllMessages carry the same payload shape and go through
            // ReceiveMessage.
            return _listeners = new[]
            {
                new SocketListener("listenMessage", ReceiveMessage, "Game"),
                new SocketListener("getAllMessages", ReceiveMessage, "Game"),
                new SocketListener("listenReadConfirmation", GetReadConfirmation, "Game"),
                new SocketListener("updateInvitationState", GetInvitationState, "Game"),
                new SocketListener("listenInvitation", OnListenInvitations, "Game")
            };
        }

        #endregion

        #region Holders

        /// <summary>
        /// Pending outgoing payloads consumed by SendMessageCallback, which emits the next one from
        /// inside the previous acknowledgement.
        /// </summary>
        private Queue<JSONObject> outgoingMessages = new Queue<JSONObject>();
        private Queue<JSONObject> outgoingInvitations = new Queue<JSONObject>();

        /// <summary>
        /// Conversations keyed by the other player's id, created on demand by GetConversation.
        /// </summary>
        private Dictionary<string, Conversation> conversations;

        /// <summary>
        /// Last known state of each sent invitation, keyed by the invited email.
        /// </summary>
        private Dictionary<string, Invitation.InvitationState> invitations;

        /// <summary>
        /// Running totals of received messages plus invitations and of sent messages plus
        /// invitations, passed to the UI checks; nothing here resets them.
        /// </summary>
        private int cantMessagesReceived = 0;
        private int cantMessagesSent = 0;

        #endregion

        #region Redirect Messages

        private void ReceiveMessage(SocketIOEvent socket)
        {
            JSONObject data = socket.data;
            // bool.Parse needs the field's text to be true or false; any other text throws
            // FormatException.
            string success = data.GetField("success").ToString();
            if (bool.Parse(success))
            {
                StartCoroutine(SetNewMessages(data));
            }
        }
        
        IEnumerator SetNewMessages(JSONObject array)
        {
            // Waits because senders are matched against _eTeamManager.Members; before the members
            // exist, every lookup would miss.
            yield return new WaitUntil(() => _eTeamManager.membersGenerated);
            
            // Expects the object to hold a "messages" field with a JSON array of Message objects.
            var messages = JsonConvert.DeserializeObject<Message[]>(array["messages"].ToString());

            if (null == messages || messages.Length <= 0) yield break;
            
            List<Message> toUpdate = new List<Message>();
            foreach (var m in messages)
            {
                // The id is recorded before the member lookup, so a message whose partner isn't
                // among the team members is skipped now and on later deliveries.
                if (_currentMessages.Any(x => x.id == m.id)) continue;

                _currentMessages.Add(m);
                // The key is the other party: with localID "7", a message from "7" to "12" and one
                // from "12" to "7" both land under "12".
                var conversation = GetConversation(m.from == localID ? m.to : m.from);
                
                if (m.from == localID)
                {
                    // m.to must be a numeric player id; int.Parse throws on anything else.
                    var remitente = _eTeamManager.Members.FirstOrDefault(x => x.Data.playerId == int.Parse(m.to));
                    if (null == remitente) continue;
                    var sprite = StringTransformer.StringToSprite(remitente.Data.imagenPerfil);
                    m.message.image = sprite;
                    _messagesUI.SetSentPrefab(m);

                    conversation.SendMessage(m);
                    cantMessagesSent++;

                    remitente = null;
                    sprite = null;
                }
                else
                {
                    var remitente = _eTeamManager.Members.FirstOrDefault(x => x.Data.playerId == int.Parse(m.from));
                    
                    if (null == remitente) continue;
                    // The sprite is replaced only when the member has profile image text;
                    // otherwise the incoming content's image is kept.
                    if(!String.IsNullOrEmpty(remitente.Data.imagenPerfil)) m.message.image = StringTransformer.StringToSprite(remitente.Data.imagenPerfil);
                    m.message.nickname = remitente.Data.nickname;
                    
                    _messagesUI.SetReceivePrefab(m);
                    conversation.ReceiveMessage(m);
                    cantMessagesReceived++;

                    // Incoming messages that are still Pending are moved to Sent locally and
                    // collected, so the server is told about all of them in one emit.
                    if (m.currentState == Message.MessageState.Pending)
                    {
                        m.currentState = Message.MessageState.Sent;
                        toUpdate.Add(m);
                    }
                    remitente = null;
                }
                conversation = null;
            }

            if (toUpdate.Count > 0)
            {
                UpdateMessagesState(toUpdate);
            }
            // The UI checks run once per batch with the running totals.
            _messagesUI.CheckIfHaveReceivedMessages(cantMessagesReceived);
            _messagesUI.CheckIfHaveSentMessages(cantMessagesSent);
        }

        /// <summary>
        /// Returns the conversation for otherID, creating and storing an empty one on first use, so
        /// it never returns null.
        /// </summary>
        Conversation GetConversation(string otherID)
        {
            Conversation currentConversation = null;
            if (conversations.ContainsKey(otherID))
                currentConversation = conversations[otherID];
            else
            {
                currentConversation         = new Conversation();
                conversations[otherID]      = currentConversation;
            }

            return currentConversation;
        }

        public void SendSimpleTextMessage(ETeamMember member, string message)
        {
            // id is left empty for the server to assign; tempId is added in SendMessage.
            var _message = new Message
            {
                currentState = Message.MessageState.Pending,
                from = localID,
                to = member.Data.playerId.ToString(),
                id = "",
                tipo = Message.MessageType.TextoSimple,
                message = new Content
                {
                    date = DateTime.Now.ToShortTimeString(),
                    nickname = member.Data.nickname,
                    text = message
                }
            };

            SendMessage(_message, member);
        }
        
        private void SendMessage(Message message, ETeamMember member)
        {
            // The GUID lets SendMessageCallback find this message's UI entry, since the real id
            // arrives only with the acknowledgement.
            message.tempId = Guid.NewGuid().ToString();
            // Serialization happens before the profile sprite is set below, so the image is
            // attached only to the local copy shown in the UI.
            JSONObject toSend = new JSONObject(JsonConvert.SerializeObject(message));

            SendMessage(toSend);

            var picture = StringTransformer.StringToSprite(member.Data.imagenPerfil);
            message.message.image = picture;

            _messagesUI.SetSentPrefab(message);
            cantMessagesSent++;
            _messagesUI.CheckIfHaveSentMessages(cantMessagesSent);
            GetConversation(message.to).SendMessage(message);
        }

        private void SendMessage(JSONObject message)
        {
            _networkService.EmitToServer(message, "sendMessage", SendMessageCallback);
        }

        /// <summary>
        /// Handles the server acknowledgement; data[0] is its first argument and carries success,
        /// the conversation id, the assigned messageId and the echoed tempId.
        /// </summary>
        private void SendMessageCallback(JSONObject data)
        {
            if (bool.Parse(data[0]["success"].ToString()))
            {
                if (outgoingMessages.Count > 0) outgoingMessages.Dequeue();
                var conversationId = data[0]["id"].str;
                var messageId = data[0]["messageId"].str;

                var tempId = data[0]["tempId"].str;

                // Matches by tempId because the UI entry was created before the server assigned
                // messageId.
                var message = _messagesUI.SentMessageUi.
                    FirstOrDefault(x => x.tempId == tempId);
                
                if (message != null)
                    message.messageId   = messageId;
                
                _messagesUI.UpdateSentPrefab(messageId, Message.MessageState.Pending);

                // conversationId must already be a key in conversations; an unknown id throws
                // KeyNotFoundException. The index passed is the queue length after the dequeue
                // above.
                conversations[conversationId].updateSent(
                    outgoingMessages.Count, Message.MessageState.Received, messageId);

                // If more payloads are queued, the head is marked Sent in its conversation,
                // emitted with this same callback and then removed.
                if (outgoingMessages.Count > 0)
                {
                    var next = outgoingMessages.Peek();
                    conversationId = next.GetField("to").str;
                    conversations[conversationId].updateSent(
                        outgoingMessages.Count - 1, Message.MessageState.Sent, "");

                    _networkService.EmitToServer(next, "sendMessage", SendMessageCallback);
                    outgoingMessages.Dequeue();
                }
            }
        }

        private void GetReadConfirmation(SocketIOEvent socket)
        {
            JSONObject data = socket.data;

            string messageId = data.GetField("messageId").str;
            string state = data.GetField("status").ToString();

            // Enum.Parse accepts a member name or numeric text, so a numeric status of 1 maps to
            // the member whose value is 1.
            Message.MessageState newState = (Message.MessageState) Enum.Parse(typeof(Message.MessageState), state);

            _messagesUI.UpdateMessageState(messageId, newState);
        }

        /// <summary>
        /// Builds a JSON array with one entry per message; from and to are swapped because the
        /// local player, the original recipient, is the one reporting the state.
        /// </summary>
        private void UpdateMessagesState(IEnumerable<Message> messages)
        {
            JSONObject messagesToSend = new JSONObject();
            foreach (var message in messages)
            {
                JSONObject mess = new JSONObject();
                mess.AddField("from", message.to);
                mess.AddField("to", message.from);
                mess.AddField("messageId", message.id);
                // The state is sent as the enum's integer value, so the server's numbering must
                // follow the enum's declaration order.
                mess.AddField("state", (int) message.currentState);
                messagesToSend.Add(mess);
            }
            _networkService.EmitToServer(messagesToSend, "updateMessageState", (o) =>
            {
                Debug.LogWarning("callback send update state messages-->" + o);
            });
        }

        /// <summary>
        /// Swaps from and to the same way as UpdateMessagesState, for a single message.
        /// </summary>
        public void SendReadConfirmation(Message messages)
        {
            JSONObject readConfirmation = new JSONObject();
            readConfirmation.AddField("from", messages.to);
            readConfirmation.AddField("to", messages.from);
            readConfirmation.AddField("messageId", messages.id);

            _networkService.EmitToServer(readConfirmation, "sendReadConfirmation", (o) =>
            {
                Debug.LogWarning("callback send update state message-->" + o);
            });
        }

        #endregion

        #region inviations

        public void SendInvitation(string email, Action<JSONObject> callback)
        {
            JSONObject invitationData = new JSONObject();
            // localID must be numeric for int.Parse to succeed.
            invitationData.AddField("playerId", int.Parse(localID));
            invitationData.AddField("to", email);

            var tempId = Guid.NewGuid().ToString();

            invitationData.AddField("tempId", tempId);

           

            // Appended to the caller's delegate, so the caller's handler runs first and this one
            // then shows the sent invitation on success; if callback is null, only this handler
            // runs.
            callback += res =>
            {
                string invitationString = res[0].GetField("invitation").ToString();
                string success          = res[0].GetField("success").ToString();

                if (bool.Parse(success))
                {
                    Invitation invitation = JsonConvert.DeserializeObject<Invitation>(invitationString);
                    invitation.email = email;
                    _messagesUI.SetSentInvitationPrefab(invitation);
                    cantMessagesSent++;
                    _messagesUI.CheckIfHaveSentMessages(cantMessagesSent);
                }
            };

            _networkService.EmitToServer(invitationData, "sendInvitation", callback);
            
            // Created lazily; a repeated email keeps its first recorded state instead of being
            // reset.
            if (null == invitations) invitations = new Dictionary<string, Invitation.InvitationState>();
            if (!invitations.ContainsKey(email)) invitations.Add(email, Invitation.InvitationState.Pending);
        }

        public void GetInvitationState(SocketIOEvent socket)
        {
            var player = socket.data.GetField("player");
            var email = player.GetField("email").str;
            // The state arrives as an integer and is cast straight to the enum, so the numbering
            // must match on both sides.
            var currentState = int.Parse(socket.data.GetField("currentState").ToString());
            var newState = (Invitation.InvitationState) currentState;
            _messagesUI.UpdateSentInvitationState(email, newState);
        }

        private void OnListenInvitations(SocketIOEvent e)
        {
            // Returns early for a missing or JSON-null payload, and below when success is false.
            if (null == e.data || e.data == JSONObject.nullJO) return;
            
            var success = e.data.GetField("success").ToString();

            if (!bool.Parse(success))
                return;

            var invitationsJson = e.data.GetField("invitation").ToString();
            
            Invitation[] invitations = JsonConvert.DeserializeObject<Invitation[]>(invitationsJson);
            GenerateInvitations(invitations);
        }

        private void GenerateInvitations(IEnumerable<Invitation> newInvitations)
        {
            foreach (var i in newInvitations)
            {
                // Deduplicates by invitation id; both this listener and
                // RefreshMessagesAndInvitations feed into this method.
                if (_currentInvitations.Any(x => x.id == i.id)) continue;
                
                _currentInvitations.Add(i);
                _messagesUI.SetInvitationsPrefab(i);
                cantMessagesReceived++;
                // The UI check runs after each new invitation, not once per batch.
                _messagesUI.CheckIfHaveReceivedMessages(cantMessagesReceived);
            }
        }

        public void SendInvitationResponse(Invitation.InvitationState response, string invitationId)
        {
            JSONObject responseToSend = new JSONObject();

            responseToSend.AddField("invitationId", invitationId);
            responseToSend.AddField("currentState", (int) response);
            // The UI shows the response before the server replies; the server callback only logs.
            _messagesUI.UpdateRecieveInvitationState(invitationId, response);
            _networkService.EmitToServer(responseToSend, "sendInvitationResponse", o =>
            {
                Debug.LogWarning("callback de 'sendInvitationResponse'" + o);
            });
        }
        
        #endregion

        /// <summary>
        /// Sums each conversation's own unread count; returns 0 before Start has created the
        /// dictionary or when no conversation exists.
        /// </summary>
        public int GetUnreadCount()
        {
            if (null == conversations || conversations.Count == 0)
                return 0;
            
            var cont = 0;
            foreach (var c in conversations)
            {
		cont += c.Value.GetUnreadCount();
            }

            return cont;
        }

        /// <summary>
        /// Asks the server for the user's messages and invitations, then feeds each part through
        /// the same paths as the live listeners.
        /// </summary>
        public void RefreshMessagesAndInvitations(Action callback)
        {
            JSONObject refresh = new JSONObject();
            refresh.AddField("id", GameManager.Instance.User.id.ToString());

            _networkService.EmitToServer(refresh, "refreshMessagesAndInvitations", o =>
            {
                // The caller's callback runs before the response is checked, and messages are
                // applied later by the coroutine, so the callback does not signal that the data is
                // in place.
                callback.Invoke();
                string success = o[0].GetField("success").ToString();
                if (bool.Parse(success))
                {
                    JSONObject messages = o[0].GetField("messages");
                    if (messages != JSONObject.nullJO)
                    {
                        // Passes the whole response object, since SetNewMessages reads its
                        // "messages" field itself.
                        StartCoroutine(SetNewMessages(o[0]));
                    }

                    JSONObject invitations = o[0].GetField("invitations");
                    if (invitations != JSONObject.nullJO)
                    {
                        Invitation[] newInvitations = JsonConvert.DeserializeObject<Invitation[]>(invitations.ToString());
                        GenerateInvitations(newInvitations);
                    }
                }
            });
        }

        /// <summary>
        /// Unregisters from the socket the listeners stored by SocketListeners.
        /// </summary>
        public void OnSceneChange()
        {
            _networkService.DisposeSocket(_listeners);
        }
    }
}

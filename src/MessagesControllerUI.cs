/*
 * Builds and updates the inbox and outbox lists for messages and eTeam invitations. Entries are
 * spawned from an object pool at the top of their parent and kept in two lists for later lookup by
 * messageId or email. Two text labels hold the unread-received and pending-sent counts as numbers.
 * LocalPlayerUI keeps a separate unread counter. Opening a received message marks it read, sends a
 * read confirmation through MessagesManager and lowers both counters.
 */
#pragma warning disable 618, 649
using NorviRen.FollowDORLATRA.Mensajeria;
using NorviRen.FollowDORLATRA.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class MessagesControllerUI : MonoBehaviour {

	#region serialized
	[SerializeField]
	Transform receivedParent = null, sentParent = null;

	[SerializeField]
	public GameObject dontSentMessages = null, dontReceivedMessages = null;


	[SerializeField]
	GameObject
		receivedPrefab = null, sentPrefab = null,
		recieveInvitationPrefab = null, sentInvitationPrefab = null;

	[SerializeField]
	GameObject
		popupNewMessage = null, popupReceived = null, popupInvitation = null;

	/// <summary>
	/// These labels must always hold integer text, because AddMsgCantView and SubstractMsgView
	/// parse them with int.Parse.
	/// </summary>
	[SerializeField] Text cantMessagesReceived = null, cantMessagesPend = null;

	[SerializeField] Button btnNewMessage = null, _refreshMessages = null;

	[SerializeField] Animation _refreshAnimation;
	#endregion

	[HideInInspector]
	public List <SentMessageUI> SentMessageUi = new List <SentMessageUI>();
	[HideInInspector]
	public List <ReceiveMessageUI>RecieveMessageUis = new List <ReceiveMessageUI>();

	MessagesManager _messagesManager;

	LocalPlayerUI _localPlayerUI;

	void Start() {
		_localPlayerUI = FindObjectOfType <LocalPlayerUI>();

		// The null-conditional operator skips wiring when a button isn't assigned.
		btnNewMessage?.onClick.AddListener(SetPopupNewMessage);
		_refreshMessages?.onClick.AddListener(RefreshMessages);

		_messagesManager = FindObjectOfType <MessagesManager>();
	}

	void RefreshMessages() {
		_refreshAnimation.Play();

		// The refresh callback is empty, so the animation is started but nothing stops it here.
		_messagesManager.RefreshMessagesAndInvitations(() => {
													   });
	}

	public void SetReceivePrefab(Message message) {
		GameObject obj = ObjectPool.Spawn(receivedPrefab, receivedParent);
		ReceiveMessageUI uiElement = obj.GetComponent <ReceiveMessageUI>();

		// Moving the entry to the first sibling puts the newest entry at the top of the list.
		obj.transform.SetAsFirstSibling();

		uiElement.SetMessageBox(message);

		//If the message wasn't read increas the message count label by 1
		RecieveMessageUis.Add(uiElement);

		// An unread received message raises both the received label and the player's unread count
		// by 1.
		if(message.currentState != Message.MessageState.Read) {
			//Update to leida
			UpdateMessageState(message.id, Message.MessageState.Read);
			AddMsgCantView(cantMessagesReceived);

			_localPlayerUI.SetCantMessages(1);
		}
	}

	public void SetSentPrefab(Message message) {
		GameObject     obj      = ObjectPool.Spawn(sentPrefab, sentParent);
		SentMessageUI uiElement = obj.GetComponent <SentMessageUI>();
		obj.transform.SetAsFirstSibling();

		uiElement.SetMessageBox(message);
		SentMessageUi.Add(uiElement);

		// Only sent messages still Pending count toward the pending label.
		if(message.currentState == Message.MessageState.Pending)
			AddMsgCantView(cantMessagesPend);
	}

	/// <summary>
	/// Adds one to the label's count and shows its parent, for example "3" becomes "4". The parent
	/// is shown even when it was hidden at zero.
	/// </summary>
	void AddMsgCantView(Text label) {
		int cant = int.Parse(label.text);
		cant++;
		label.text = cant.ToString();
		label.transform.parent.gameObject.SetActive(true);

	}

	/// <summary>
	/// Subtracts one but never goes below 0, and hides the parent at 0: "1" becomes "0" and is
	/// hidden, and "0" stays "0".
	/// </summary>
	void SubstractMsgView(Text label) {
		int cant = int.Parse(label.text);
		cant--;

		cant = cant < 0 ? 0 : cant;

		label.transform.parent.gameObject.SetActive(cant > 0 ? true : false);
		label.text = cant.ToString();

	}

	public void UpdateSentPrefab(string messageId, Message.MessageState state) {
		// SingleOrDefault returns null when nothing matches and throws InvalidOperationException
		// if two entries share the id.
		var msg = SentMessageUi.SingleOrDefault(m => m.messageId == messageId);

		msg?.SetMessageState(state);
	}

	public void UpdateSentInvitationState(string email, Invitation.InvitationState state) {
		var invitation = SentMessageUi.SingleOrDefault(m => m.email == email);

		if(invitation != null) invitation.SetInvitationState(state);

		// The pending label is decremented even when no sent entry has that email.
		SubstractMsgView(cantMessagesPend);
	}

	public void UpdateRecieveInvitationState(string id, Invitation.InvitationState state) {

		var invitation = RecieveMessageUis.SingleOrDefault(m => m.messageId == id);

		if(invitation != null) invitation.SetInvitationStateUi(state);

		SubstractMsgView(cantMessagesPend);
	}

	public void SetInvitationsPrefab(Invitation invitation) {

		GameObject     obj      = ObjectPool.Spawn(recieveInvitationPrefab, receivedParent);
		ReceiveMessageUI uiElement = obj.GetComponent <ReceiveMessageUI>();

		// The invitation's message text is overwritten before it is displayed.
		invitation.message = "Te ha invitado a unirte a su eTeam";

		uiElement.SetMessageInvitation(invitation);
		RecieveMessageUis.Add(uiElement);


		// This is looked up again here because invitations can arrive before Start has run.
		if(_localPlayerUI == null) _localPlayerUI = FindObjectOfType <LocalPlayerUI>();

		if(invitation.currentState == Invitation.InvitationState.Pending)
			_localPlayerUI.SetCantMessages(1);
	}

	public void ResetUnreadMessagesCount() {
		_localPlayerUI.ResetCantMessages();
	}

	public void SetSentInvitationPrefab(Invitation invitation) {
		GameObject     obj      = ObjectPool.Spawn(sentInvitationPrefab, sentParent);
		SentMessageUI uiElement = obj.GetComponent <SentMessageUI>();
		var           message   = "Le has invitado a unirse a tu eTeam";

		// Sent invitations always display as Pending and always raise the pending label, whatever
		// the invitation's own state.
		uiElement.SetInvitationBox(invitation, message, Invitation.InvitationState.Pending);

		AddMsgCantView(cantMessagesPend);

		SentMessageUi.Add(uiElement);
	}

	void SetPopupNewMessage() {
		PopupNewMessageUI popNm = popupNewMessage.GetComponent <PopupNewMessageUI>();
		popNm.SetPopUpNewMessage();
		popNm.SetFriendsList();
		popupNewMessage.SetActive(true);
	}

	public void SetPopupReceived(Message message) {
		var      content = message.message;
		PopupReceivedUI popReceived = popupReceived.GetComponent <PopupReceivedUI>();
		popReceived.SetPopupValues(message.from, content.nickname, content.text);

		popupReceived.SetActive(true);

		// Messages already read skip this block, so reopening one never lowers the counters twice.
		if(message.currentState != Message.MessageState.Read) {
			//Update the state to read in the local structure
			message.currentState = Message.MessageState.Read;

			//Sen the seen message from A to B
			_messagesManager.SendReadConfirmation(message);
			// Both the player's unread counter and the received label go down by 1.
			_localPlayerUI.SetCantMessages(-1);
			SubstractMsgView(cantMessagesReceived);
		}
	}

	public void SetPopupInvitation(string invitationId, string emisorName, string emisorMessage) {
		PopupInvitationUI popInvitation = popupInvitation.GetComponent <PopupInvitationUI>();
		popInvitation.SetPopupValues(invitationId, emisorName, emisorMessage);

		popupInvitation.SetActive(true);
	}

	public void UpdateMessageState(string id, Message.MessageState state) {
		var msg = SentMessageUi.FirstOrDefault(x => x.messageId == id);

		// Only a matching sent entry lowers the pending label.
		if(msg != null) {
			msg.SetMessageState(state);
			SubstractMsgView(cantMessagesPend);
		}
	}

	/// <summary>
	/// Shows the "no received messages" placeholder only when the count is exactly 0.
	/// </summary>
	public void CheckIfHaveReceivedMessages(int cantMsgReceived) {
		if(cantMsgReceived == 0) {
			dontReceivedMessages.SetActive(true);
		} else
			dontReceivedMessages.SetActive(false);
	}

	public void CheckIfHaveSentMessages(int cantMsgSent) {
		if(cantMsgSent == 0) {
			dontSentMessages.SetActive(true);
		} else
			dontSentMessages.SetActive(false);
	}
}

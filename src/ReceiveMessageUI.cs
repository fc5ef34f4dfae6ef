/*
 * Fills one entry of a message list, either a plain message or an invitation, and routes clicks to
 * a shared MessagesControllerUI. SetMessageBox copies the sender's photo, nickname and text,
 * stamps the current local time and hides the unread marker for an already read message.
 * SetMessageInvitation copies sender and text and shows the panel matching the invitation's state.
 * A click opens the controller's popup for the message, or for an invitation only while it is
 * pending.
 */
using System;
using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine;
using UnityEngine.UI;

public class ReceiveMessageUI : MonoBehaviour
{
     [SerializeField]
     private Text emisorName = null;

     [SerializeField]
     private Text message = null;

     [SerializeField]
     private Text messageTime = null;

     [SerializeField]
     private Image photo = null;

     private string _emisorId;
     
     public string messageId ;
     
     [SerializeField]
     private Button btnFriendBox;

     [SerializeField] 
     private GameObject newMessagesCant = null;
     
     /// <summary>
     /// Static, so every entry shares the first MessagesControllerUI found by whichever instance
     /// starts first.
     /// </summary>
     private static MessagesControllerUI UI = null;
     
     private Invitation.InvitationState InvitationState;

     private Invitation _currentInvitation;
     private Message _currentMessage;
     
     [Space(20f)]
     [Header("Invitaciones UI")]
     [SerializeField]
     private GameObject _pendingUi;
     [SerializeField]
     private GameObject _acceptedUi;
     [SerializeField]
     private GameObject _rejectedUi;
     
     void Start()
     {
          if (UI == null) UI = FindObjectOfType<MessagesControllerUI>();
     }
     
     public void SetMessageBox(Message message)
     {
          var messageContent = message.message;
          
          photo.sprite = messageContent.image;
          this.messageId = message.id;
          emisorName.text = messageContent.nickname;
          this.message.text = messageContent.text;
          // The shown time is when this entry was filled, not a value taken from the message.
          messageTime.text = DateTime.Now.ToShortTimeString();

          _currentMessage = message;

          // Listeners accumulate: each call to this method adds one more OnMessageClicked handler
          // to the button.
          btnFriendBox.onClick.AddListener(OnMessageClicked);

          // Unread messages keep the marker visible until the entry is clicked.
          if (message.currentState == Message.MessageState.Read)
          {
               newMessagesCant.SetActive(false);
          }
     }
     
     public void SetMessageInvitation(Invitation invitation)
     {
          _currentInvitation = invitation;
          messageId = invitation.id;
          emisorName.text = invitation.from;
          message.text = invitation.message;
          
          btnFriendBox.onClick.AddListener(OnInvitationClicked);
          
          SetInvitationStateUi(invitation.currentState);  
     }
     
     /// <summary>
     /// Also writes the state into the held invitation, which OnInvitationClicked checks, so
     /// SetMessageInvitation must have run first to set _currentInvitation.
     /// </summary>
     public void SetInvitationStateUi(Invitation.InvitationState state)
     {
          _currentInvitation.currentState = state;
          
          // All three panels are hidden first, so at most one shows afterwards.
          _pendingUi.SetActive(false);
          _acceptedUi.SetActive(false);
          _rejectedUi.SetActive(false);

          switch (state)
          {
               case Invitation.InvitationState.Pending:
                    _pendingUi.SetActive(true);
                    break;
               case Invitation.InvitationState.Acepted:
                    _acceptedUi.SetActive(true);
                    break;
               case Invitation.InvitationState.Rejected:
                    _rejectedUi.SetActive(true);
                    break;
               // InOtherEteam and NotIngame show no panel; any value outside the five cases
               // throws.
               case Invitation.InvitationState.InOtherEteam:
                    break;
               case Invitation.InvitationState.NotIngame:
                    break;
               default:
                    throw new ArgumentOutOfRangeException("state", state, null);
          }
     }

     private void OnMessageClicked()
     {
          newMessagesCant.SetActive(false);
          UI.SetPopupReceived(_currentMessage);
     }
     private void OnInvitationClicked()
     {
          // Only a pending invitation opens the popup; accepted or rejected ones ignore the click.
          if (_currentInvitation == null) return;
          if (_currentInvitation.currentState != Invitation.InvitationState.Pending) return;
          
          newMessagesCant.SetActive(false);
          // The popup receives the sender and text already shown in this entry rather than values
          // read again from the invitation.
          UI.SetPopupInvitation(_currentInvitation.id, emisorName.text, message.text);
     }
}

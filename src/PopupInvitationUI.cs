/*
 * Shows an incoming invitation with the sender's name and message, and sends acceptance or
 * rejection through MessagesManager. SetPopupValues must first store the invitation id. Until
 * then, clicks on either button are ignored. The MessagesManager is found scene-wide in Start.
 */
using System;
 using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
 using Invitation = NorviRen.FollowDORLATRA.Mensajeria.Invitation;
 using Object = System.Object;

public class PopupInvitationUI : MonoBehaviour
{
   [SerializeField] UnityEngine.UI.Text emisorName;
   [SerializeField] UnityEngine.UI.Text emisorMessage;
   
   [SerializeField] Button btnAceptInvitation = null;
   [SerializeField] Button btnRejectInvitation = null;

   string invitationId;
   private MessagesManager _msgManager;
   
   
   
   void Start()
   {
      _msgManager = FindObjectOfType<MessagesManager>();
      // Both buttons go through AnswerInvitation and differ only in the state passed.
      btnAceptInvitation.onClick.AddListener(() => AnswerInvitation(Invitation.InvitationState.Acepted));
      btnRejectInvitation.onClick.AddListener(() => AnswerInvitation(Invitation.InvitationState.Rejected));
   }
   
   void AnswerInvitation(Invitation.InvitationState response)
   {
       // Without an id from SetPopupValues there is nothing to answer, so the click is dropped.
       if (invitationId == null)
       {
           return;
       }
       _msgManager.SendInvitationResponse(response, invitationId);
   }

   
   public void SetPopupValues(string invitationId, string emisorName, string emisorMessage)
   {
      this.invitationId = invitationId;
      this.emisorName.text = emisorName;
      this.emisorMessage.text = emisorMessage;
   }
}

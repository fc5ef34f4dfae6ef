/*
 * Fills one chat bubble for either a sent message or an invitation and keeps its ids in public
 * fields. Both paths stamp the current local time, then show one of three state indicators.
 * statesMessage must hold at least three objects. Index 0 marks pending. Index 1 marks sent or
 * accepted. Index 2 marks read or rejected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NorviRen.FollowDORLATRA.Mensajeria;

public class SentMessageUI : MonoBehaviour
{
    public static MessagesControllerUI UI = null;

    [SerializeField] private Image photo = null;
    [SerializeField] private Text otherName = null;
    [SerializeField] private Text message = null;
    [SerializeField] private Text messageTime = null;

    [SerializeField] private GameObject[] statesMessage = null;

    private string otherId;
    public string messageId;
    public string tempId;
    public string email;

    public void SetMessageBox(Message message)
    {
        Content content = message.message;
        photo.sprite = message.message.image;
        tempId = message.tempId;
        messageId = message.id;
        otherId = message.from;
        otherName.text = content.nickname;
        this.message.text = content.text;
        // The shown time is the device's clock when the bubble is filled, not a time taken from
        // the Message.
        messageTime.text = System.DateTime.Now.ToShortTimeString();
        SetMessageState(message.currentState);
    }

    /// <summary>
    /// The text comes in separately from the invitation. Only this path sets email, and
    /// SetMessageBox leaves it unchanged.
    /// </summary>
    public void SetInvitationBox(Invitation invitation, string message,Invitation.InvitationState currentstate)
    {
        messageId = invitation.id;
        // The name field shows the invitation's recipient.
        otherName.text = invitation.to;
        email = invitation.email;
        this.message.text = message;

        messageTime.text = System.DateTime.Now.ToShortTimeString();
        SetInvitationState(currentstate);
    }

    public void SetInvitationState(Invitation.InvitationState currentstate)
    {
        // Any other state falls to default and leaves the indicators as they were.
        switch (currentstate)
        {
            case Invitation.InvitationState.Pending:
                statesMessage[0].SetActive(true);
                statesMessage[1].SetActive(false);
                statesMessage[2].SetActive(false);
                break;
            case Invitation.InvitationState.Acepted:
                statesMessage[0].SetActive(false);
                statesMessage[1].SetActive(true);
                statesMessage[2].SetActive(false);
                break;
            case Invitation.InvitationState.Rejected:
                statesMessage[0].SetActive(false);
                statesMessage[1].SetActive(false);
                statesMessage[2].SetActive(true);
                break;
            default:
                break;
        }
    }

    public void SetMessageState(Message.MessageState state)
    {
        // A state not listed here leaves the current indicators untouched.
        switch (state)
        {
            case Message.MessageState.Pending:
                statesMessage[0].SetActive(true);
                statesMessage[1].SetActive(false);
                statesMessage[2].SetActive(false);
                break;

            case Message.MessageState.Sent:
                statesMessage[0].SetActive(false);
                statesMessage[1].SetActive(true);
                statesMessage[2].SetActive(false);
                break;

            case Message.MessageState.Read:
                statesMessage[0].SetActive(false);
                statesMessage[1].SetActive(false);
                statesMessage[2].SetActive(true);
                break;

        }
    }

    void OnGUI()
    {

    }
}

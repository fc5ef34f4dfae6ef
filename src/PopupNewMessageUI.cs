/*
 * Popup for writing a message to a team member. The dropdown lists the other members' nicknames,
 * choosing one stores that member's player id, and Send passes the text and member to
 * MessagesManager. Both managers are looked up the first time the popup is set up.
 */
using System.Collections.Generic;
using System.Linq;
using ETeam;
using UnityEngine;
using NorviRen.FollowDORLATRA.Mensajeria;
using UnityEngine.UI;

public class PopupNewMessageUI : MonoBehaviour
{
    [SerializeField]
    Dropdown dropdownFriends;
    [SerializeField]
    InputField message;
    [SerializeField]
    Button btnSend;

    MessagesManager _msgManager;
    ETeamManager _eteamManager;

    void Start()
    {
        
    }

    public void SetPopUpNewMessage()
    {
        if(_msgManager == null)
            _msgManager = FindObjectOfType<MessagesManager>();

        if (_eteamManager == null)
            _eteamManager = FindObjectOfType<ETeamManager>();

        
        
        // Old listeners are removed first, so repeated setup calls don't stack handlers.
        dropdownFriends.onValueChanged.RemoveAllListeners();
        dropdownFriends.onValueChanged.AddListener((a) =>
        {
            OnSelectFriend();
        });
        
        btnSend.onClick.RemoveAllListeners();
        // otherId is read when Send is clicked, not when the listener is added.
        btnSend.onClick.AddListener(() => { SendMessage(otherId); });
        
    }

    public void SetFriendsList()
    {
        dropdownFriends.ClearOptions();
        // Entry 0 is the prompt; members follow from index 1, leaving out the local player.
        dropdownFriends.AddOptions(new List<string>(){"Selecciona un amigo"});
        
        if (null == _eteamManager) return;
        
        var playerId = GameManager.Instance.User.id;
        
        List<string> clientListName = _eteamManager.Members
            .Where((x) => x.Data.playerId != playerId)
            .Select((m) => m.Data.nickname)
            .ToList();
        
        dropdownFriends.AddOptions(clientListName);
    }

    private string otherId = null;
    void OnSelectFriend()
    {
        var otherName = dropdownFriends.captionText.text;
        // The caption's nickname picks the first member with that name. The prompt matches none
        // unless a member bears that nickname, so otherId becomes null.
        otherId = _eteamManager.Members.FirstOrDefault((m) => m.Data.nickname == otherName)?.Data.playerId
            .ToString();

    }

    void SendMessage(string otherId)
    {
        if (string.IsNullOrEmpty(message.text) || otherId == null)
        {
            Debug.LogWarning("Message text can't be empty");
            return;
        }

        if (null == _msgManager) return;
        
        // SingleOrDefault throws if two members share the id.
        var member = _eteamManager.Members.SingleOrDefault((m) => m.Data.playerId.ToString() == otherId);
        if (null == member) return;

        _msgManager.SendSimpleTextMessage(member, message.text);

        message.text = string.Empty;
        // When the value changes back to 0, onValueChanged fires and OnSelectFriend resets otherId
        // from the prompt caption.
        dropdownFriends.value = 0;
        gameObject.SetActive(false);
    } 
}

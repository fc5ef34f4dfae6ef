using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that shows one received message: the sender's nickname and the text.
/// </summary>
public class PopupReceivedUI : MonoBehaviour
{
    [SerializeField] Text senderName = null;
    [SerializeField] Text messageText = null;

    public void SetPopupValues(string fromId, string nickname, string text)
    {
        senderName.text = nickname;
        messageText.text = text;
    }
}

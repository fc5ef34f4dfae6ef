/*
 * Step-by-step quick-help tips: a panel shows one QuickMessage at a time, with text from the
 * language labels and an arrow placed from the message's data. Next and Previous play the close
 * animation and wait for it, then show the neighbouring tip and wait for the open animation. The
 * tips show on start until they are skipped or run out, which stores "helpMessages" as 1 in
 * PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;


public class TutorialController : MonoBehaviour
//class with all function for quick mesagges
{
    [SerializeField] public ArrowView _arrow;

    [SerializeField] public QuickHelpView _helpViewAlert;

    [SerializeField] private Button _nextButton, _previousButton, _skipButton;
    [SerializeField] private GameObject QuickHelpPanel;

    [SerializeField] private Animator _animatorAlertHelp;
    [SerializeField] private List<QuickMessage> _quickMessages = new List<QuickMessage>();

    private int indexMessage = 0;

    private Coroutine onNextMessage;
    private Coroutine onPreviousMessage;

    [Space(30)] [Header("Create new Messages")] [SerializeField]
    public string messageName;

    public Vector2 messagePosition;

    public Vector2 arrowPostion; //valores validos en -95, -45  | 45, 95
    public Vector3 arrowRotation; //valores validos (0,0,0), (0,0,90), (0,0,-90)

    [TextArea] public string messageText;

    public bool isTop;

    // Start is called before the first frame update
    void Start()
    {
        _animatorAlertHelp = _helpViewAlert.gameObject.GetComponent<Animator>();

        _nextButton.onClick.AddListener(ShowNextMessage);
        _previousButton.onClick.AddListener(ShowPreviousMessage);
        _skipButton.onClick.AddListener(OnSkipQuickMessages);

        // Tips show when the key is missing or holds a value below 1.
        if (PlayerPrefs.HasKey("helpMessages"))
        {
            var cond = PlayerPrefs.GetInt("helpMessages");
            if (cond < 1)
            {
                ShowQuickMessage();
            }
        }
        else
        {
            ShowQuickMessage();
        }
    }


    void ShowQuickMessage(int pos = 0)
    {
        if (QuickHelpPanel.activeInHierarchy != true)
            QuickHelpPanel.SetActive(true);

        indexMessage = pos;
        var message = _quickMessages[indexMessage];
        // The label name is the index appended to a prefix: position 2 reads "lblQuickHelp2".
        message.text = LanguageController.GetTranslatedLabel("lblQuickHelp" + pos);
        _helpViewAlert.SetView(message);
        _arrow.SetArrowView(message.arrowPosition, message.arrowDirection, message.isTop);
        _animatorAlertHelp.SetTrigger("Open");
    }

    void ShowNextMessage() => onNextMessage = StartCoroutine(ShowNext());

    IEnumerator ShowNext()
    {
        // A click while an earlier transition is still waiting finds this field set, and the new
        // run ends at once.
        if (onNextMessage != null) yield break;
        // With 5 tips, index 3 moves to 4. At index 4 the tips end and the panel closes as if
        // skipped.
        if (indexMessage + 1 < _quickMessages.Count)
        {
            _animatorAlertHelp.SetTrigger("Close");

            _nextButton.interactable = false;
            // The button stays disabled until the animator reaches the open state again, so the
            // text changes while the popup is closed.
            yield return new WaitUntil(() =>
                _animatorAlertHelp.GetCurrentAnimatorStateInfo(0).IsName("CloseMessagePopUp"));


            ShowQuickMessage(indexMessage + 1);

            yield return new WaitUntil(() =>
                _animatorAlertHelp.GetCurrentAnimatorStateInfo(0).IsName("showMessagePopUp"));
            _nextButton.interactable = true;
        }
        else
        {
            Debug.LogWarning("<END OF TIPS>");
            OnSkipQuickMessages();
        }

        onNextMessage = null;
    }

    void ShowPreviousMessage() => onPreviousMessage = StartCoroutine(ShowPrevious());

    IEnumerator ShowPrevious()
    {
        if (onPreviousMessage != null) yield break;
        // The index must be at least 1; at 0 only a warning is logged.
        if (indexMessage - 1 > -1)
        {
            _animatorAlertHelp.SetTrigger("Close");

            _previousButton.interactable = false;
            yield return new WaitUntil(() =>
                _animatorAlertHelp.GetCurrentAnimatorStateInfo(0).IsName("CloseMessagePopUp"));


            ShowQuickMessage(indexMessage - 1);

            yield return new WaitUntil(() =>
                _animatorAlertHelp.GetCurrentAnimatorStateInfo(0).IsName("showMessagePopUp"));
            _previousButton.interactable = true;
        }
        else Debug.LogWarning("<START OF TIPS>");

        onPreviousMessage = null;
    }

    void OnSkipQuickMessages()
    {
        QuickHelpPanel.SetActive(false);
        // Storing 1 makes the check in Start skip the tips on later runs.
        PlayerPrefs.SetInt("helpMessages", 1);
    }
}

/*
 * Shows a quick help message: SetView writes the text, anchors the panel to the bottom or top
 * centre of its parent according to isTop, offsets it by message.position and activates it if
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickHelpView : MonoBehaviour, ISetHelpView
{
    [SerializeField]
    private Text messageText;

    RectTransform _transform2d;

    public void SetView(QuickMessage message)
    {

        //Get transfor2d reference
        _transform2d = GetComponent<RectTransform>();

        //Set the Message
        messageText.text = message.text;

        if (!message.isTop)
        {
            //Placed on the bottom
            _transform2d.anchorMin = new Vector2(0.5f, 0);
            _transform2d.anchorMax = new Vector2(0.5f, 0);
            // With anchor and pivot both on the bottom edge, a position of (0, 20) puts the
            // panel's bottom edge 20 units above the parent's bottom.
            _transform2d.pivot = new Vector2(.5f, 0);
        }
        else
        {
            //Placed on the top
            _transform2d.anchorMin = new Vector2(0.5f, 1);
            _transform2d.anchorMax = new Vector2(0.5f, 1);
            _transform2d.pivot = new Vector2(.5f, 1);

        }

        //Set position
        _transform2d.anchoredPosition = message.position;

        //Set Active
        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);

    }

}

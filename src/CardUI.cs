/*
 * A card tile in a UI list: it shows a card's art and title background, keeps a count of copies,
 * and exposes its button's click event so other code can attach handlers. The count badge appears
 * once the count goes above one.
 */
using GoShared;
using UnityEngine;
using UnityEngine.UI;

public class CardUI : MonoBehaviour
{
    [ShowOnly] string _id;
    [SerializeField] private Image _cardArt;
    [SerializeField] private Image _cardTitleBg;
    [SerializeField] private Text _cardTitle;
    [SerializeField] private Transform _qty;
    [SerializeField] private Text _txtQty;
    [SerializeField] private Button _btnCard;
    [ShowOnly] private int _quantity;

    public string Id => _id;

    void Start()
    {
        // The id is the GameObject's name and is read in Start, so Id is unset until Start has
        // run.
        _id = gameObject.name;
    }

    public void SetActive(Sprite art, bool active = true)
    {
        _cardArt.sprite = art;
        _cardArt.color = Color.white;
        _cardTitleBg.color = Color.white;
    }

    public void SetQuantity(int qty)
    {
        _quantity = qty;
        _txtQty.text = _quantity.ToString();

        if (_quantity > 1 && !_qty.gameObject.activeInHierarchy)
        {
            _qty.gameObject.SetActive(true);
        }
    }

    public void AddCardQty()
    {
        // The count starts from the displayed text, not from _quantity: text "1" becomes 2, and
        // the badge turns on.
        _quantity = int.Parse(_txtQty.text);
        _quantity++;
        _txtQty.text = _quantity.ToString();
        if (_quantity > 1 && !_qty.gameObject.activeInHierarchy)
        {
            _qty.gameObject.SetActive(true);
        }
    }

    public Button.ButtonClickedEvent GetButtonListener()
    {
        return _btnCard.onClick;
    }
}
